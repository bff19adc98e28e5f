/*
 * Holds the debug and test switches shared across the game and applies a few of them. Awake can
 * wipe all secure prefs, Start sets the cursor and a forced language, and Update forces day or
 * night shader values. When the app quits or pauses, it calls save on every SaveLoad component in
 * the scene. ExecuteInEditMode makes these callbacks run in the editor as well.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.Serialization;



 [ExecuteInEditMode]
public class Globals : SaveLoad
{
    [Space]
    
    //singleton
    public static Globals instance;
    [Space]

    public bool debug;
    public bool resetGame;
    public string forceLang;
    public bool tutorialOff;
    public bool forceMissionPass;
    public bool moneyHack;
    public bool marketplaceStatic;
    public bool unlockMaps;
    [Space]

    public int forceTime; // 0-none, 1-day, 2-night
    private bool focusOff;

    public Texture2D cursorTex;
    public Texture2D pressCursorTex;
    public Vector2 cursorOffset;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        // With resetGame on, every stored value is deleted before other components load.
        if (resetGame) SecurePrefs.instance.deleteAll();
    }

    public override void Start () {
        Cursor.SetCursor(cursorTex, cursorOffset, CursorMode.Auto);
        // A non-empty forceLang overrides the language picked by the localization manager.
        if (!string.IsNullOrEmpty(forceLang))
        {
            LanguageManager manager = LanguageManager.Instance;
            manager.ChangeLanguage(forceLang);
        }
    }

	void OnApplicationQuit()
    {
        // Saves every SaveLoad in the scene, this one included; the managers that track a loaded
        // flag skip the save until they have loaded.
        SaveLoad[] loads = FindObjectsOfType<SaveLoad>();
        foreach (SaveLoad save in loads) save.save();
    }

    /// <summary>
    /// Unity calls this on both pause and resume, so the data is saved both times.
    /// </summary>
    void OnApplicationPause()
    {
        SaveLoad[] loads = FindObjectsOfType<SaveLoad>();
        foreach (SaveLoad save in loads) save.save();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();

        if (forceTime == 1)
        {
            Shader.SetGlobalColor("_LightColor", Color.white);
            Shader.SetGlobalFloat("_Night", 0);
        }
        if (forceTime == 2)
        {
            // Night light is a quarter of the way from black to white.
            Shader.SetGlobalColor("_LightColor", Color.Lerp(Color.black, Color.white, 0.25f));
            Shader.SetGlobalFloat("_Night", 1);
        }
    }

    public override void save()
    {
    }
    public override void load()
    {
    }

    /// <summary>
    /// Returns the instance set in Awake, or null before Awake has run.
    /// </summary>
    public static Globals get()
    {
        return instance;
    }
}
