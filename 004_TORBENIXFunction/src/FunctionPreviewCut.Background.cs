using System.Collections.Generic;
using TORBENIX.AppLogic;
using TORBENIX.Conversion;
using TORBENIX.Editor;
using TORBENIX.Projects;

namespace TORBENIX.Function
{
    public partial class FunctionPreviewCut
    {
        /// <summary>
        /// The preview of the two cuts as the cut recording will show them: the area of the
        /// first cut up to its cutted start, from its cutted end up to the second cut's cutted
        /// start, and from there the second area to its end.
        /// </summary>
        public static string CreatePreviewBackground(VideoTrack videotrack, CutArea cutOne, CutArea cutTwo)
        {
            CutListTrack cutListTrack = new CutListTrack("CutListTrack", videotrack);
            cutListTrack.CutList = new List<CutArea>
            {
                new CutArea { Begin = cutOne.Begin, End = cutOne.GetCuttedStart() },
                new CutArea { Begin = cutOne.GetCuttedEnd(), End = cutTwo.GetCuttedStart() },
                new CutArea { Begin = cutTwo.GetCuttedEnd(), End = cutTwo.End }
            };
            cutListTrack.CutList[0].VideoFilename = FileEx.GetOutputFilename(cutListTrack, DevicesManager.GetInstance().ActiveDevice().GetRootPath(), "Vorschau", null, null, null);
            CutList cutList = new CutList();
            cutList.TrackAdd(cutListTrack);
            return cutList.Build();
        }

        /// <summary>
        /// The new preview recording when one was made, else the background preview.
        /// </summary>
        public static string CreatePreviewBackground(VideoTrack videotrack, CutArea cutOne, CutArea cutTwo, string newVideofilename)
        {
            return newVideofilename ?? CreatePreviewBackground(videotrack, cutOne, cutTwo);
        }
    }
}
