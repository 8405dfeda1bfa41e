/*
 * Six filler kinds with explicit values 0 to 5, so the default is NoFiller.
 */
namespace Playback.Streams {
    enum FillerKind {
        NoFiller = 0,
        OnePacketFiller = 1,
        FillerStart = 2,
        FillerStartAssumed = 3,
        FullFiller = 4,
        FillerEnd = 5
    }
}
