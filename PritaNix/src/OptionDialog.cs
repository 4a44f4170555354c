/*
 * Declares the fields of the option dialog, a DPI-aware Windows Forms form: the settings-section
 * panel items, tab controls and pages, context menus, and the working state the dialog keeps while
 * it is open. No members here carry logic; everything is declared without initializers except
 * three fields. The constants give the display text, image list keys and list view group keys. The
 * static fields (the initialization flag, image list, separator item and the two public switches)
 * are shared by every instance, so a value set by one dialog is seen by the next.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QTPlugin;
using PritaNix.Interop;

namespace PritaNix {
    internal sealed partial class OptionDialog : DpiAwareForm {
        #region have designer embedded controls.............

        #region Options panel from OptionControl class

        /// <summary>
        /// Each of the 22 fields that follow holds one item of the nested OptionPanelItem type, one
        /// per settings section; all are null until assigned.
        /// </summary>
        OptionControl optionControl;

        OptionControl.OptionPanelItem optionPanelItemGen;
        OptionControl.OptionPanelItem optionPanelItemTab;
        OptionControl.OptionPanelItem optionPanelItemCommand;
        OptionControl.OptionPanelItem optionPanelItemWnd;
        OptionControl.OptionPanelItem optionPanelItemMouse;
        OptionControl.OptionPanelItem optionPanelItemFolderView;
        OptionControl.OptionPanelItem optionPanelItemApprnce;
        OptionControl.OptionPanelItem optionPanelItemGrp;
        OptionControl.OptionPanelItem optionPanelItemApps;
        OptionControl.OptionPanelItem optionPanelItemPlgin;
        OptionControl.OptionPanelItem optionPanelItemKey;
        OptionControl.OptionPanelItem optionPanelItemPrev;
        OptionControl.OptionPanelItem optionPanelItemSubFolMenu;
        OptionControl.OptionPanelItem optionPanelItemDesk;
        OptionControl.OptionPanelItem optionPanelItemSnd;
        OptionControl.OptionPanelItem optionPanelItemMisc;
        OptionControl.OptionPanelItem optionPanelItemHistry;
        OptionControl.OptionPanelItem optionPanelItemToolbar;
        OptionControl.OptionPanelItem optionPanelItemDragDrop;
        OptionControl.OptionPanelItem optionPanelItemCustomView;
        OptionControl.OptionPanelItem optionPanelItemExtraView;
        OptionControl.OptionPanelItem optionPanelItemSearchResult;

        #endregion Options panel from OptionControl class

        #region General Panel


        #region Preview tab in WheelableTabControl





        #endregion Preview tab in WheelableTabControl







        #endregion General Panel

        #region Tabs Panel

        TabPage tabPageTab1;
        TabPage tabPageTab2;





        //    Sizing Margin
        //    close button etc.
        //    folder icon etc.


        #region Tab Advanced



        #endregion
        #endregion Tabs Panel

        #region Windows Panel
        WheelableTabControl wtcWindow;
        TabPage tabPageWindow1;
        TabPage tabPageWindow2;







        #endregion Windows Panel

        #region Mouse Panel

        #endregion Mouse Panel

        #region FolderView Panel



        #endregion FolderView Panel

        #region Appearance Panel
        WheelableTabControl wtcAppearance;

        TabPage tabPageAppearanceFolderView;
        TabPage tabPageAppearanceToolbar;



        WheelableTabControl wtcGroup;
        TabPage tabPageGroup1;
        TabPage tabPageGroup2;



        #endregion Appearance Panel

        #region Apps Panel






        #endregion Apps Panel

        #region Plugin Panel


        #endregion Plugin Panel

        #region  Key Panel


        #endregion  Key Panel

        #region Sound Panel


        #endregion  Sound Panel

        #region  Misc panel
        
        #endregion  Misc panel

        #region Interactive Events



        #endregion

        #region UserEvents













        #endregion

        #region ContextMenu TabButtons

        /// <summary>
        /// Only the token menu uses the ContextMenuStripEx type; the event button menu is a plain
        /// ContextMenuStrip.
        /// </summary>
        ContextMenuStripEx contextMenuTokens;
        ContextMenuStrip contextMenuEventButton;
        #endregion  ContextMenu TabButtons

        #region Misc


        #endregion Misc

        #endregion have designer embedded controls.............

        /// <summary>
        /// The length of this array is not fixed here; it stays null until some code assigns it.
        /// </summary>
        bool[] viewMiddleClickIncludeSels;

        private Font fntStartUpGroup;
        private TreeNode tnGroupsRoot;
        TreeNode tnRoot_UserApps;
        /// <summary>
        /// These flags all start false, so label editing and text-change suppression are off until
        /// set.
        /// </summary>
        private bool fNowLabelEditing;
        private bool fSuppressTextChangeEvent_UserApps;
        private bool fSuppressTextChangeEvent_Group;
        private bool fGroupPageDisplayed;
        private bool fChanged_LaguageFile;
        private bool fChanged_ReBarBackgroundColorTurnedOff;
        /// <summary>
        /// The path and colour flag with the Old suffix sit beside the two fChanged flags; the path
        /// starts null and the flag starts false.
        /// </summary>
        private string pathLanguageFile_Old;
        private bool fReBarBackgroundColor_Old;
        /// <summary>
        /// Being static, this one separator value is shared by every dialog instance and is null
        /// until first assigned.
        /// </summary>
        private static MenuItemArguments MIA_GROUPSEP;
        private const string TEXT_SEPDISPLAY = "----------- Separator -----------";
        private const string TEXT_NEWITEM = "New Item";
        private const string IMGKEY_GROUP = "tab_group";
        private const string IMGKEY_APPLCTN = "tab_appLauncher";
        private const string IMGKEY_QTG = "qtg16";
        private const string IMGKEY_PLAY = "play";
        private const string IMGKEY_LOCKED = "locked";

        #region All Shortcut Keys
        /// <summary>
        /// All nine shortcut group keys share the same prefix; changing one key changes the group
        /// it looks up.
        /// </summary>
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_TABNAV = "general_TABNAV";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_WINBAR = "general_WINBAR";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_FOCUS = "general_FOCUS";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_MENU = "general_MENU";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_VIEW = "general_VIEW";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_EXTRVW = "general_EXTRVW";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_EDIT = "general_EDIT";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_PREV = "general_PREV";
        private const string LISTVIEWGROUPKEY_SHORTCUTKEYS_MISCS = "general_MISCS";
        #endregion

        #region Preview Settings
        /// <summary>
        /// Three group keys for preview settings, kept apart from the shortcut key set.
        /// </summary>
        private const string LISTVIEWGROUPKEY_PREVIEW_PCT = "prvpct";
        private const string LISTVIEWGROUPKEY_PREVIEW_MDA = "prvmda";
        private const string LISTVIEWGROUPKEY_PREVIEW_TXT = "prvtxt";
        #endregion
        private const string KEYDISPLAYSTR_NA = "";

        /// <summary>
        /// These group names are a separate array, not derived from the constants above, and are
        /// null until filled.
        /// </summary>
        private string[] keyShortcutGroupNames;

        /// <summary>
        /// Static, so this flag is false when the type loads and keeps its value across every
        /// dialog opened afterwards.
        /// </summary>
        static bool fInitialized;
        PluginManager pluginManager;
        Action<OptionDialogCallbackInfo> callBack;

        /// <summary>
        /// One image list shared by all instances of the dialog.
        /// </summary>
        static ImageList imageList;

        private const string OPTIONDIALOG_APPID = "EvbeTec_OptionDialog";

        /// <summary>
        /// Public, mutable and static, so code outside the class can read or change these switches,
        /// and the change affects all instances.
        /// </summary>
        public static bool NoInnerTabIndex;
        public static bool fPluginButtonsInViewRequired;

        #region in ctor

        QDropTarget dropTargetCommandBar;
        QDropTarget dropTargetNoCapture;
        bool fThisWindowIsLocked;

        /// <summary>
        /// Storing the hook delegate in a field keeps it reachable for as long as the dialog lives;
        /// a delegate referenced only from native code could be collected. The handle beside it
        /// starts as IntPtr.Zero.
        /// </summary>
        HookProc hookProc_Mouse;
        IntPtr hHook_Mouse;

        private ushort cfNocapture;

        #endregion in ctor

        #region temporal fields

        LabeledComboBox[] interactiveEventComboBoxes;
        Button[] interactiveEventButtons;
        
        /// <summary>
        /// A jagged array, so each inner array may have its own length, unlike the flat default
        /// values array below.
        /// </summary>
        int[][] interactiveEventValues;
        int[] defaultEventsValues;

        int previousEventModKeyState;
        bool fNowLoadingDefaultValue_Event;

        Button[] defaultEventButtons;
        Button[] defaultEventRemoveButtons;
        Label[] defaultEventLabels;
        /// <summary>
        /// The only bool field here initialized to true; every other flag starts false.
        /// </summary>
        bool fChoosingEventMenuInteractive = true;

        bool fNowUpdatingEventModKeys;

        private const string strCreateNewCommandForEvent = "createnewiteminpool";
        private const string strEditCurrentCommand = "editcurrentcmd";


        #endregion temporal fields

        #region Color Selection

        ImageList imageListCommand;
        ListViewGroup lvgBuiltin;
        ListViewGroup lvgPlugin;
        ListViewGroup lvgPool;

        bool fNowViewColorItemUpdating;
        /// <summary>
        /// The array is sized by a const declared after it, which C# allows because constants are
        /// compile-time values; it has two slots.
        /// </summary>
        FolderViewDynamicColor[] tempDynamicColors = new FolderViewDynamicColor[DYNAMICCOLORITEMS_COUNT];
        const int DYNAMICCOLORITEMS_COUNT = 2;

        /// <summary>
        /// Sized by the literal 2 rather than DYNAMICCOLORITEMS_COUNT, so changing that constant
        /// does not resize this array.
        /// </summary>
        int[] tempLuminosities = new int[2];

        #endregion Color Selection

        /// <summary>
        /// The drag start item is null and the drag start point is (0, 0) until a drag begins,
        /// since Point is a struct.
        /// </summary>
        ListViewItem lviCommandDragStart;
        Point pntCommandDragStart;
        ImageList imageListLVGroup;

        #region search
        /// <summary>
        /// The flag starts false and both result lists start null.
        /// </summary>
        bool fSearchGridViewInitialized;
        List<OptionSearchResultItem> lstSearchResultSource;
        List<OptionSearchResultItem> lstSearchResultCurrentSource;
        #endregion

        #region IComponent Member
        /// <summary>
        /// The standard Windows Forms designer container for components; it is null until assigned.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region designer embedded controls

        

        #region OptionPanel from OptionControl class

        #region General



        #endregion General

        #region Appearance

        TabPage tabPageAppearanceMenu;





        #endregion Appearance

        #region Tab

        WheelableTabControl wtcTab;

        #endregion Tab

        #region FolderView


        #endregion FolderView

        #region Command
        TableLayoutPanel tbpButtons;


        #endregion Command

        #region Misc
        #region Misc-tabPage2


        #endregion Misc-tabPage2

        #region Misc-tabPage4


        #endregion Misc-tabPage4

        #region Misc-tabPage5



        #endregion Misc-tabPage5

        #region Misc-tabPage7




        #endregion Misc-tabPage7

        #region Misc-tabPage3,5,6

        #endregion Misc-tabPage3,5,6

        #region Misc-tabPage3


        #endregion Misc-tabPage3

        #endregion Misc

        #region TabPanel

        #region AppearanceTree

        TabPage tabPageAppearanceTree;

        #endregion AppearanceTree

        #endregion TabPanel

        #endregion OptionPanel from OptionControl class

        #region over all

        WheelableTabControl wtcCompatibleView;
        TabPage tabPageCmptblVw1;

        TabPage tabPageCmptblVw2;



        #endregion over all
        #endregion designer embedded controls

        #region controls for footer
        /// <summary>
        /// Footer panel, declared on its own rather than among the section panels.
        /// </summary>
        Panel pnlBottom;
        #endregion

        #endregion IComponent Member
    }
}
