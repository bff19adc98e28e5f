// Stand-in for the Firebase SDK's remote config (Firebase.RemoteConfig): FetchAsync reads
// remote_config.json in the server folder (a flat JSON object of key -> value) and ActivateFetched
// makes those values current; a key with no value reads empty ("", false), as in a fresh
// project. Values convert as the SDK converts them (Convert.ToInt64/ToDouble of the text, so an
// empty value throws FormatException, and the game's getInt/getFloat keep their defaults).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }

    public enum FetchFailureReason { Throttled = 1, Error = 2 }

    public struct ConfigInfo
    {
        internal DateTime fetchTime;
        internal LastFetchStatus status;
        internal FetchFailureReason reason;

        public DateTime FetchTime { get { return fetchTime; } }
        public DateTime ThrottledEndTime { get { return fetchTime; } }
        public LastFetchStatus LastFetchStatus { get { return status; } }
        public FetchFailureReason LastFetchFailureReason { get { return reason; } }
    }

    public struct ConfigValue
    {
        internal string text;

        public string StringValue { get { return text ?? ""; } }
        public long LongValue { get { return Convert.ToInt64(StringValue, CultureInfo.InvariantCulture); } }
        public double DoubleValue { get { return Convert.ToDouble(StringValue, CultureInfo.InvariantCulture); } }

        public bool BooleanValue
        {
            get
            {
                string s = StringValue.ToLowerInvariant();
                if (new[] { "1", "true", "t", "yes", "y", "on" }.Contains(s)) return true;
                if (new[] { "", "0", "false", "f", "no", "n", "off" }.Contains(s)) return false;
                throw new FormatException("Not a boolean: " + StringValue);
            }
        }
    }

    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> active, fetched;
        static ConfigInfo info;

        static FirebaseRemoteConfig() { Reset(); }

        internal static void Reset()
        {
            active = new Dictionary<string, string>();
            fetched = null;
            info = new ConfigInfo { status = LastFetchStatus.Pending };
        }

        public static ConfigInfo Info { get { return info; } }

        public static ConfigValue GetValue(string key)
        {
            return new ConfigValue { text = active.TryGetValue(key, out string v) ? v : null };
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            try
            {
                string file = Server.File("remote_config.json");
                var values = new Dictionary<string, string>();
                if (File.Exists(file))
                {
                    foreach (JProperty p in ((JObject)Server.Json(File.ReadAllText(file))).Properties())
                        if (p.Value.Type != JTokenType.Null)
                            values[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None);
                }
                fetched = values;
                info = new ConfigInfo { fetchTime = DateTime.Now, status = LastFetchStatus.Success };
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                info = new ConfigInfo { fetchTime = info.fetchTime, status = LastFetchStatus.Failure, reason = FetchFailureReason.Error };
                return Task.FromException(e);
            }
        }

        public static bool ActivateFetched()
        {
            if (fetched == null) return false;
            active = fetched;
            fetched = null;
            return true;
        }
    }
}
