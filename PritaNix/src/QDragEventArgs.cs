using System;
using System.Windows.Forms;
using PritaNix.Interop;
using IDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace PritaNix {
    /// <summary>
    /// Drag and drop over a QDropTarget. A handler that clears Continue has handled the drop
    /// itself; Effect is what goes back to the drag source.
    /// </summary>
    internal sealed class QDragEventArgs : EventArgs {
        private string dropDescription;

        public QDragEventArgs(IDataObject data, int keyState, int x, int y, DragDropEffects allowedEffect, DragDropEffects effect) {
            Data = data;
            KeyState = keyState;
            X = x;
            Y = y;
            AllowedEffect = allowedEffect;
            Effect = effect;
            Continue = true;
            Index = -1;
            ItemCount = FolderCount = -1;
        }

        public IDataObject Data { get; private set; }
        public int KeyState { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }
        public DragDropEffects AllowedEffect { get; private set; }
        public DragDropEffects Effect { get; set; }
        public bool Continue { get; set; }
        public int Index { get; set; }
        public int ItemCount { get; set; }
        public int FolderCount { get; set; }
        public byte[] TargetIDL { get; set; }
        public bool DropDescriptionIsChanged { get; private set; }

        /// <summary>
        /// The message a menu shows on the drag image for this drop.
        /// </summary>
        public string DropDescription {
            get { return dropDescription; }
            set {
                dropDescription = value;
                DropDescriptionIsChanged = true;
            }
        }

        public void SetDescription(DROPDESCRIPTION dd) {
            if(Data != null) {
                Data.SetDropDescription(dd);
                DropDescriptionIsChanged = true;
            }
        }
    }
}
