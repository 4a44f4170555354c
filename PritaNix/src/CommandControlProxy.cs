/*
 * Abstract contract through which a command bar control reaches its host: the owner, explorer
 * manager and window, size limits, bar type, focus hand-off, height state and rebar refresh.
 */
using System;
using System.Drawing;

namespace PritaNix
{
    /// <summary>
    /// Commandイベント（主にパレットとコマンドバー）の制御のファサード
    /// Commandイベントと他のイベントの依存関係を除去
    /// </summary>
    abstract class CommandControlProxy {
        public abstract ICommandControlOwner CommandControlOwner { get; }
        public abstract ExplorerManager ExplorerManager { get; }
        public abstract Size MinSize { get; set; }
        public abstract Size MaxSize { get; set; }
        public abstract IntPtr Explorer { get; }

        public abstract CommandBarType BarType { get; }
        public abstract void OnGotFocus();
        public abstract bool Shrunken { get; }

        /// <summary>
        /// Both heights can be set so the control can write back its size, but an implementation
        /// may ignore the writes, as the third view's does.
        /// </summary>
        public abstract int RestoreHeight { get; set; }
        public abstract int Height { get; set; }
        public abstract void RefreshRebar();
        public abstract bool HostedByThirdViewBar { get; }
    }
}
