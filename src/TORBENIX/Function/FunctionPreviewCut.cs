using System.Collections.Generic;
using TORBENIX.Projects;
using TORBENIX.Editor;
using TORBENIX.Conversion;
using TORBENIX.GuiBasics;
using TORBENIX.Function.Dialogs;
using TORBENIX.Platform.Windows;
using TORBENIX.AppLogic;

namespace TORBENIX.Function
{
    public partial class FunctionPreviewCut
    {
        /// <summary>
        /// Liste der zu schneidenden Bereiche
        /// </summary>
        public static List<CutArea> previewCutList = null;

        /// <summary>
        /// indexer gives the frame numbers of the given cuts, while the new areas are built on
        /// previewIndexer, which is created from the same track.
        /// </summary>
        public static string CreatePreviewFile(VideoTrack videotrack, VideoFrameIndexer indexer, CutArea cutOne, CutArea cutTwo)
        {
            if (null == videotrack || null == cutOne || null == cutTwo)
                return null;

            // VideoTrackNew wurde übergeben, damit? ;-)
            VideoFrameIndexer previewIndexer = new VideoFrameIndexer(videotrack);

            #region Sinnvolle Punkte suchen

            // Def:
            // aP = Anker Point
            // sP = Search Point

            // Frames im Anker-Fenster
            long aFramesBeforeCutOne = indexer.GetFrame(cutOne.GetCuttedStart()) - indexer.GetFrame(cutOne.Begin);
            // The frames after the cutted start exclude PREVIEW_CUT_SHOW_FRAMES, so a cut with too
            // few frames left fails the check below.
            long aFramesAfterCutOne = indexer.GetFrame(cutOne.End) - indexer.GetFrame(cutOne.GetCuttedStart()) - Consts.PREVIEW_CUT_SHOW_FRAMES;

            // Frames im Anker-Fenster
            long aFramesBeforeCutTwo = indexer.GetFrame(cutTwo.GetCuttedEnd()) - indexer.GetFrame(cutTwo.Begin);
            long aFramesAfterCutTwo = indexer.GetFrame(cutTwo.End) - indexer.GetFrame(cutTwo.GetCuttedEnd()) - Consts.PREVIEW_CUT_SHOW_FRAMES;

            // If any of the four windows is under MIN_FRAMES_BLOCK, the dialog and the new track
            // are skipped.
            if (aFramesBeforeCutOne < Consts.MIN_FRAMES_BLOCK || aFramesAfterCutOne < Consts.MIN_FRAMES_BLOCK ||
                aFramesBeforeCutTwo < Consts.MIN_FRAMES_BLOCK || aFramesAfterCutTwo < Consts.MIN_FRAMES_BLOCK)
                return FunctionPreviewCut.CreatePreviewBackground(videotrack, cutOne, cutTwo);

            long offset = AppManager.GetVideoPreBlockSize();

            // Example with offset 250: Begin at frame 100 and cutted start at 400 give 300 frames
            // before, so the window starts at 150 with size 250. With offset 500 it is clamped to
            // Begin, 100, with size 300.
            long aBegStartFrame = aFramesBeforeCutOne < offset ? indexer.GetFrame(cutOne.Begin) : indexer.GetFrame(cutOne.GetCuttedStart()) - offset;
            long aBegStartSize = indexer.GetFrame(cutOne.GetCuttedStart()) - aBegStartFrame;

            // Negative value: start is before begin start marker
            long aBegEndOffset = AppManager.GetVideoPreBlockSize() - aFramesBeforeCutOne;
            // Same numbers: offset 250 gives -50, so the end frame is the cutted start, 400, with
            // size 300. Offset 500 gives 200, so it is Begin plus 500, 600, with size 500.
            long aBegEndFrame = aBegEndOffset < 0 ? indexer.GetFrame(cutOne.GetCuttedStart()) : indexer.GetFrame(cutOne.Begin) + offset;
            long aBegEndSize = aBegEndFrame - indexer.GetFrame(cutOne.Begin);

            // The window starts at the cutted end, the first frame the cut keeps.
            long aEndStartFrame = indexer.GetFrame(cutTwo.GetCuttedEnd());
            long aEndStartSize = indexer.GetFrame(cutTwo.End) - aEndStartFrame;

            // Mirrors the start window: at most offset frames after the cutted end, else clamped
            // to cutTwo.End. The size excludes the cutted end frame itself, e.g. cutted end 2000
            // and offset 250 give end 2250 and size 249.
            long aEndEndFrame = aFramesAfterCutTwo < offset ? indexer.GetFrame(cutTwo.End) : indexer.GetFrame(cutTwo.GetCuttedEnd()) + offset;
            long aEndEndSize = aEndEndFrame - (indexer.GetFrame(cutTwo.GetCuttedEnd()) + 1);

            PreviewCutSelectForm window = new PreviewCutSelectForm();

            window.SetRemoveAreaStart(
                indexer.GetFramePosition(aBegStartFrame),
                aBegStartSize, 
                indexer.GetFramePosition(aBegEndFrame), 
                aBegEndSize
            );

            window.SetRemoveAreaEnd(
                indexer.GetFramePosition(aEndStartFrame),
                aEndStartSize, 
                indexer.GetFramePosition(aEndEndFrame), 
                aEndEndSize
            );

            // ShowDialog blocks until the user closes the form, and its CreateNewVideoTrackPreview
            // answer decides below whether a new track is built.
            window.ShowDialog();
            window.Dispose();

            if (!window.CreateNewVideoTrackPreview)
                return FunctionPreviewCut.CreatePreviewBackground(videotrack, cutOne, cutTwo);

            #endregion

            #region Neue Videospur anlegen

            // previewCutList is replaced only on this path, so the fallbacks above leave the list
            // from an earlier call in place.
            string newVideofilename = null;

            // Was zu schneiden ist muss in eine Liste geschrieben werden
            previewCutList = new List<CutArea>();
                                    
            // Bereich I
            CutArea cutOnePreview = new CutArea(
                previewIndexer,
                videotrack.StartByte,
                aBegStartFrame,
                indexer.GetFrame(cutOne.GetCuttedStart())
            );

            previewCutList.Add(cutOnePreview);

            // Bereich II
            CutArea cutTwoPreview = new CutArea(
                previewIndexer,
                    aBegEndFrame + 1,
                    indexer.GetFrame(cutOne.Begin),
                    indexer.GetFrame(cutOne.End)
                );
            
            previewCutList.Add(cutTwoPreview);

            // Bereich III
            CutArea cutThreePreview = new CutArea(
                previewIndexer,
                indexer.GetFrame(cutOne.End) + 1,
                indexer.GetFrame(cutOne.End) + 1,
                indexer.GetFrame(cutTwo.Begin) - 1
            );

            previewCutList.Add(cutThreePreview);

            // Bereich IV
            CutArea cutFourPreview = new CutArea(
                previewIndexer,
                indexer.GetFrame(cutTwo.Begin),
                indexer.GetFrame(cutTwo.Begin),
                indexer.GetFrame(cutTwo.End)
            );

            previewCutList.Add(cutFourPreview);

            // Bereich V
            CutArea cutFivePreview = new CutArea(
                previewIndexer,
                indexer.GetFrame(cutTwo.Begin) + 1,
                indexer.GetFrame(cutTwo.GetCuttedEnd()) + 1,
                aEndStartFrame - 1
            );

            previewCutList.Add(cutFivePreview);

            // Bereich VI
            CutArea cutSixPreview = new CutArea(
                previewIndexer,
                aEndEndFrame + 1,
                aEndStartFrame,
                aEndEndFrame
            );

            previewCutList.Add(cutSixPreview);

            // Bereich VII
            CutArea cutSevenPreview = new CutArea(
                previewIndexer,
                videotrack.EndByte,
                aEndEndFrame + 1,
                previewIndexer.GetFrame(videotrack.EndByte)
            );

            previewCutList.Add(cutSevenPreview);

            CutListTrack cutListTrack = new CutListTrack("CutListTrack", videotrack);
            
            // The new track uses the same device handling as the source track.
            cutListTrack.DeviceHandlingSet(videotrack.GetDeviceHandling());

            // The preview shows the areas before the first cut and after the second (I and VI).
            cutListTrack.CutList = new List<CutArea> { cutOnePreview, cutSixPreview };

            // Das ist fummelig: Build() muss in der Zielbasis erstellt worden sein...
            cutListTrack.CutList[0].VideoFilename = FileEx.GetOutputFilename(cutListTrack, DevicesManager.GetInstance().ActiveDevice().GetRootPath(), "Vorschau", null, null, null);

            // Only the first area gets an output file name, set before Build. The name Build
            // returns is passed to CreatePreviewBackground.
            CutList cutList = new CutList();

            cutList.TrackAdd(cutListTrack);

            cutList.RelativeTime = true;

            // Nur bei kompletten Videos
            newVideofilename = cutList.Build();

            #endregion

            return FunctionPreviewCut.CreatePreviewBackground(videotrack, cutOne, cutTwo, newVideofilename);
        }
    }
}
