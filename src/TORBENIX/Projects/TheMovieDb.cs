using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using TORBENIX.Basics;

namespace TORBENIX.Projects
{
    /// <summary>
    /// The search of the online movie database, a web service at the address of the setting
    /// MetadataService (no search while it is empty): search/movie and search/tv, with the name
    /// as query, answer JSON results, each with its title (a series: name), overview, date
    /// (release_date, first_air_date) and vote_average (0 to 10). An unreachable service finds
    /// nothing.
    /// </summary>
    public static class TheMovieDb
    {
        public static List<RecordingMetadata> Search(string type, string name, int season, int episode)
        {
            var found = new List<RecordingMetadata>();
            string address = new ProgramPreferences().MetadataService;
            if (string.IsNullOrEmpty(address))
                return found;
            bool series = type != "film";
            string answer;
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                    answer = client.DownloadString(address + (series ? "search/tv" : "search/movie") + "?query=" + Uri.EscapeDataString(name));
            }
            catch (WebException) { return found; }

            var results = ((Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(answer))["results"];
            foreach (Dictionary<string, object> result in (object[])results)
            {
                DateTime date;
                var info = new MetadataInfo
                {
                    title = Value(result, series ? "name" : "title"),
                    description = Value(result, "overview"),
                    rating = (int)Math.Round(Convert.ToDouble(Value(result, "vote_average") ?? "0", CultureInfo.InvariantCulture) / 2),
                    season = series ? season.ToString() : null,
                    episode = series ? episode.ToString() : null
                };
                if (DateTime.TryParse(Value(result, series ? "first_air_date" : "release_date"), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    info.published = date;
                found.Add(new RecordingMetadata { Info = info });
            }
            return found;
        }

        private static string Value(Dictionary<string, object> result, string key)
        {
            object value;
            return result.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
        }
    }
}
