/*
 * Carries script commands across processes with .NET Remoting over IPC. ScriptingRemoteServer
 * publishes a RemoteObjectProvider on a port named after its own process ID. ScriptingRemoteClient
 * finds a listening port by listing named pipes, then asks that provider for a
 * ScriptingRemoteObject whose methods run in the server's process. That object forwards a command
 * through ScriptingRedirectClient when the target window belongs to another process, or otherwise
 * runs it through the window's ExplorerManager, then copies the results from CommandInfoBase into
 * its Return properties for the caller to read. CommandBarScriptingObject runs the same commands
 * in-process for a single ExplorerManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PritaNix {
    /// <summary>
    /// Deriving from MarshalByRefObject lets remote callers hold a proxy, so they read the Return
    /// properties and ExceptionString through that proxy after each call.
    /// </summary>
    abstract class ScriptingObject : MarshalByRefObject {
        protected ScriptingObject() {
        }

        public abstract bool InvokeCommand(CommandInfoBase info);

        public abstract bool InvokeDesktopCommand(CommandInfoBase info);

        /// <summary>
        /// A zero initial lease time gives an infinite lease, so the remoting runtime never
        /// collects a published object. A zero RenewOnCallTime turns off per-call renewal, which an
        /// infinite lease does not use.
        /// </summary>
        public override Object InitializeLifetimeService() {
            System.Runtime.Remoting.Lifetime.ILease lease =
                   (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();

            if(lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial) {
                lease.InitialLeaseTime = TimeSpan.Zero;
                lease.RenewOnCallTime = TimeSpan.Zero;
            }

            return lease;
        }

        /// <summary>
        /// Copies every result slot out of info. It has to run after the command, because the
        /// command writes its results into info.
        /// </summary>
        protected void MakeReturnValues(CommandInfoBase info) {
            ReturnInt32 = info.ReturnInt32;
            ReturnBoolean = info.ReturnBoolean;
            ReturnString = info.ReturnString;
            ReturnInt32Array = info.ReturnInt32Array;
            ReturnStringArray = info.ReturnStringArray;
            ReturnByteArray = info.ReturnByteArray;
            ReturnObject = info.ReturnObject;
        }

        public int ReturnInt32 { get; set; }
        public bool ReturnBoolean { get; set; }
        public string ReturnString { get; set; }
        public int[] ReturnInt32Array { get; set; }
        public string[] ReturnStringArray { get; set; }
        public byte[] ReturnByteArray { get; set; }
        public object ReturnObject { get; set; }

        /// <summary>
        /// Written by the catch blocks of derived classes, and copied over from a redirected
        /// object.
        /// </summary>
        public string ExceptionString { get; protected set; }
    }

    sealed class ScriptingRemoteObject : ScriptingObject {
        public ScriptingRemoteObject() {
        }

        /// <summary>
        /// Runs a command against the window in info.Hwnd. When the owning process ID is zero,
        /// ThrowExceptionForHR throws and the catch records the error. When another process owns
        /// the window, the same info is forwarded through ScriptingRedirectClient, and every result
        /// and the error text are copied back. When this process owns it, the command goes to the
        /// window's ExplorerManager. False comes back when no live manager owns the handle or when
        /// any step throws.
        /// </summary>
        public override bool InvokeCommand(CommandInfoBase info) {
            ExplorerManager explorerManager;
            try {
                IntPtr explorerWindow = info.Hwnd;

                // ScriptingRemoteClient caches and reuses this object, so every result is cleared
                // first; otherwise a call would report the previous command's values.
                ReturnInt32 = 0;
                ReturnBoolean = false;
                ReturnString = null;
                ReturnInt32Array = null;
                ReturnStringArray = null;
                ReturnByteArray = null;
                ReturnObject = null;
                ExceptionString = null;

                int thisProcessID = PritaNix.Interop.PInvoke.GetCurrentProcessId();
                int windowProcessID = PritaNix.Interop.PInvoke.GetWindowProcessId(explorerWindow);
                if(windowProcessID == 0) {
                    System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(unchecked((int)0x80000006));
                }
                else if(windowProcessID != thisProcessID) {
                    var redirectObj = ScriptingRedirectClient.GetObject(windowProcessID);
                    bool result = redirectObj.InvokeCommand(info);
                    ReturnInt32 = redirectObj.ReturnInt32;
                    ReturnBoolean = redirectObj.ReturnBoolean;
                    ReturnString = redirectObj.ReturnString;
                    ReturnInt32Array = redirectObj.ReturnInt32Array;
                    ReturnStringArray = redirectObj.ReturnStringArray;
                    ReturnByteArray = redirectObj.ReturnByteArray;
                    ReturnObject = redirectObj.ReturnObject;
                    ExceptionString = redirectObj.ExceptionString;
                    return result;
                }

                explorerManager = InstanceManager.ExplorerManagerFromHandle(explorerWindow);
                if(explorerManager != null) {
                    if(!explorerManager.IsClosing && !explorerManager.IsDisposed) {
                        // The command runs inside explorerManager.Invoke, whose object result is
                        // unboxed to bool. MakeReturnValues runs afterwards, so it sees what the
                        // command wrote into info.
                        bool result = (bool)explorerManager.Invoke(new Func<bool>(() => {
                            return explorerManager.InvokeCommand(info);
                        }));
                        MakeReturnValues(info);

                        return result;
                    }
                }
            }
            catch(Exception ex) {
                // The exception's type name and message become the text that remote callers read
                // from ExceptionString.
                this.ExceptionString += ex.GetType().Name + ": " + ex.Message;
            }

            return false;
        }

        /// <summary>
        /// Runs a desktop command on InstanceManager.DesktopTool in this process, with no
        /// redirection. When the tool is missing, disposed or has no handle yet, it returns false
        /// without running. The results are copied from info field by field, the same set
        /// MakeReturnValues copies, except that ExceptionString is not copied.
        /// </summary>
        public override bool InvokeDesktopCommand(CommandInfoBase info) {
            try {
                ReturnInt32 = 0;
                ReturnBoolean = false;
                ReturnString = null;
                ReturnInt32Array = null;
                ReturnStringArray = null;
                ReturnByteArray = null;
                ReturnObject = null;
                ExceptionString = null;

                var desktopTool = InstanceManager.DesktopTool;
                if(desktopTool != null) {
                    if(!desktopTool.IsDisposed && desktopTool.IsHandleCreated) {
                        bool result = desktopTool.InvokeDesktopCommand(info);
                        ReturnInt32 = info.ReturnInt32;
                        ReturnBoolean = info.ReturnBoolean;
                        ReturnString = info.ReturnString;
                        ReturnInt32Array = info.ReturnInt32Array;
                        ReturnStringArray = info.ReturnStringArray;
                        ReturnByteArray = info.ReturnByteArray;
                        ReturnObject = info.ReturnObject;

                        return result;
                    }
                }
            }
            catch(Exception ex) {
                this.ExceptionString += ex.GetType().Name + ": " + ex.Message;
            }

            return false;
        }
    }

    /// <summary>
    /// Runs commands directly on one ExplorerManager in the calling process, without remoting or
    /// Invoke. Desktop commands are not supported and always throw.
    /// </summary>
    sealed class CommandBarScriptingObject : ScriptingObject {
        public CommandBarScriptingObject(ExplorerManager explorerManager, bool fIgnoreModKeys = false) {
            this.explorerManager = explorerManager;
            this.fIgnoreModKeys = fIgnoreModKeys;
        }

        private ExplorerManager explorerManager;
        private bool fIgnoreModKeys;

        public override bool InvokeCommand(CommandInfoBase info) {
            try {
                if(!explorerManager.IsClosing && !explorerManager.IsDisposed) {
                    // Adds IgnoreModKeys to the command's options before it runs.
                    if(fIgnoreModKeys) {
                        info.Options |= BarCommandOptions.IgnoreModKeys;
                    }
                    bool result = explorerManager.InvokeCommand(info);
                    MakeReturnValues(info);

                    return result;
                }
            }
            catch(Exception ex) {
                this.ExceptionString += ex.GetType().Name + ": " + ex.Message;
            }

            return false;
        }

        public override bool InvokeDesktopCommand(CommandInfoBase info) {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The constructor registers an IPC server channel under this process's port name, with
    /// authorizedGroup set to the current Windows user's name, and the binary formatter runs at
    /// TypeFilterLevel.Low. It then publishes a RemoteObjectProvider at the URI
    /// "ScriptingProvider". Failures are logged rather than thrown, which leaves the process
    /// without a server.
    /// </summary>
    sealed class ScriptingRemoteServer {
        RemoteObjectProvider provider;
        System.Runtime.Remoting.ObjRef objRef;

        public ScriptingRemoteServer() {
            try {
                var channelProperties = new System.Collections.Hashtable();
                channelProperties["name"] = "EvbeTecScriptingChannel";
                channelProperties["portName"] = ScriptingHelper.MakePortName(PritaNix.Interop.PInvoke.GetCurrentProcessId());
                using(var identity = System.Security.Principal.WindowsIdentity.GetCurrent()) {
                    channelProperties["authorizedGroup"] = identity.Name;
                }
                var ipcChannel = new System.Runtime.Remoting.Channels.Ipc.IpcServerChannel(
                    channelProperties,
                    new System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider {
                        TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Low
                    });
                System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(ipcChannel, true);

                provider = new RemoteObjectProvider();
                objRef = System.Runtime.Remoting.RemotingServices.Marshal(provider, "ScriptingProvider", typeof(RemoteObjectProvider));
            }
            catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex, "Failed to create ScriptingServer. ShellProcess is " + QEnvironment.IsShellProcess);
            }
        }
    }

    /// <summary>
    /// The published provider never expires because its initial lease is zero. Each
    /// CreateRemoteObjectForProcess call makes a new ScriptingRemoteObject in the server's process,
    /// and a remote caller receives a proxy to it.
    /// </summary>
    sealed class RemoteObjectProvider : MarshalByRefObject {
        public override Object InitializeLifetimeService() {
            System.Runtime.Remoting.Lifetime.ILease lifetimeObj =
                base.InitializeLifetimeService() as
                    System.Runtime.Remoting.Lifetime.ILease;
            if(lifetimeObj.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial) {
                lifetimeObj.InitialLeaseTime = TimeSpan.Zero;
            }
            return lifetimeObj;
        }

        public ScriptingRemoteObject CreateRemoteObjectForProcess() {
            var result = new ScriptingRemoteObject();
            return result;
        }
    }

    static class ScriptingRemoteClient {
        static ScriptingRemoteObject remoteObject;
        static bool fChannelRegistered;
        static string previousPortName;

        /// <summary>
        /// The IPC client channel is registered once per process. The remote object is cached and
        /// reused until SearchListeningPort returns a different port name. With fShell set, only
        /// the shell process's port is accepted.
        /// </summary>
        public static ScriptingRemoteObject GetObject(bool fShell) {
            if(!fChannelRegistered) {
                try {
                    var ipcChannel = new System.Runtime.Remoting.Channels.Ipc.IpcClientChannel(
                        "EvbeTecScriptingClient",
                        null
                        );
                    System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(ipcChannel, true);
                    fChannelRegistered = true;
                }
                catch(Exception ex) {
                    DebugUtil.AppendToCriticalExceptionLog(ex, "Failed to create ScriptingRemoteClient.");
                    // The failure is logged and rethrown. fChannelRegistered stays false, so the
                    // next call tries to register again.
                    throw ex;
                }
            }

            try {
                string portName = SearchListeningPort(fShell);
                // A new provider proxy is requested only when the port changes or nothing is
                // cached yet.
                if((portName != previousPortName) || (remoteObject == null)) {
                    previousPortName = portName;
#pragma warning disable SYSLIB0014 // Type or member is obsolete
                    var remoteProvider = (RemoteObjectProvider)Activator.GetObject(
                        typeof(RemoteObjectProvider),
                        ("ipc://" + portName + "/ScriptingProvider"));
#pragma warning restore SYSLIB0014 // Type or member is obsolete
                    if(remoteProvider != null) {
                        remoteObject = remoteProvider.CreateRemoteObjectForProcess();
                        return remoteObject;
                    }
                    // A null proxy counts as a failure and goes through the same log-and-rethrow
                    // path.
                    throw new Exception();
                }
                return remoteObject;
            }
            catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex, "Failed to create ScriptingRemoteClient.");
                throw ex;
            }
        }

        /// <summary>
        /// Prefers the pipe named after the shell process's ID. If that pipe is absent and
        /// fThrowIfNotShell is set, it throws. Otherwise it takes the first pipe whose name starts
        /// with RemotingPortName, in the order the pipe listing returns them.
        /// </summary>
        static string SearchListeningPort(bool fThrowIfNotShell) {
            string pipeATShell = ScriptingHelper.MakePortName(WindowUtil.GetShellProcessID());
            string[] pipes = getPipes();

            if(pipes.FirstOrDefault(p => p == pipeATShell) != null) {
                return pipeATShell;
            }

            if(fThrowIfNotShell) {
                throw new Exception("IPC port to connect with the Shell process was not found.");
            }

            string pipeAny = pipes.FirstOrDefault(p => p.StartsWith(Scripting.RemotingPortName));
            if(pipeAny != null) {
                return pipeAny;
            }

            throw new Exception("No IPC port found.");
        }

        /// <summary>
        /// Lists the names of all pipes under \\.\pipe\ and closes the search handle in finally. An
        /// invalid handle gives an empty array.
        /// </summary>
        static string[] getPipes() {
            var lpFindFileData = new PritaNix.Interop.WIN32_FIND_DATA();

            var intPtr = PritaNix.Interop.PInvoke.FindFirstFile(@"\\.\pipe\*", ref lpFindFileData);

            if(PritaNix.Interop.W32.INVALID_HANDLE_VALUE != intPtr) {
                List<String> list = new List<String>();
                try {
                    do {
                        list.Add(lpFindFileData.cFileName);
                    } while(PritaNix.Interop.PInvoke.FindNextFile(intPtr, ref lpFindFileData) != 0);
                    return list.ToArray();
                }
                finally {
                    PritaNix.Interop.PInvoke.FindClose(intPtr);
                }
            }
            return new String[0];
        }
    }

    static class ScriptingRedirectClient {
        static bool fChannelRegistered;

        /// <summary>
        /// Reaches the server of the given process through a port name built from its ID;
        /// ScriptingRemoteObject uses it to forward commands. The channel is registered once, and
        /// each call creates a fresh remote object instead of caching one.
        /// </summary>
        public static ScriptingRemoteObject GetObject(int processID) {
            if(!fChannelRegistered) {
                try {
                    var ipcChannel = new System.Runtime.Remoting.Channels.Ipc.IpcClientChannel(
                        "EvbeTecScriptingRedirectClient",
                        null
                        );
                    System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(ipcChannel, true);
                    fChannelRegistered = true;
                }
                catch(Exception ex) {
                    DebugUtil.AppendToCriticalExceptionLog(ex, "Failed to create ScriptingRedirectClient.");
                    // The failure is logged and rethrown, and the flag stays false so a later call
                    // tries registration again.
                    throw ex;
                }
            }

            try {
                // Have to call new statement otherwise it may return an old object
                // even with a different process ID.
#pragma warning disable SYSLIB0014 // Type or member is obsolete
                var remoteObject = (RemoteObjectProvider)Activator.GetObject(
                    typeof(RemoteObjectProvider),
                    ("ipc://" + ScriptingHelper.MakePortName(processID) + "/ScriptingProvider"));
#pragma warning restore SYSLIB0014 // Type or member is obsolete

                if(remoteObject != null) {
                    return remoteObject.CreateRemoteObjectForProcess();
                }

                // A null proxy is treated as a failure, which is logged and rethrown by the catch
                // below.
                throw new Exception();
            }
            catch(Exception ex) {
                DebugUtil.AppendToCriticalExceptionLog(ex, "Failed to activate ScriptingRemoteObject, in the shell.");
                throw ex;
            }
        }
    }
}
