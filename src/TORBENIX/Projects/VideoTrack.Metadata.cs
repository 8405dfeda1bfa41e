using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TORBENIX.Projects
{
    /// <summary>
    /// What the metadata step keeps of a recording: its metadata (RecordingMetadata.Info), the
    /// candidates an online source gave for it, and the source files added to it.
    /// </summary>
    public partial class VideoTrack
    {
        private List<RecordingSource> _sources;
        private List<RecordingMetadata> _alternativeMetadata;

        public List<RecordingSource> sources
        {
            get { return _sources ?? (_sources = new List<RecordingSource>()); }
        }

        public void addSource(RecordingSource source)
        {
            sources.Add(source);
        }

        /// <summary>
        /// The candidates of the last lookup in the online movie database (tmdbLoadMetaData).
        /// </summary>
        public List<RecordingMetadata> AlternativeMetadata
        {
            get { return _alternativeMetadata ?? (_alternativeMetadata = new List<RecordingMetadata>()); }
        }

        /// <summary>
        /// Whether the recording's file was written after the project was last saved.
        /// </summary>
        public bool timestampChanged
        {
            get
            {
                return ProjectManager.Current != null && File.Exists(FileSegments[Index])
                    && File.GetLastWriteTime(FileSegments[Index]).Ticks > ProjectManager.Current.TimestampSaved;
            }
        }

        /// <summary>
        /// Empties the recording's metadata.
        /// </summary>
        public void Initialize()
        {
            RecordingMetadata.Info = new MetadataInfo();
        }

        public void updateRecordingMetaData(string title, string description, int fsk, string episode, string season,
            DateTime? published, string comment, int rating, IEnumerable<string> genres, IEnumerable<string> actors, IEnumerable<string> directors)
        {
            var info = RecordingMetadata.Info;
            info.title = title;
            info.description = description;
            info.fSK = fsk;
            info.episode = episode;
            info.season = season;
            info.published = published;
            info.comment = comment;
            info.rating = rating;
            info.genre = genres.ToList();
            info.actors = actors.ToList();
            info.directors = directors.ToList();
        }

        /// <summary>
        /// Looks the recording up in the online movie database: a "film" by the name (else its
        /// title), a series by the name, season and episode.
        /// </summary>
        public void tmdbLoadMetaData(string type, string name = null, int season = 0, int episode = 0)
        {
            _alternativeMetadata = TheMovieDb.Search(type, name ?? MetaTitle, season, episode);
        }
    }

    /// <summary>
    /// A file added to a recording as its source, and the streams it was demuxed into.
    /// </summary>
    [Serializable]
    public class RecordingSource
    {
        public string fileName { get; set; }
        public List<string> streams { get; set; } = new List<string>();
    }
}
