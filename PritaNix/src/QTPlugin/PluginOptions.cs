/*
 * Option flags for a plugin; Flags lets values combine, with None as zero.
 */
using System;

namespace QTPlugin {
    [Flags]
    public enum PluginOptions {
        None = 0,
        Multiple = 1,
        SingleInstance = 2,
    }
}
