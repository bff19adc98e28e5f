// Stand-in for the engine's web requests (UnityEngine.Networking): no network call is ever made.
// A request to the game's database address (https://YOUR_PROJECT_ID.firebaseio.com/<path>.json)
// is answered at once from the local database of the Firebase stand-in, by the REST rules the game
// uses (orderBy "<child>" or "$key", equalTo, startAt, endAt, limitToFirst, limitToLast; the
// body is the node's JSON, "null" when there is nothing); any other address is a network error.
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        readonly string url;
        readonly DownloadHandler handler = new DownloadHandler();
        long code;
        string failure;
        bool done;

        UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        /// <summary>
        /// Kept but never read: no request here can time out, while Unity aborts a request that
        /// runs past this many seconds.
        /// </summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get { return handler; } }
        public bool isDone { get { return done; } }
        public bool isNetworkError { get { return done && code == 0; } }
        public bool isHttpError { get { return code >= 400; } }
        public string error { get { return failure; } }

        /// <summary>
        /// The answer is filled in before this returns and the operation comes back already done,
        /// where Unity sends the request in the background and isDone stays false until it
        /// completes.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            (code, handler.body, failure) = Rest.Answer(url);
            done = true;
            return new UnityWebRequestAsyncOperation { done = true };
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation() { }
    }

    public class DownloadHandler
    {
        internal string body = "";

        public string text { get { return body; } }
    }

    // The database's REST endpoint, answered from the local tree.
    internal static class Rest
    {
        const string Address = "https://YOUR_PROJECT_ID.firebaseio.com/";

        // The status code (0: no answer), the body and the error text.
        internal static (long, string, string) Answer(string url)
        {
            if (url == null || !url.StartsWith(Address, StringComparison.OrdinalIgnoreCase)) return (0, "", "Cannot resolve destination host");
            string rest = url.Substring(Address.Length);
            int q = rest.IndexOf('?');
            string path = q < 0 ? rest : rest.Substring(0, q);
            if (!path.EndsWith(".json")) return (404, "Not Found", "HTTP/1.1 404 Not Found");
            var query = new Dictionary<string, string>();
            if (q >= 0)
                foreach (string pair in rest.Substring(q + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    query[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            try
            {
                JToken node = Filter(Store.Get(Uri.UnescapeDataString(path.Substring(0, path.Length - 5))), query);
                return (200, node == null ? "null" : node.ToString(Formatting.None), null);
            }
            catch (Exception e) when (e is FormatException || e is JsonException)
            {
                return (400, new JObject { ["error"] = e.Message }.ToString(Formatting.None), "HTTP/1.1 400 Bad Request");
            }
        }

        static JToken Filter(JToken node, Dictionary<string, string> query)
        {
            string[] filters = { "equalTo", "startAt", "endAt", "limitToFirst", "limitToLast" };
            if (!query.ContainsKey("orderBy"))
            {
                if (filters.Any(query.ContainsKey)) throw new FormatException("orderBy must be defined when other query parameters are defined");
                return node?.DeepClone();
            }
            if (!(node is JObject obj)) return null;
            string orderBy = (string)Value(query, "orderBy");
            Func<JToken, JToken, int> compare = orderBy == "$key" ? (a, b) => CompareKeys((string)a, (string)b) : Compare;
            var children = obj.Properties().Select(p => (key: p.Name, value: p.Value,
                order: orderBy == "$key" ? new JValue(p.Name) : orderBy == "$value" ? p.Value : Store.Find(p.Value, orderBy))).ToList();
            children.Sort((a, b) => { int c = compare(a.order, b.order); return c != 0 ? c : CompareKeys(a.key, b.key); });
            JToken start = Value(query, "equalTo") ?? Value(query, "startAt");
            JToken end = Value(query, "equalTo") ?? Value(query, "endAt");
            children = children.Where(c => (start == null || compare(c.order, start) >= 0) && (end == null || compare(c.order, end) <= 0)).ToList();
            if (query.ContainsKey("limitToFirst")) children = children.Take(int.Parse(query["limitToFirst"])).ToList();
            if (query.ContainsKey("limitToLast")) children = children.TakeLast(int.Parse(query["limitToLast"])).ToList();
            return children.Count == 0 ? null : new JObject(children.Select(c => new JProperty(c.key, c.value.DeepClone())));
        }

        static JToken Value(Dictionary<string, string> query, string name)
        {
            return query.TryGetValue(name, out string text) ? Firebase.Server.Json(text) : null;
        }

        // Firebase's order of values: none, false, true, numbers, strings, then nodes.
        static int Compare(JToken a, JToken b)
        {
            int rank = Rank(a).CompareTo(Rank(b));
            if (rank != 0) return rank;
            switch (Rank(a))
            {
                case 3: return ((double)a).CompareTo((double)b);
                case 4: return string.CompareOrdinal((string)a, (string)b);
                default: return 0;
            }
        }

        static int Rank(JToken v)
        {
            if (v == null || v.Type == JTokenType.Null) return 0;
            if (v.Type == JTokenType.Boolean) return (bool)v ? 2 : 1;
            if (v.Type == JTokenType.Integer || v.Type == JTokenType.Float) return 3;
            return v.Type == JTokenType.String ? 4 : 5;
        }

        // Keys that are 32-bit integers come first, in numeric order, then the others as text.
        static int CompareKeys(string a, string b)
        {
            bool ia = int.TryParse(a, out int na), ib = int.TryParse(b, out int nb);
            if (ia && ib) return na.CompareTo(nb);
            if (ia != ib) return ia ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }
    }
}
