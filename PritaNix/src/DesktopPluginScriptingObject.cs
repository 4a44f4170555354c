using System;

namespace PritaNix {
    /// <summary>
    /// Runs the commands of the desktop tool's plugins on the desktop tool of this process and
    /// keeps their results for the translator to read back.
    /// </summary>
    sealed class DesktopPluginScriptingObject : ScriptingObject {
        private readonly DesktopTool desktopTool;

        public DesktopPluginScriptingObject(DesktopTool desktopTool) {
            this.desktopTool = desktopTool;
        }

        public override bool InvokeCommand(CommandInfoBase info) {
            throw new NotSupportedException();
        }

        public override bool InvokeDesktopCommand(CommandInfoBase info) {
            try {
                if(!desktopTool.IsDisposed && desktopTool.IsHandleCreated) {
                    bool result = desktopTool.InvokeDesktopCommand(info);
                    MakeReturnValues(info);

                    return result;
                }
            }
            catch(Exception ex) {
                this.ExceptionString += ex.GetType().Name + ": " + ex.Message;
            }

            return false;
        }
    }
}
