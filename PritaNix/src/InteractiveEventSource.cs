namespace PritaNix {
    /// <summary>
    /// The clicks and keys whose action the user sets for each modifier combination; the values
    /// 0 to 26 index the stored settings.
    /// </summary>
    internal enum InteractiveEventSource {
        TabClick,
        TabDoubleClick,
        TabMiddleClick,
        TabRightClick,
        TabBarDoubleClick,
        TabBarMiddleClick,
        TabBarRightClick,
        NavPaneClick,
        NavPaneMiddleClick,
        NavPaneEnter,
        BreadcrumbsClick,
        BreadcrumbsMiddleClick,
        CommandButtonClick,
        CommandButtonMiddleClick,
        WindowCloseButton,
        JumpListCommand,
        GroupMenuClick,
        GroupMenuMiddleClick,
        ViewIconDoubleClick,
        ViewIconMiddleClick,
        ViewBackgroundDoubleClick,
        ViewBackgroundMiddleClick,
        ViewEnterKey,
        SubFolderMenuClick,
        SubFolderMenuMiddleClick,
        PlusButtonClick,
        ViewFileIconMiddleClick,
    }
}
