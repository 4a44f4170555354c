/*
 * Carries a link path, target path and link type to a validation handler, with a settable OK flag
 * for its verdict.
 */
using System;

namespace PritaNix {
	sealed class PathValidatingEventArg : EventArgs {
		public PathValidatingEventArg(string pathLink, string pathTarget, LinkType type) {
			LinkPath = pathLink;
			TargetPath = pathTarget;
			LinkType = type;
		}
		public string LinkPath { get; set; }
		public string TargetPath { get; set; }
		public LinkType LinkType { get; set; }
		public bool OK { get; set; }
	}
}
