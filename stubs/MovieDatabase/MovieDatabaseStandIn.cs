// Stands in for the online movie database: an HTTP server on 127.0.0.1 that answers its search
// (search/movie, search/tv, ?query=) from a local JSON file, {"movie": [...], "tv": [...]}, with
// the entries whose title (a series: name) holds the query, as {"results": [...]}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using VendorServices;

namespace StandIns.MovieDatabase
{
    public sealed class MovieDatabaseStandIn : LoopbackHttpStandIn
    {
        private readonly Dictionary<string, object> entries;

        public MovieDatabaseStandIn(string file)
        {
            entries = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(File.ReadAllText(file));
        }

        public string Url
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        protected override string Respond()
        {
            var request = new Uri(new Uri(Url), RequestLine.Split(' ')[1]);
            string kind = request.AbsolutePath.Substring(request.AbsolutePath.LastIndexOf('/') + 1);
            string query = Uri.UnescapeDataString(request.Query.Substring(request.Query.IndexOf("query=") + 6));
            object list;
            var results = (entries.TryGetValue(kind, out list) ? (object[])list : new object[0]).Cast<Dictionary<string, object>>()
                .Where(e => ((string)(e.ContainsKey("title") ? e["title"] : e["name"])).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0);
            return new JavaScriptSerializer().Serialize(new Dictionary<string, object> { { "results", results.ToArray() } });
        }
    }
}
