/*
 * Shows, for a recode profile, how many recordings the open project holds and about how large they
 * become when recoded. It also lists the export types that a quick export offers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TORBENIX.Function;
using TORBENIX.Projects;
using ExportType = TORBENIX.Basics.Util.ExportType;

namespace TORBENIX.Authoring
{
    public static class Authoring_write
    {
        /// <summary>
        /// The size that the open project's recordings take when recoded with the profile.
        /// </summary>
        public class UI_Export_Presentation : UserControl
        {
            public UI_Export_Presentation(RecodeProfileSetting profile)
            {
                // Without an open project an empty list is used, so the text reads 0 recordings
                // instead of failing.
                VideoTrackList tracks = ProjectManager.Current == null ? new VideoTrackList() : ProjectManager.Current.VideoTracks;
                // The estimate is divided by 1048576 to give MB with one decimal, so 157286400
                // shows as 150.0 MB. A null profile leaves the name part empty.
                Content = new TextBlock
                {
                    Margin = new Thickness(10),
                    TextWrapping = TextWrapping.Wrap,
                    Text = string.Format("{0}: {1} recordings, about {2:0.0} MB", profile == null ? "" : profile.ProfileName, tracks.Count,
                        FunctionRecode.EstimatedSize(profile, tracks) / 1048576.0)
                };
            }
        }

        /// <summary>
        /// The exports a quick export can run.
        /// </summary>
        public static class Quick
        {
            public static readonly List<ExportType> cbTypes = new List<ExportType>
            {
                ExportType.M2TS, ExportType.Ts, ExportType.MpegElement, ExportType.MpegPs, ExportType.Device, ExportType.Recode, ExportType.SdDisk, ExportType.HdDisk
            };
        }
    }
}
