/*
 * Builds flat presentation lists from a project's recordings, one recording at a time and in their
 * order. Each recording gets a video entry, its audio streams, its other streams sorted into
 * teletext or subtitles, and its chapters. Every stream and chapter is tagged with its recording's
 * index. Menu buttons store positions in these whole lists, not positions within one recording.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TORBENIX.Projects.DiskMenus
{
    /// <summary>
    /// The project as the disc presents it, made from its recordings: one title per recording,
    /// the streams of all titles and the chapters of all titles, in the recordings' order. The
    /// menu buttons link into these lists.
    /// </summary>
    public class ProjectPresentation
    {
        public ProjectPresentation(Project project)
        {
            // The index i saved as Video must equal the recording's position in Videos, which
            // gains exactly one entry per pass.
            for (int i = 0; i < project.VideoTracks.Count; i++)
            {
                VideoTrack track = project.VideoTracks[i];
                string name = Path.GetFileName(track.VideoFilename);
                TitleList.Videos.Add(new PresentationVideo { VideoFileIn = track.VideoFilename });
                // A stream without a description is labelled by position, for example "a.ts: PID
                // 5".
                TitleList.AudioStreams.AddRange(track.Tracks.AudioTracks.Select(a => new PresentationStream { Video = i, Source = name + ": " + (a.Description ?? "PID " + a.Position) }));
                // Descriptions containing "teletext" in any letter case go to TeletextStreams; all
                // other streams, including undescribed ones, go to SubtitleStreams.
                foreach (OtherTrack other in track.Tracks.OtherTracks)
                    (other.Description != null && other.Description.ToLower().Contains("teletext") ? TitleList.TeletextStreams : TitleList.SubtitleStreams)
                        .Add(new PresentationStream { Video = i, Source = name + ": " + (other.Description ?? "PID " + other.PID) });
                // An unnamed chapter is numbered from 1 within its recording, so the third chapter
                // of "a.ts" becomes "a.ts 3".
                ChapterList.AddRange(track.Chapters.Select((c, n) => new PresentationChapter { Video = i, Chapter = new ChapterTitle { Title = c.Name ?? name + " " + (n + 1) } }));
            }
        }

        public TitleList TitleList { get; } = new TitleList();

        public List<PresentationChapter> ChapterList { get; } = new List<PresentationChapter>();
    }

    public class TitleList
    {
        public List<PresentationVideo> Videos { get; } = new List<PresentationVideo>();
        public List<PresentationStream> AudioStreams { get; } = new List<PresentationStream>();
        public List<PresentationStream> SubtitleStreams { get; } = new List<PresentationStream>();
        public List<PresentationStream> TeletextStreams { get; } = new List<PresentationStream>();
    }

    public class PresentationVideo
    {
        public string VideoFileIn { get; set; }
    }

    /// <summary>
    /// A stream of the title Video.
    /// </summary>
    public class PresentationStream
    {
        public int Video { get; set; }
        public string Source { get; set; }
    }

    public class PresentationChapter
    {
        public int Video { get; set; }
        public ChapterTitle Chapter { get; set; }
    }

    public class ChapterTitle
    {
        public string Title { get; set; }
    }
}
