using System;
using System.Runtime.Remoting;
using PritaNix;
using PritaNix.Interop;
using Xunit;

namespace PritaNix.Tests {
    public class ScriptingServerTests {
        /// <summary>
        /// The client reaches this process's server by its port, and the server's answer to a
        /// command on a handle that names no window comes back through the channel.
        /// </summary>
        [Fact]
        public void ClientGetsTheServersAnswerThroughTheIpcChannel() {
            new ScriptingRemoteServer();
            ScriptingRemoteObject remote = ScriptingRedirectClient.GetObject(PInvoke.GetCurrentProcessId());

            Assert.True(RemotingServices.IsTransparentProxy(remote));
            Assert.False(remote.InvokeCommand(new CommandInfoBase { Hwnd = IntPtr.Zero }));
            Assert.StartsWith("COMException: ", remote.ExceptionString);
        }
    }
}
