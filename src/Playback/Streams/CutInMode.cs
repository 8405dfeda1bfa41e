/*
 * Two modes; DirectAfterCutIn gets the implicit value 0, so it is the default.
 */
namespace Playback.Streams {
    enum CutInMode {
        DirectAfterCutIn,
        Normal
    }
}
