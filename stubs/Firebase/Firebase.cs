// Stand-in for the Firebase SDK's app (Firebase.FirebaseApp): its dependencies are always there.
// Also the server folder where the Firebase and web-request stand-ins keep their data: the
// GAME_SERVER_DIR environment variable, else ./server.
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public sealed class FirebaseApp
    {
        public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
        public static Task FixDependenciesAsync() { return Task.CompletedTask; }
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }

        // For the host's fresh start: the listeners and fetched config of the last run go, and
        // the database is read again from its file.
        internal static void Reset()
        {
            Database.Store.Reset();
            RemoteConfig.FirebaseRemoteConfig.Reset();
        }
    }

    internal static class Server
    {
        internal static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_SERVER_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "server");
                Directory.CreateDirectory(dir);
                return Path.GetFullPath(dir);
            }
        }

        // A file in the server folder by its '/'-separated path.
        internal static string File(string path)
        {
            return Path.Combine(Folder, Path.Combine(path.Split('/', StringSplitOptions.RemoveEmptyEntries)));
        }

        // JSON text as a token, with date-like strings kept as strings.
        internal static JToken Json(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }
    }
}

namespace Firebase.Unity.Editor { public static class FirebaseEditorExtensions { } }
