/*
 * Signs the player into Google Play Games, then queues leaderboard scores and achievement unlocks
 * and sends them while signed in. PostScore and UnlockAchievement only mark an index as pending.
 * Update flushes pending entries on every frame the local user is authenticated, and a failed send
 * marks the entry again so it is retried. A stored SocialLogout flag records a sign-out, and Start
 * then skips automatic sign-in.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
public class SocialController : MonoBehaviour {

    public static SocialController instance;
    public List<IAchievement> loadedAchievements;

    private bool started = false;
    private bool loading;

    private bool authenticated;
    /// <summary>
    /// The id arrays are indexed by the same id passed to PostScore and UnlockAchievement, so their
    /// lengths match scores (2) and achievements (5).
    /// </summary>
    private string[] leaderboardIdAndroid = {
        "YOUR_GOOGLE_LEADERBOARD_ID_0",
        "YOUR_GOOGLE_LEADERBOARD_ID_1"
    };    
    private string[] leaderboardIdiOS = {
        "spacelife_richest_players",
        "spacelife_monsters_defeated"
    };
    private string[] achievementsGoogle = {
        "YOUR_GOOGLE_ACHIEVEMENT_ID_0",
        "YOUR_GOOGLE_ACHIEVEMENT_ID_1",
        "YOUR_GOOGLE_ACHIEVEMENT_ID_2",
        "YOUR_GOOGLE_ACHIEVEMENT_ID_3",
        "YOUR_GOOGLE_ACHIEVEMENT_ID_4"
    };
    private string[] achievementsiOS = {
        "spacelife_millionaire",
        "spacelife_space_explorer",
        "spacelife_galaxy_hunter",
        "spacelife_spaceship_collector",
        "spacelife_trophy_collector"
    };
    /// <summary>
    /// These hold the best score per leaderboard and the unlocked state per achievement for this
    /// session. The needReport flags mark entries that have not yet been sent successfully.
    /// </summary>
    private int[] scores = new int[2];
    private bool[] achievements = new bool[5];
    private bool[] needReportScore;
    private bool[] needReportAchievement;

    void Awake() {
        if (!SocialController.instance) {
            SocialController.instance = this;
        }
        // The flag arrays take their sizes from the value arrays, so any index valid for one is
        // valid for the other.
        needReportScore = new bool[scores.Length];
        needReportAchievement = new bool[achievements.Length];
    }

	void Start () {
       // Automatic sign-in is skipped after an earlier sign-out, but LoadSocial can still be
       // called directly, for example through ShowLeaderboard.
       if(SecurePrefs.instance.getInt("SocialLogout", false) != 1) {
            LoadSocial();
       }
	}

    void Update() {

        if(MultiplayerSocial.instance.isView()) {                return;}
        // The field is set only after our own sign-in succeeds, so this catches a sign-out made
        // elsewhere and remembers it for the next Start.
        if(authenticated && !Social.localUser.authenticated) {
            Debug.Log("Social user Logout");
            SecurePrefs.instance.set("SocialLogout", 1, false);
            authenticated = false;
        }
        if(Social.localUser.authenticated) {
            reportScores();
            reportAchievements();
        }
    }
    public void LoadSocial(Action<bool> action= null) {

        // A call made while sign-in is already running gets false at once and does not start a
        // second authentication.
        if (loading) {
            if(action !=null) { action(false);}
            return;
        }
        if (Social.localUser.authenticated) {
            if (action != null) { action(true); }
            return;
        }
        // The callback clears this flag on both success and failure, so a later call can retry.
        loading = true;

        Debug.Log("Starting Social");
        StartGooglePlayGames();
        Social.localUser.Authenticate(success => {

            if (success) {
                MultiplayerBattleManager.instance.getInvitations();
                Debug.Log("Social Authenticated!");
                // Achievements load asynchronously, and getAchievement returns false until
                // ProcessLoadedAchievements has run.
                Social.LoadAchievements(ProcessLoadedAchievements);
                SecurePrefs.instance.set("SocialLogout", 0, false);
                SecurePrefs.instance.set("LicenseCheckFailed", 0, false);
                authenticated = true;
                if (action != null) { action(true); }
            } else {
                Debug.Log("Failed to Authenticate Social!");
                if (action != null) { action(false); }
            }
            loading = false;
        });
    }

    void Ok() {
        Application.Quit();
    }

    void ProcessLoadedAchievements(IAchievement[] achievements) {
        loadedAchievements = new List<IAchievement>(achievements);
        if (achievements.Length == 0) {
            Debug.Log("Error: no achievements found");
        } else {
            Debug.Log("Got " + achievements.Length + " achievements");
        }
    }

    void StartGooglePlayGames() {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);
	    PlayGamesPlatform.Activate();
    }

    void reportScores() {

        for (int i = 0; i < scores.Length; i++) {
            if (needReportScore[i]) {
                // The flag is cleared before the asynchronous send so the entry is not sent again
                // next frame while the request is in flight. The callback sets it back on failure.
                needReportScore[i] = false;
                ReportScore(i);
            }
        }

    }

    void ReportScore(int id) {
        String name = string.Empty;
        name = leaderboardIdAndroid[id];

        Analytics.LogAchievement(leaderboardIdiOS[id]);
        Social.ReportScore(scores[id], name, success => {
            if (success) {
                Debug.Log("Score reported successfully.");
            } else {
                Debug.Log("Failed to report Score!");
            }
            needReportScore[id] = !success;
        });
    }

    public void PostScore(int id, int score) {

        if (MultiplayerSocial.instance.isView()) { return; }
        // Only a higher score is kept and queued. For example, with 500 stored, posting 300 does
        // nothing, while posting 800 stores 800 and marks it pending.
        if (score > scores[id]) {
            scores[id] = score;
            needReportScore[id] = true;
        }
    }
    void reportAchievements() {

        for (int i = 0; i < achievements.Length; i++) {
            if (needReportAchievement[i]) {
                needReportAchievement[i] = false;
                reportAchievement(i);
            }
        }
    }

    void reportAchievement(int id) {
        String name = string.Empty;
        name = achievementsGoogle[id];

        Social.ReportProgress(name, 100, success => {
            if (success) {
                Debug.Log("Achievment reported successfully.");
            } else {
                Debug.Log("Failed to report Achievment!");
            }
            needReportAchievement[id] = !success;
        });
    }

    public void UnlockAchievement(int id) {

        if (MultiplayerSocial.instance.isView()) { return; }
        // Unlocking an id that is already unlocked is ignored, so each achievement is queued once
        // per session unless a send fails.
        if (!achievements[id]) {
            achievements[id] = true;            
            needReportAchievement[id] = true;
        }
    }

    public bool ShowLeaderboard() {

        // When the user is not signed in, this starts sign-in and returns false, and the caller
        // must try again after sign-in completes.
        if (!Social.localUser.authenticated) {
            LoadSocial();
            return false;
        }
        Debug.Log("SHOW LEADERBOARD : " + Social.localUser.authenticated);

        PlayGamesPlatform.Instance.ShowLeaderboardUI();
        return true;
    }
    public bool ShowAchievements() {

        if (!Social.localUser.authenticated) {
            LoadSocial();
            return false;
        }
        Debug.Log("SHOW Achievements : " + Social.localUser.authenticated);
        PlayGamesPlatform.Instance.ShowAchievementsUI();
        return true;
    }
    public bool getAchievement(int i) {

        // The loaded achievement is matched by its Google id. The result is false if achievements
        // are not loaded or the id is absent.
        if (instance.loadedAchievements == null) {return false; }

        foreach (IAchievement a in instance.loadedAchievements) {
            if (a.id.Equals(achievementsGoogle[i])) {
                return a.completed;
            }            
        }
        return false;
    }
    public void ShowLeaderboard2() {
        ShowLeaderboard();
    }
    public void ShowAchievements2() {
        ShowAchievements();
    }
}
