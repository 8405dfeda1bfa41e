// Stands in for the Blu-ray authoring engine: it lays the streams out in the folder structure of
// a Blu-ray disc (BDMV with STREAM, PLAYLIST, CLIPINF and BACKUP, and CERTIFICATE), the streams
// numbered in their order as 00000.m2ts, 00001.m2ts, ...; the navigation files that the engine
// writes (index.bdmv, MovieObject.bdmv, the playlists and clip information) are left out.
using System.Collections.Generic;
using System.IO;

namespace StandIns.BluRay
{
    public static class BluRayAuthor
    {
        public static void Author(IList<string> streams, string folder)
        {
            string bdmv = Path.Combine(folder, "BDMV");
            foreach (string part in new[] { "STREAM", "PLAYLIST", "CLIPINF", "BACKUP" })
                Directory.CreateDirectory(Path.Combine(bdmv, part));
            Directory.CreateDirectory(Path.Combine(folder, "CERTIFICATE", "BACKUP"));
            for (int i = 0; i < streams.Count; i++)
                File.Move(streams[i], Path.Combine(bdmv, "STREAM", i.ToString("00000") + ".m2ts"));
        }
    }
}
