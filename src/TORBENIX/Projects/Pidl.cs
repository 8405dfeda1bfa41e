using System.Collections.Generic;
using System.Linq;

namespace TORBENIX.Projects
{
    /// <summary>
    /// The PIDs of the streams of the selected recording.
    /// </summary>
    public static class Pidl
    {
        public static List<long> PidsAsList()
        {
            var track = Context.Recording;
            if (track == null)
                return new List<long>();
            return track.Tracks.AudioTracks.Select(a => (long)a.Position).Concat(track.Tracks.OtherTracks.Select(o => o.PID)).ToList();
        }
    }
}
