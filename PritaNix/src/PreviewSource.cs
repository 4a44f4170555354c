/*
 * Kinds of preview content: none, picture, audio/video or text.
 */
namespace PritaNix {
    enum PreviewSource {
        None,
        Picture,
        AudioVideo,
        Text,
    }
}
