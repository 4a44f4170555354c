namespace EvbeTecUpdater {
    /// <summary>
    ///   厳密に型指定されたリソース クラスなどを指定します。
    ///   en と ja は ';' 区切りの文字列テーブルです。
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
                    resourceMan = new global::System.Resources.ResourceManager("EvbeTecUpdater.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   英語の文字列テーブルを検索します。
        /// </summary>
        internal static string en {
            get {
                return ResourceManager.GetString("en", null);
            }
        }
        
        /// <summary>
        ///   日本語の文字列テーブルを検索します。
        /// </summary>
        internal static string ja {
            get {
                return ResourceManager.GetString("ja", null);
            }
        }
    }
}
