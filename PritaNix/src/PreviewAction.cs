/*
 * Actions a preview can take, covering visibility, playback, sizing, screen placement and clearing
 * the cache. Values are implicit, so Show is 0 and NextScreen is 19.
 */
namespace PritaNix {
    enum PreviewAction {
        Show,
        Hide,
        Pause,
        Volume,
        Mute,
        Skip,
        Speed,
        Resize,
        FullSize,
        FullSizeMode,
        ClearCache,
        SendToCornerMode,
        FullScreen,
        Escape,
        Lock,
        PreviousTrack,
        NextTrack,
        HideAll,
        PreviousScreen,
        NextScreen,
    }
}
