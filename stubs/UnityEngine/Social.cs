// Stand-in for the engine's Social API: it forwards to the active social platform, which
// PlayGamesPlatform.Activate sets. Until a platform is activated nobody signs in, reports answer
// false and no achievement loads (answers come on the frame loop).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        internal static ISocialPlatform Active
        {
            get { return active ?? (active = new None()); }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }

        sealed class None : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser { get { return this; } }
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { Engine.Post(() => callback?.Invoke(false)); }
            public void ReportProgress(string id, double progress, Action<bool> callback) { Engine.Post(() => callback?.Invoke(false)); }
            public void ReportScore(long score, string board, Action<bool> callback) { Engine.Post(() => callback?.Invoke(false)); }
            public void LoadAchievements(Action<IAchievement[]> callback) { Engine.Post(() => callback?.Invoke(new IAchievement[0])); }
        }
    }
}
