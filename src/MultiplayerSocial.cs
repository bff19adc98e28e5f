/*
 * Connects the game to Firebase for a nickname-based social profile: a record under "Users", a
 * save blob in Storage under "UsersData", and shared battle data. At startup it subscribes to the
 * Config, MaxBattleVersion, LastBattle and BattleRecord/Enable nodes, which update fields or call
 * PVPArena as they change. Login runs login → startLogin (anonymous auth) → loadNickName, which
 * either asks for a nickname through nickScreen and createPlayer or fills user, sets auth and
 * calls load. load arms the Update timer, which then calls save every autoSaveDelay seconds.
 * Lookups run as blocking REST GETs through requestGet, while writes go through the Firebase SDK.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Firebase.Database;
using Firebase.Unity.Editor;
using System.Threading.Tasks;
using Firebase;
using Firebase.Storage;
using Firebase.Auth;
using UnityEngine.Networking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Audio;
using System.Text;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene singleton; other code reaches it through instance, which Awake assigns.
/// </summary>
public class MultiplayerSocial : MonoBehaviour {

    public static MultiplayerSocial instance;

    /// <summary>
    /// Seconds between automatic saves, measured with Time.unscaledTime so pausing or changing the
    /// time scale does not stretch the interval.
    /// </summary>
    public float autoSaveDelay = 60;
    /// <summary>
    /// Battle data version of this client: compared with maxVersion, stamped on uploaded records,
    /// and records newer than it are skipped by getBattleRecords.
    /// </summary>
    public int version = 1;

    public GameObject nickScreen;
    public GameObject playersScreen;

    /// <summary>
    /// Stays null until the Config node delivers its first snapshot.
    /// </summary>
    [NonSerialized]public SocialConfig config;

    bool loaded;
    /// <summary>
    /// Set while a login is in flight so a second login call is answered with false instead of
    /// starting another; cleared on failure, at the end of the profile read, or by cancelCreate.
    /// </summary>
    bool loading;
    bool loadingView;
    /// <summary>
    /// Makes the nickname screen open only once per startCreateNick message, even if the message
    /// callback fires again.
    /// </summary>
    bool startMsg;
    /// <summary>
    /// Becomes true once the profile record is read; after that login skips all network work and
    /// just reports success.
    /// </summary>
    bool auth;
    /// <summary>
    /// Remembered from the latest login call so the asynchronous callbacks know whether they must
    /// hide the loading screen.
    /// </summary>
    bool showLoading;

    PlayerInfo user;
    /// <summary>
    /// Non-null only when Awake finds the "vu" flag, and that alone makes isView true.
    /// </summary>
    PlayerInfo viewUser;

    List<CacheItem> cache = new List<CacheItem>();

    /// <summary>
    /// Callback of the latest accepted login call; the async steps report through this field, not
    /// the original argument.
    /// </summary>
    Action<bool> loginAction;
    /// <summary>
    /// Zero until MaxBattleVersion arrives, so isMaxVersion returns true before then for any
    /// non-negative version.
    /// </summary>
    int maxVersion;
    /// <summary>
    /// False until the server enables it, so sendRecordBattle drops every record before that.
    /// </summary>
    bool enableWorldReplay;
    /// <summary>
    /// Starting at infinity keeps Update's difference at negative infinity, e.g. 10 − ∞, so no
    /// autosave happens until load sets a real time.
    /// </summary>
    float lastSave = float.PositiveInfinity;

    /// <summary>
    /// Key of the player's record under "Users", persisted in SecurePrefs as "uid"; it is generated
    /// by createPlayer, not taken from Firebase Auth.
    /// </summary>
    string uid;

    StorageReference dataRef;
    StorageReference mapRef;

    /// <summary>
    /// Restores the viewed player from the "vu" keys that startViewUser writes, reading them with
    /// the same false flag it used for writing.
    /// </summary>
    void Awake () {
        instance = this;
        if (SecurePrefs.instance.getInt("vu", 0, false) != 0) {
            viewUser = new PlayerInfo();
            viewUser.name = SecurePrefs.instance.getString("vu.n=", string.Empty, false);
            viewUser.uid = SecurePrefs.instance.getString("vu.i=", string.Empty, false);
            viewUser.data_src = SecurePrefs.instance.getString("vu.d=", string.Empty, false);
            print("View User " + viewUser.name);
        }
    }

	/// <summary>
	/// If dependencies cannot be fixed, firebaseConnected never runs, so no listeners are attached
	/// and no silent login happens.
	/// </summary>
	void Start () {
        DependencyStatus dependencyStatus = FirebaseApp.CheckDependencies();
        if (dependencyStatus == DependencyStatus.Available) {
            firebaseConnected();
        } else {
            print("Social: Firebase try resolve dependencies");
            FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
                if (task.IsCanceled || task.IsFaulted) {
                } else {
                    firebaseConnected();
                }
            });
        }
    }

    /// <summary>
    /// Each subscription sits in its own try block so one failing does not stop the rest; the saved
    /// uid is restored afterwards.
    /// </summary>
    void firebaseConnected () {
        RemoteConfig.instance.FetchDataAsync();
        try {
            FirebaseDatabase.DefaultInstance.RootReference.Child("Config").ValueChanged += (object sender, ValueChangedEventArgs args) => {
                print("Config changed");
                if (args.Snapshot != null && args.DatabaseError == null) {
                    config = new SocialConfig();
                    // Database integers arrive as long, hence the double cast; a missing
                    // PvP_filter child gives 999.
                    config.pvpFilter = args.Snapshot.HasChild("PvP_filter") ? (int) (long) args.Snapshot.Child("PvP_filter").Value : 999;
                    print("PvP Filter: " + config.pvpFilter);
                }
            };
        } catch (Exception e) {
            print(e.ToString());
        }
        try {
            FirebaseDatabase.DefaultInstance.RootReference.Child("MaxBattleVersion").ValueChanged += (object sender, ValueChangedEventArgs args) => {
                print("MaxBattleVersion changed");
                if (args.Snapshot != null && args.DatabaseError == null && args.Snapshot.Value != null) {
                    maxVersion = (int) (long) args.Snapshot.Value;
                    print("max Version: " + maxVersion);
                }
            };
        } catch (Exception e) {
            print(e.ToString());
        }
        try {
            // A ValueChanged listener also fires once with the current value, so a stored
            // LastBattle is replayed to PVPArena right after subscribing.
            FirebaseDatabase.DefaultInstance.RootReference.Child("LastBattle").ValueChanged += (object sender, ValueChangedEventArgs args) => {
                print("LastBattle changed");
                if (args.Snapshot != null && args.DatabaseError == null && PVPArena.instance != null) {
                    // A missing Replay child becomes an empty string, which decodes to an empty
                    // byte array before deserialization.
                    BattleReplay replay = BattleReplay.deserialize(Convert.FromBase64String(args.Snapshot.HasChild("Replay") ? (string)args.Snapshot.Child("Replay").Value : string.Empty));
                    PVPArena.instance.playerDeath((bool)args.Snapshot.Child("IsEvent").Value, (string)args.Snapshot.Child("Player2").Value, replay);
                }
            };
        } catch (Exception e) {
            print(e.ToString());
        }
        try {
            FirebaseDatabase.DefaultInstance.RootReference.Child("BattleRecord").Child("Enable").ValueChanged += (object sender, ValueChangedEventArgs args) => {
                print("BattleRecord changed");
                if (args.Snapshot != null && args.DatabaseError == null && args.Snapshot.Value != null) {
                    enableWorldReplay = (bool) args.Snapshot.Value;
                }
            };
        } catch (Exception e) {
            print(e.ToString());
        }
        // While viewing someone else, the own uid is not restored; otherwise a stored uid starts a
        // silent login with no loading screen and no callback.
        if (!isView()) {
            setUID(SecurePrefs.instance.getString("uid", string.Empty, true));
            if (!string.IsNullOrEmpty(uid)) {
                login (null, false);
            }
            print("uid: " + uid);
        }
    }

    void Update () {
        // lastSave is reset after every call, even when save returns early because its conditions
        // are not met.
        if (Time.unscaledTime - lastSave > autoSaveDelay) {
            save();
            lastSave = Time.unscaledTime;
        }
	}

    /// <summary>
    /// Persists the uid and watches that user's device field; each non-empty uid gets its own
    /// listener.
    /// </summary>
    void setUID(string uid) {
        this.uid = uid;
        SecurePrefs.instance.set("uid", uid, true);
        if (!string.IsNullOrEmpty(uid)) {
            try {
                FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Child(uid).Child("device").ValueChanged += (object sender, ValueChangedEventArgs args) => {
                    print("Device changed");
                    if (args.Snapshot != null && args.DatabaseError == null && args.Snapshot.Value != null) {
                        string device = (string) args.Snapshot.Value;
                        print("device: " + SystemInfo.deviceUniqueIdentifier + " = " + device);
                        // An empty value or this device's own id is ignored; saveUser writes the
                        // current device id, so a save or redeem from another device triggers the
                        // prompt.
                        if (!String.IsNullOrEmpty(device) && SystemInfo.deviceUniqueIdentifier != device) {
                            MsgManager.show(TextLang.get("device_login_invalid"), MsgMode.Ask, null, (bool b) => {
                                if (b) {
                                    // On confirmation, this uses the same preload/posload pair as
                                    // setUser, but with an empty array instead of downloaded data.
                                    SecurePrefs.instance.preload(new byte[] { }, true);
                                    SecurePrefs.instance.posload();
                                }
                            }, 0);
                        }
                    }
                };
            } catch (Exception e) {
                print(e.ToString());
            }
        }
    }

    string getUID () {
        return uid;
    }

    /// <summary>
    /// Encodes lowName, the same field that reddemCode queries after decoding the code.
    /// </summary>
    public string getCode() {
        if (user == null) {
            return string.Empty;
        }
        return getCodeFromName(user.lowName);
    }

    /// <summary>
    /// Returns false for an empty code, a code that is not valid Base64, or a failed request;
    /// otherwise true when any user matches.
    /// </summary>
    public bool reddemCode (string code) {
        if (string.IsNullOrEmpty(code)) {
            return false;
        }

        string name;
        try {
            name = getNameFromCode(code);
        } catch (FormatException) {
            return false;
        }
        print("code: " + code + " low_name: " + name);
        // JsonConvert.ToString quotes the name as a JSON string literal, which the REST equalTo
        // filter needs, and the result is then URL-escaped.
        UnityWebRequest request = requestGet ("Users/.json?orderBy=\"low_name\"&equalTo=" + Uri.EscapeDataString(JsonConvert.ToString(name)));
        if (request != null) {
            JToken output = JsonConvert.DeserializeObject<JToken>(request.downloadHandler.text);
            foreach (JProperty p in output) {
                PlayerInfo info = new PlayerInfo();
                info.uid = p.Name;
                info.name = p.Value["name"].ToString();
                info.lowName = p.Value["low_name"].ToString();
                info.data_src = p.Value["data_src"].ToString();
                print("uid: " + info.uid + " name: " + info.name);
                // With several matches, user ends as the last one, while each match still runs its
                // own save and setUser.
                user = info;
                user.device = SystemInfo.deviceUniqueIdentifier;
                // Waiting for the four writes means the device field already holds this device's
                // id when setUID attaches its listener, so the prompt does not fire for this
                // device.
                Task.WhenAll(saveUser(user)).ContinueWith(task => {
                    setUID(info.uid);
                    setUser(info);
                });
            }
            return output.HasValues;
        }
        return false;
    }

    string getCodeFromName(string name) {
        return Convert.ToBase64String(Encoding.ASCII.GetBytes(SecurePrefs.packString(name)));
    }

    /// <summary>
    /// Convert.FromBase64String throws FormatException on invalid input, which reddemCode catches.
    /// </summary>
    string getNameFromCode(string code) {
        return SecurePrefs.unpackString(Encoding.ASCII.GetString(Convert.FromBase64String(code)));
    }

    public void loginAndShowScreen() {
        login((bool success) => {
            if (success) {
                MenuManager.instance.goPlayersMenu();
            }
        }, true);
    }

    /// <summary>
    /// Overwrites showLoading and loginAction even when already authenticated, in which case only
    /// the callback runs.
    /// </summary>
    public void login (Action<bool> action = null, bool showLoading = true) {
        if (loading) {
            if (action != null) {
                action(false);
            }
            return;
        }
        this.showLoading = showLoading;
        loginAction = action;
        if (!auth) {
            print("Social: start login social");
            loading = true;
            if (showLoading) {
                LoadingManager.instance.show(15f);
            }
            // Dependencies are checked again here because login can be called before Start's own
            // check completes.
            DependencyStatus dependencyStatus = FirebaseApp.CheckDependencies();
            if (dependencyStatus == DependencyStatus.Available) {
                startLogin ();
            } else {
                print("Social: Firebase try resolve dependencies");
                FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
                    if (task.IsCanceled || task.IsFaulted) {
                        if (showLoading) {
                            LoadingManager.instance.hide();
                        }
                        if (loginAction != null) {
                            loginAction(false);
                        }
                        MsgManager.showError(TextLang.get("login_failed"));
                        loading = false;
                    } else {
                        startLogin();
                    }
                });
            }
        } else if (loginAction != null) {
            loginAction(true);
        }
    }

    /// <summary>
    /// Anonymous sign-in happens only when Firebase has no current user; the printed id is the
    /// stored uid, not the Auth user id.
    /// </summary>
    void startLogin() {
        if (FirebaseAuth.DefaultInstance.CurrentUser == null) {
            FirebaseAuth.DefaultInstance.SignInAnonymouslyAsync().ContinueWith(task => {
                if (task.IsFaulted || task.IsCanceled) {
                    print(task.Exception.ToString());
                    if (showLoading) {
                        LoadingManager.instance.hide();
                    }
                    if (loginAction != null) {
                        loginAction(false);
                    }
                    MsgManager.showError(TextLang.get("login_failed"));
                    loading = false;
                } else {
                    print("Social: authenticated " + getUID());
                    loadNickName();
                }
            });
        } else {
            print("Social: authenticated before " + getUID());
            loadNickName();
        }
    }

    /// <summary>
    /// With no uid the player goes straight to nickname creation and loading stays set until
    /// createPlayer or cancelCreate finishes the attempt.
    /// </summary>
    void loadNickName() {
        if (string.IsNullOrEmpty(uid)) {
            startCreateNick();
        } else {
            DatabaseReference Users = FirebaseDatabase.DefaultInstance.RootReference.Child("Users");
            Users.Child(getUID()).GetValueAsync().ContinueWith(task => {
                // The loading screen is hidden before the result is checked, so every outcome of
                // the read removes it.
                if (showLoading) {
                    LoadingManager.instance.hide();
                }
                if (task.IsFaulted || task.IsCanceled) {
                    print(task.Exception.ToString());
                    if (loginAction != null) {
                        loginAction(false);
                    }
                    MsgManager.showError(TextLang.get("login_failed"));
                } else if (task.Result == null || task.Result.ChildrenCount == 0 || !task.Result.HasChild("name")) {
                    startCreateNick();
                } else {
                    print("Social: Login complete!");
                    user = new PlayerInfo();
                    user.uid = task.Result.Key;
                    user.name = task.Result.HasChild("name") ? (string) task.Result.Child("name").Value : string.Empty;
                    user.lowName = task.Result.HasChild("low_name") ? (string)task.Result.Child("low_name").Value : string.Empty;
                    // Push().Key generates a new key locally; it is stored only when a later save
                    // writes the record.
                    user.data_src = task.Result.HasChild("data_src") ? (string)task.Result.Child("data_src").Value : FirebaseDatabase.DefaultInstance.RootReference.Child("UsersData").Push().Key;
                    user.device = task.Result.HasChild("device") ? (string)task.Result.Child("device").Value : string.Empty;

                    // auth must be set before load, which returns early without it.
                    auth = true;
                    load();
                    if (loginAction != null) {
                        loginAction(true);
                    }
                }
                // Runs for every outcome of the read, including the branch that opens nickname
                // creation.
                loading = false;
            });
        }
    }

    void startCreateNick() {
        startMsg = true;
        MsgManager.show(TextLang.get("social_desc"), MsgMode.Msg, null, (bool yes) => {
            if (startMsg) {
                nickScreen.SetActive(true);
                startMsg = false;
            }
        }, 0);
    }

    /// <summary>
    /// A fresh Users push key becomes the uid, which setUID persists and watches; after the four
    /// writes, loadNickName reads the record back and finishes the login.
    /// </summary>
    public void createPlayer (string name) {
        setUID(FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Push().Key);
        PlayerInfo info = new PlayerInfo();
        info.name = name;
        info.data_src = FirebaseDatabase.DefaultInstance.RootReference.Child("UsersData").Push().Key;
        info.uid = uid;
        info.device = SystemInfo.deviceUniqueIdentifier;
        Task.WhenAll(saveUser(info)).ContinueWith(task => loadNickName());
    }

    /// <summary>
    /// The writes are started but not awaited; callers pass the array to Task.WhenAll or ignore it,
    /// as save does.
    /// </summary>
    public Task[] saveUser (PlayerInfo info) {
        DatabaseReference users = FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Child(info.uid);
        Task[] tasks = new Task[4];
        tasks[0] = users.Child("name").SetValueAsync(info.name);
        // The lowercase copy is what hasNickName, SearchPlayer and reddemCode query, which makes
        // name lookups case-insensitive.
        tasks[1] = users.Child("low_name").SetValueAsync(info.name.ToLower());
        tasks[2] = users.Child("data_src").SetValueAsync(info.data_src);
        tasks[3] = users.Child("device").SetValueAsync(info.device);
        return tasks;
    }

    /// <summary>
    /// Ends a pending login as a failure; it does not close nickScreen.
    /// </summary>
    public void cancelCreate () {
        loading = false;
        if (showLoading) {
            LoadingManager.instance.hide();
        }
        if (loginAction != null) {
            loginAction(false);
        }
    }

    /// <summary>
    /// The token is appended with "&amp;", so location must already carry a query string, as every
    /// caller here passes one.
    /// </summary>
    UnityWebRequest requestGet(string location, string tk = "") {
        string url = "https://YOUR_PROJECT_ID.firebaseio.com/" + location;
        if (tk != string.Empty) {
            url += "&auth=" + tk + string.Empty;
        }
        print(url);
        UnityWebRequest www = UnityWebRequest.Get(url);
        // UnityWebRequest timeouts are in seconds.
        www.timeout = 10;
        www.SendWebRequest();
        // Spins until the request completes or errors, so the caller gets a finished request; null
        // means an HTTP or network error.
        while (!www.isDone && !www.isHttpError && !www.isNetworkError) {}
        if (www.isHttpError || www.isNetworkError) {
            print(www.error);
            return null;
        }
        return www;
    }

    WWW requestGetWWW(string location) {
        WWW www = new WWW("https://YOUR_PROJECT_ID.firebaseio.com/" + location);
        // MoveNext is called until the download ends; the result is returned whether or not error
        // is set.
        while (www.MoveNext()) { }
        print(www.error);
        return www;
    }

    /// <summary>
    /// Returns null when the request fails, otherwise the parsed body.
    /// </summary>
    public JToken getData(string location) {
        UnityWebRequest request = requestGet(location);
        if (request != null) {
            print(request.downloadHandler.text);
            return (JToken)JsonConvert.DeserializeObject<object>(request.downloadHandler.text);
        }
        return null;
    }

    /// <summary>
    /// For example, maxVersion 3 with version 1 returns false.
    /// </summary>
    public bool isMaxVersion() {
        return maxVersion <= version;
    }

    public void sendRecordBattle(BattleReplay record) {
        // Records are dropped silently when null or while the server has recording disabled.
        if (record == null || !enableWorldReplay) {
            return;
        }
        byte[] data = record.serialize();
        DatabaseReference battleRef = FirebaseDatabase.DefaultInstance.RootReference.Child("BattleRecord").Push();
        battleRef.Child("data").SetValueAsync(Convert.ToBase64String(data, 0, data.Length));
        // Days since DateTime.MinValue grows by one each day, so getBattleRecords can order by it
        // and keep the newest 100.
        battleRef.Child("day").SetValueAsync(DateTime.Now.Subtract(DateTime.MinValue).Days);
        // ToBinary pairs with DateTime.FromBinary in getBattleRecords.
        battleRef.Child("date").SetValueAsync(DateTime.Now.ToBinary());
        battleRef.Child("version").SetValueAsync(version);
        battleRef.Child("duration").SetValueAsync(Mathf.FloorToInt(record.getDuration()));
    }

    /// <summary>
    /// An entry that fails to parse is skipped by the catch and does not abort the whole list.
    /// </summary>
    public List<RecordInfo> getBattleRecords() {
        List<RecordInfo> list = new List<RecordInfo>();
        UnityWebRequest request = requestGet("BattleRecord/.json?orderBy=\"day\"&limitToLast=100");
        if (request != null) {
            print(request.downloadHandler.text);
            var output = JsonConvert.DeserializeObject<JToken>(request.downloadHandler.text);
            foreach (JProperty p in output) {
                try {
                    long dataVersion = (long) p.Value["version"];
                    // Records made by a newer client version are left out.
                    if (version >= dataVersion) {
                        RecordInfo r = new RecordInfo();
                        r.date = DateTime.FromBinary((long)p.Value["date"]);
                        r.data = Convert.FromBase64String(p.Value["data"].ToString());
                        r.duration = (int)(long)p.Value["duration"];
                        list.Add(r);
                        print("Read: " + Convert.FromBase64String(p.Value["data"].ToString()).Length);
                    }
                } catch (Exception e) {
                    print(e.Message);
                }
            }
            // Sorts by duration, longest first: durations 30 and 45 come out as 45, 30.
            list.Sort((RecordInfo a, RecordInfo b) => Mathf.FloorToInt(b.duration - a.duration));
        }
        return list;
    }

    public void sendLastBattle(bool isEvent, string player, string player2, BattleReplay replay) {
        DatabaseReference lastBattleRef = FirebaseDatabase.DefaultInstance.RootReference.Child("LastBattle");
        // The handler overwrites the children regardless of their current values; every client's
        // LastBattle listener then passes the result to PVPArena.
        lastBattleRef.RunTransaction(mutableData => {
            mutableData.Child("Player2").Value = player2;
            mutableData.Child("IsEvent").Value = isEvent;

            // A transaction handler can run more than once, so the replay may be serialized
            // several times.
            byte[] data = replay.serialize();

            mutableData.Child("Replay").Value = Convert.ToBase64String(data, 0, data.Length);
            return TransactionResult.Success(mutableData);
        }).ContinueWith(task => {
            if (task.Exception != null) {
                print(task.Exception.ToString());
            } else if (task.IsCompleted) {
                print("Transaction Completed");
            }
        });
    }

    /// <summary>
    /// A failed request returns true, so a lookup error counts as the name being taken.
    /// </summary>
    public bool hasNickName (string name) {
        UnityWebRequest request = requestGet("Users/.json?orderBy=\"low_name\"&equalTo=" + Uri.EscapeDataString(JsonConvert.ToString(name.ToLower())));
        if (request != null) {
            var output = JsonConvert.DeserializeObject<JToken>(request.downloadHandler.text);
            print(output.HasValues);
            return output.HasValues;
        }
        return true;
    }

    public Task SearchPlayer(string name, List<PlayerInfo> players, Action action = null) {
        // Names shorter than three characters return without calling action.
        if (name == string.Empty || name.Length < 3) {
            return null;
        }
        UnityWebRequest request = requestGet("Users/.json?orderBy=\"low_name\"&startAt=" + Uri.EscapeDataString(JsonConvert.ToString(name.ToLower())) + "&endAt=" + Uri.EscapeDataString(JsonConvert.ToString(name.ToLower() + "\uf8ff")) + "&limitToLast=100");
        if (request != null) {
            string text = request.downloadHandler.text;
            // The list is cleared only on a successful request; action is called either way and
            // the method returns null on every path.
            players.Clear();
            JToken output = JsonConvert.DeserializeObject<JToken>(text);
            foreach (JProperty p in output) {
                PlayerInfo info = new PlayerInfo();
                info.uid = p.Name;
                info.name = p.Value["name"].ToString();
                info.data_src = p.Value["data_src"].ToString();
                players.Add(info);
            }
        }

        if (action != null) {
            action();
        }
        return null;
    }

    /// <summary>
    /// Downloads the save blob, capped at 100L*1024*1024 = 104,857,600 bytes, and loads it as the
    /// player's own data by passing true to preload.
    /// </summary>
    public void setUser(PlayerInfo info) {
        print("Social: Set user " + info.name);
        StorageReference storage_ref = FirebaseStorage.DefaultInstance.RootReference;
        StorageReference dataRef = storage_ref.Child("UsersData").Child(info.data_src).Child("data.dat");
        dataRef.GetBytesAsync(100L * 1024 * 1024).ContinueWith(task => {
            // Empty data is treated like a failed download and shows the view_failed message.
            if (task.IsFaulted || task.IsCanceled || task.Result == null || task.Result.Length == 0) {
                print("Error at setUser: " + task.Exception);
                Analytics.LogEvent("Social", "Error", "Failed to view user", 1);
                MsgManager.show(TextLang.get("view_failed"), MsgMode.Msg, null, null, 0);
            } else {
                byte[] data = task.Result;
                // Integer division truncates, so 2,500 bytes prints as 2kb.
                print("User data size " + data.Length / 1000 + "kb");
                SecurePrefs.instance.preload(data, true);
                SecurePrefs.instance.posload();
            }
        });
    }

    /// <summary>
    /// Same download as setUser, but preload gets false and the "vu" keys are written before
    /// posload so Awake can restore the viewed player.
    /// </summary>
    public void startViewUser(PlayerInfo info) {
        print("Social: Start view user " + info.name);
        StorageReference storage_ref = FirebaseStorage.DefaultInstance.RootReference;
        StorageReference dataRef = storage_ref.Child("UsersData").Child(info.data_src).Child("data.dat");
        dataRef.GetBytesAsync(100L * 1024 * 1024).ContinueWith(task => {
            if (task.IsFaulted || task.IsCanceled || task.Result == null || task.Result.Length == 0) {
                print("Error at startViewUser: " + task.Exception);
                Analytics.LogEvent("Social", "Error", "Failed to view user", 1);
                MsgManager.show(TextLang.get("view_failed"), MsgMode.Msg, null, null, 0);
            } else {
                byte[] data = task.Result;
                print("View user data size " + data.Length / 1000 + "kb");
                SecurePrefs.instance.preload(data, false);
                SecurePrefs.instance.set("vu", 1, false);
                SecurePrefs.instance.set("vu.n=", info.name, false);
                SecurePrefs.instance.set("vu.d=", info.data_src, false);
                SecurePrefs.instance.set("vu.i=", info.uid, false);
                SecurePrefs.instance.posload();
            }
        });
    }

    public void stopViewUser() {
        SecurePrefs.instance.preload(null, true);
        SecurePrefs.instance.posload();
    }

    /// <summary>
    /// Depends only on viewUser, which only Awake sets.
    /// </summary>
    public bool isView() {
        return viewUser != null;
    }

    /// <summary>
    /// The viewed player's name takes precedence over the own one.
    /// </summary>
    public string getNickName() {
        if (viewUser != null) { 
            return viewUser.name;
        }
        if (user != null) {
            return user.name;
        }
        return string.Empty;
    }

    public void save() {
        // Saves only after load, while authenticated, not viewing, and with both persistence
        // managers in normal mode.
        if (!loaded || !auth || isView() || !SecurePrefs.instance.isNormalMode() || !MapsPersistenceManager.instance.isNormalMode()) {
            return;
        }
        print("Social: start save user data");

        // Rewrites the profile including this device's id, which other devices' device listeners
        // react to.
        saveUser(user);

        StorageReference storage_ref = FirebaseStorage.DefaultInstance.RootReference;
        StorageReference dataRef = storage_ref.Child("UsersData").Child(user.data_src).Child("data.dat");
        dataRef.PutBytesAsync(SecurePrefs.instance.save()).ContinueWith(task => {
            if (task.IsFaulted || task.IsCanceled) {
                print("Error at save: " + task.Exception.ToString());
            } else {
                print("Finished uploading user data");
            }
        });
    }

    /// <summary>
    /// Setting lastSave one full delay back makes the next Update save at once: loading at 100 s
    /// gives 40, and at 100.02 the difference 60.02 exceeds 60.
    /// </summary>
    public void load() {
        if (!auth) {
            return;
        }
        loaded = true;

        lastSave = Time.unscaledTime - autoSaveDelay;
    }

}
