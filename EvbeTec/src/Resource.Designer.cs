namespace EvbeTec {
    /// <summary>
    ///   厳密に型指定されたリソース クラスなどを指定します。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resource() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("EvbeTec.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Drawing.Bitmap delete {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("delete", null);
            }
        }
        
        internal static byte[] file {
            get {
                return (byte[])ResourceManager.GetObject("file", null);
            }
        }
        
        internal static global::System.Drawing.Bitmap MenuSelection {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("MenuSelection", null);
            }
        }
        
        internal static global::System.Drawing.Bitmap MenuSelection_Hot {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("MenuSelection_Hot", null);
            }
        }
        
        internal static global::System.Drawing.Bitmap refresh {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("refresh", null);
            }
        }
        
        internal static global::System.Drawing.Bitmap save {
            get {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("save", null);
            }
        }
    }
}
