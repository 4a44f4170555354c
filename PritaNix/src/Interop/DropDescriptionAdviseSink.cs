namespace PritaNix.Interop {
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Told by a dragged data object when its data changes (DAdvise), so the drag source knows
    /// its drop description must be redrawn.
    /// </summary>
    internal sealed class DropDescriptionAdviseSink : IAdviseSink {
        private readonly IDataObject dataObject;

        public DropDescriptionAdviseSink(IDataObject dataObject) {
            this.dataObject = dataObject;
        }

        /// <summary>
        /// The token DAdvise returned, for DUnadvise.
        /// </summary>
        public int ConnectionToken { get; set; }

        public void OnDataChange(ref FORMATETC format, ref STGMEDIUM stgmedium) {
            QDragSourceHelper.OnDataChanged(dataObject);
        }

        public void OnViewChange(int aspect, int index) {
        }

        public void OnRename(IMoniker moniker) {
        }

        public void OnSave() {
        }

        public void OnClose() {
        }
    }
}
