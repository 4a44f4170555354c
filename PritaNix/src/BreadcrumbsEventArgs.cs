/*
 * Carries the details of one breadcrumb bar event to its handlers: the event kind and a Pidl
 * pointer, plus either an optional path or a ChildPidl pointer and a point, depending on which
 * constructor is used.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PritaNix {
    internal sealed class BreadcrumbsEventArgs : EventArgs {
        public BreadcrumbsEventArgs(BreadcrumbsEvent eventType, IntPtr pidl, string path = null) {
			EventType = eventType;
			Pidl = pidl;
            Path = path;
        }
        /// <summary>
        /// Path stays null here, and ChildPidl, Location, IsLastNode and Button keep public setters
        /// so a handler can fill them in after construction.
        /// </summary>
        public BreadcrumbsEventArgs(BreadcrumbsEvent eventType, IntPtr pidl, IntPtr pidlChild, Point pnt) {
            EventType = eventType;
            Pidl = pidl;
            ChildPidl = pidlChild;
            Location = pnt;
        }
		public BreadcrumbsEvent EventType {
			get;
			private set;
		}
		public IntPtr Pidl {
			get;
			private set;
		}
        public string Path {
            get;
            private set;
        }
		public IntPtr ChildPidl {
			get;
			set;
		}
		public Point Location {
			get;
			set;
		}
		public bool IsLastNode {
			get;
			set;
		}
        public MouseButtons Button {
            get;
            set;
        }
	}
}
