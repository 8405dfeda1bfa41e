using System.Collections.Generic;
using System.Linq;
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
            return BuildPreview(videotrack, new List<CutArea>
            {
                new CutArea { Begin = cutOne.Begin, End = cutOne.GetCuttedStart() },
                new CutArea { Begin = cutOne.GetCuttedEnd(), End = cutTwo.GetCuttedStart() },
                new CutArea { Begin = cutTwo.GetCuttedEnd(), End = cutTwo.End }
            });
        }

        /// <summary>
        /// The preview of the cuts as the cut recording will show them: the areas around the cuts
        /// without their cut parts; where areas overlap, the frames between two cut parts once.
        /// </summary>
        public static string CreatePreviewBackground(VideoTrack videotrack, IEnumerable<CutArea> cuts)
        {
            List<CutArea> sorted = cuts.OrderBy(c => c.Begin).ThenBy(c => c.GetCuttedStart()).ToList();
            var pieces = new List<CutArea>();
            long begin = sorted[0].Begin;
            for (int i = 0; i < sorted.Count; i++)
            {
                pieces.Add(new CutArea { Begin = begin, End = sorted[i].GetCuttedStart() });
                begin = sorted[i].GetCuttedEnd();
                if (i + 1 < sorted.Count && sorted[i].End < sorted[i + 1].Begin)
                {
                    pieces.Add(new CutArea { Begin = begin, End = sorted[i].End });
                    begin = sorted[i + 1].Begin;
                }
            }
            pieces.Add(new CutArea { Begin = begin, End = sorted.Last().End });
            return BuildPreview(videotrack, pieces);
        }

        private static string BuildPreview(VideoTrack videotrack, List<CutArea> pieces)
        {
            CutListTrack cutListTrack = new CutListTrack("CutListTrack", videotrack);
            cutListTrack.CutList = pieces;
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
