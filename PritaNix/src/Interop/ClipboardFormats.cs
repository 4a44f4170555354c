/*
 * Supplies clipboard format IDs for drag-and-drop and clipboard data. Built-in formats are plain
 * constants, while named formats are registered with Windows on first use and cached in static
 * fields. Each property returns its cached ID and registers the name only while the cache still
 * holds 0, so callers can read them in any order. CreateDefaultFormat wraps an ID into the
 * FORMATETC that data object queries expect.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace PritaNix.Interop
{
    internal static class ClipboardFormats
    {
        #region Constants
        // As passed to RegisterClipboardFormat.
        private const string
            CFSTR_PREFERREDDROPEFFECT = "Preferred DropEffect",
            CFSTR_SHELLIDLIST = "Shell IDList Array",
            CFSTR_SYSTEMSTRING = "System.String",
            CFSTR_TAB = "EvbeTec_Tab",
            CFSTR_TAB_INTERNAL = "EvbeTec_Tab_Internal",
            CFSTR_TAB_CANCEL = "EvbeTec_Tab_Cancel",
            CFSTR_IsShowingLayered = "IsShowingLayered",
            CFSTR_COMMANDBUTTONINFO = "EvbeTec_CommandButtonInfo",
            CFSTR_COMMANDBUTTON_OPTIONITEMINFO = "EvbeTec_CommandOptionItemInfo",
            CFSTR_GROUPS = "EvbeTec_GroupNames",
            CFSTR_DROPDESCRIPTION = "DropDescription",
            CFSTR_DRAGWINDOW = "DragWindow";

        // Built-in as in WinUser.h
        public const ushort
            CF_HDROP = 15,
            CF_UNICODETEXT = 13,
            CF_TEXT = 1;
        #endregion

        // Caches
        private static ushort cf_systemstring, cf_tab, cf_tab_cancel, cf_tab_internal,
            cf_preferreddropeffect, cf_shellidlist, cf_IsShowingLayered, cf_commandbuttoninfo,
            cf_commandbutton_optioniteminfo,
            cf_groups, cf_dropdescription, cf_dragwindow;

        #region Properties
        /// <summary>
        /// RegisterClipboardFormat returns 0 on failure, so 0 serves as the empty-cache marker and
        /// a failed registration is retried on the next read. Registered IDs lie in 0xC000 to
        /// 0xFFFF and fit a ushort. There is no locking, but two threads registering the same name
        /// at once get the same ID, because registering an existing name returns its existing ID.
        /// </summary>
        public static ushort PreferredDropEffect => cf_preferreddropeffect == 0
                ? (cf_preferreddropeffect = (ushort)PInvoke.RegisterClipboardFormat(CFSTR_PREFERREDDROPEFFECT))
                : cf_preferreddropeffect;
        public static ushort ShellIDList => cf_shellidlist == 0
                ? (cf_shellidlist = (ushort)PInvoke.RegisterClipboardFormat(CFSTR_SHELLIDLIST))
                : cf_shellidlist;
        public static ushort DropDescription => cf_dropdescription == 0
                ? (cf_dropdescription = (ushort)PInvoke.RegisterClipboardFormat(CFSTR_DROPDESCRIPTION))
                : cf_dropdescription;
        public static ushort DragWindow => cf_dragwindow == 0
                ? (cf_dragwindow = (ushort)PInvoke.RegisterClipboardFormat(CFSTR_DRAGWINDOW))
                : cf_dragwindow;

        public static ushort SystemString => cf_systemstring == 0
                ? (cf_systemstring = (ushort)PInvoke.RegisterClipboardFormat(CFSTR_SYSTEMSTRING))
                : cf_systemstring;
        public static ushort Tab => cf_tab == 0
                ? (cf_tab = (ushort)PInvoke.RegisterClipboardFormat(CFSTR_TAB))
                : cf_tab;
        public static ushort TabCancel => cf_tab_cancel == 0
                ? (cf_tab_cancel = (ushort)PInvoke.RegisterClipboardFormat(CFSTR_TAB_CANCEL))
                : cf_tab_cancel;
        public static ushort TabInternal => cf_tab_internal == 0
                ? (cf_tab_internal = (ushort)PInvoke.RegisterClipboardFormat(CFSTR_TAB_INTERNAL))
                : cf_tab_internal;
        public static ushort IsShowingLayered => cf_IsShowingLayered == 0
                ? (cf_IsShowingLayered = (ushort)PInvoke.RegisterClipboardFormat(CFSTR_IsShowingLayered))
                : cf_IsShowingLayered;
        public static ushort CommandButtonInfo => cf_commandbuttoninfo == 0
                ? (cf_commandbuttoninfo = (ushort)PInvoke.RegisterClipboardFormat(CFSTR_COMMANDBUTTONINFO))
                : cf_commandbuttoninfo;
        public static ushort CommandOptionItemInfo => cf_commandbutton_optioniteminfo == 0
                ? (cf_commandbutton_optioniteminfo = (ushort)PInvoke.RegisterClipboardFormat(CFSTR_COMMANDBUTTON_OPTIONITEMINFO))
                : cf_commandbutton_optioniteminfo;
        public static ushort Groups => cf_groups == 0
                ? (cf_groups = (ushort)PInvoke.RegisterClipboardFormat(CFSTR_GROUPS))
                : cf_groups;
        #endregion

        /// <summary>
        /// cfFormat is a short in FORMATETC, so a registered ID such as 0xC0F0 becomes a negative
        /// short with the same bits and still matches on the native side. lindex -1 asks for all of
        /// the data, a zero ptd means no target device, and DVASPECT_CONTENT asks for the data
        /// itself. The storage medium defaults to an HGLOBAL.
        /// </summary>
        public static FORMATETC CreateDefaultFormat(ushort cfFormat, TYMED tymed = TYMED.TYMED_HGLOBAL)
            => new FORMATETC
            {
                cfFormat = (short)cfFormat,
                ptd = IntPtr.Zero,
                dwAspect = DVASPECT.DVASPECT_CONTENT,
                lindex = -1,
                tymed = tymed
            };
    }
}
