/*
 * Lists fifteen subfolder tip sources numbered 0 to 14, plus two sentinel members. The
 * SuppressMessage attributes only silence code-analysis naming warnings and have no effect at run
 * time.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace PritaNix {
    [SuppressMessage("Microsoft.Naming", "CA1727:UsePascalCasingForEnumValues", MessageId = "Secondviewbarmenu")]
    [SuppressMessage("Microsoft.Naming", "CA1727:UsePascalCasingForEnumValues", MessageId = "Thirdviewbarmenu")]
    internal enum SubFolderTipSource {
        FolderView,
        Tab,
        CommandBar1st,
        CommandBar2nd,
        CommandBarVrt,
        Desktop,
        DesktopContents,
        TabBar,
        TabSecondBar,
        TabThirdBar,
        SecondViewBarMenu,
        ThirdViewBarMenu,
        Breadcrumbs,
        HorizontalVersatileBar,
        VerticalVersatileBar,
        /// <summary>
        /// NotAvailable is 65535 and AnySource 65534, far above the ordinary members, so sources
        /// appended in order do not collide with them.
        /// </summary>
        NotAvailable = UInt16.MaxValue,
        AnySource = NotAvailable - 1
    }
}
