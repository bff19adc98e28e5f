// Stand-in for the Google Play Games plug-in's PlayGamesPlatform, a sign-in service and a game's
// server kept on this machine. Authenticate signs in a local player. Achievement progress (the
// highest reported) and the best score per leaderboard persist in a JSON file per device:
// <GAME_SERVER_DIR, else ./server>/playgames/<hash of Application.persistentDataPath>.json.
// Callbacks answer on the frame loop. RealTime is the real-time multiplayer client
// (Multiplayer.cs; the opponent is the host's RealTimePeer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        readonly User user = new User();
        internal readonly RealTimeClient client = new RealTimeClient();

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null) instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public IRealTimeMultiplayerClient RealTime { get { return client; } }

        public void ShowAchievementsUI() { Debug.Log("Play Games: achievements UI"); }
        public void ShowLeaderboardUI() { Debug.Log("Play Games: leaderboard UI"); }

        ILocalUser ISocialPlatform.localUser { get { return user; } }

        void ISocialPlatform.ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated && achievementID != null;
            if (ok)
            {
                Data data = Load();
                data.achievements[achievementID] = Math.Max(progress, data.achievements.GetValueOrDefault(achievementID));
                Save(data);
            }
            Engine.Post(() => callback?.Invoke(ok));
        }

        void ISocialPlatform.ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated && board != null;
            if (ok)
            {
                Data data = Load();
                if (!data.scores.TryGetValue(board, out long best) || score > best) data.scores[board] = score;
                Save(data);
            }
            Engine.Post(() => callback?.Invoke(ok));
        }

        void ISocialPlatform.LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] list = user.authenticated
                ? Load().achievements.Select(a => (IAchievement)new Achievement { id = a.Key, completed = a.Value >= 100 }).ToArray()
                : new IAchievement[0];
            Engine.Post(() => callback?.Invoke(list));
        }

        // For the host's part: the best score per leaderboard and the progress per achievement
        // kept for this device.
        internal static Dictionary<string, long> Scores() { return Load().scores; }
        internal static Dictionary<string, double> Achievements() { return Load().achievements; }

        // For the host's part: a fresh start of the program (Host.Start) signs the player out and
        // forgets the platform, the room, the invitations and the opponent.
        internal static void Reset()
        {
            instance = null;
            Social.Active = null;
            RealTimePeer.opponent = null;
        }

        sealed class User : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                Engine.Post(() => { authenticated = true; callback?.Invoke(true); });
            }
        }

        sealed class Achievement : IAchievement
        {
            public string id { get; set; }
            public bool completed { get; set; }
        }

        sealed class Data
        {
            public Dictionary<string, double> achievements { get; set; } = new Dictionary<string, double>();
            public Dictionary<string, long> scores { get; set; } = new Dictionary<string, long>();
        }

        static string FilePath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_SERVER_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "server");
                dir = Path.Combine(dir, "playgames");
                Directory.CreateDirectory(dir);
                byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Application.persistentDataPath));
                return Path.Combine(dir, Convert.ToHexString(hash, 0, 8).ToLowerInvariant() + ".json");
            }
        }

        static Data Load()
        {
            string file = FilePath;
            return File.Exists(file) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(file)) : new Data();
        }

        static void Save(Data data) { File.WriteAllText(FilePath, JsonSerializer.Serialize(data)); }
    }
}
