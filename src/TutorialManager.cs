/*
 * Runs a linear tutorial of Steps. For each step it blocks input, waits, shows a text panel laid
 * out from the step's rect and points an arrow at a target or a registered button. It then
 * disables every other Selectable outside the tutorial UI. A step advances when set marks its wait
 * id, which Update checks, or when nextStep is called. Steps with no wait id show the next button.
 * Completion is saved as the Tutorial flag, and skip grants starter items and finishes at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Step
{
    public string name;
    public string showText;
    /// <summary>
    /// wait names the id that set must mark before Update advances. An empty wait shows the next
    /// button instead.
    /// </summary>
    [Space]
    public string wait;
    [Space]
    public GameObject arrowTarget;
    public ArrowDir arrowDir;
    /// <summary>
    /// button names a registered Selectable that stays usable and gets the arrow. "All" skips
    /// blocking, the panel and the arrow.
    /// </summary>
    [Space]
    public string button;
    public string trigger;
    /// <summary>
    /// rect's layout is copied onto the panel. A null rect hides the panel.
    /// </summary>
    [Space]
    public RectTransform rect;
}

public class TutorialManager : SaveLoad
{
    public static TutorialManager instance;
    public Step[] steps;
    public GameObject screen;
    public GameObject blockImage;
    public Text text;
    public GameObject nextButton;
    public GameObject background;
    public Arrow arrow;
    public float delay;
    public float arrowDelay;

    /// <summary>
    /// Filled by setButton. A later registration under the same name replaces the earlier one.
    /// </summary>
    Dictionary<string, Selectable> buttonHash = new Dictionary<string, Selectable>();
    Dictionary<string, bool> finishedHash = new Dictionary<string, bool>();
    /// <summary>
    /// Selectables this tutorial disabled and must enable again before the next step.
    /// </summary>
    List<Selectable> buttons = new List<Selectable>();

    bool finished;
    int actual;

    Vector3 startPos;
    Vector2 startSize;
    float time;
    float at;
    bool isValid;
    bool loaded;

    void Awake()
    {
        instance = this;
        // tutorialOff sets the completion flag before the check below. Without that flag, all
        // PlayerPrefs are deleted.
        if (Globals.get().tutorialOff)
            SecurePrefs.instance.set("Tutorial", 1, false);
        if (SecurePrefs.instance.getInt("Tutorial", 0, false) != 1)
            PlayerPrefs.DeleteAll();
    }

    public override void Start()
    {
        base.Start();

        startPos = screen.transform.position;
        RectTransform rt = screen.GetComponent<RectTransform>();
        startSize = rt.sizeDelta;

        // The step sequence starts only if the tutorial is not finished.
        if (!finished)
            StartCoroutine(_do());
    }

    public override void Update()
    {
        base.Update();

        if (MultiplayerSocial.instance.isView())
            return;

        if (!finished)
        {
            // Polled every frame. nextStep's coroutine calls hide before its first yield, which
            // clears finishedHash, so one mark advances the tutorial only once.
            Step step = steps[actual];
            if (valid(step))
                nextStep();
        }
    }

    public IEnumerator _do()
    {
        // Re-enables whatever the previous step disabled before the next step is set up.
        foreach (var b in buttons)
            if (b != null)
                b.interactable = true;
        buttons.Clear();

        // Past the last step, it logs completion, marks the tutorial finished and hides the UI.
        if (actual >= steps.Length)
        {
            Analytics.LogTutorialComplete();
            finished = true;
            hide();
        }
        else
        {

            Step step = steps[actual];

            hide();

            if (step.button != "All")
            {

                blockImage.SetActive(true);
                // During the delays, blockImage and the disabled Selectables stop taps from
                // landing before the step appears. FindObjectsOfType returns only active objects.
                Selectable[] bs = FindObjectsOfType<Selectable>();
                foreach (var b in bs)
                    if (b.interactable)
                    {
                        buttons.Add(b);
                        b.interactable = false;
                    }

                yield return CoroutineUtil.WaitForRealSeconds(delay);
                show();

                yield return CoroutineUtil.WaitForRealSeconds(arrowDelay);

                // An explicit arrowTarget is preferred over the registered button.
                if (step.arrowTarget != null)
                {
                    arrow.gameObject.SetActive(true);
                    arrow.set(step.arrowTarget, step.arrowDir);
                }
                else if (buttonHash.ContainsKey(step.button))
                {
                    arrow.gameObject.SetActive(true);
                    arrow.set(buttonHash[step.button].gameObject, step.arrowDir);
                }

                blockImage.SetActive(false);
                foreach (var b in buttons)
                    if (b != null)
                        b.interactable = true;
                buttons.Clear();
                bs = FindObjectsOfType<Selectable>();
                // Leaves usable only controls under this TutorialManager and the step's registered
                // button, and records the rest so they can be re-enabled later.
                foreach (var b in bs)
                    if (b.GetComponentInParent<TutorialManager>() == null && (!buttonHash.ContainsKey(step.button) || buttonHash[step.button] != b))
                    {
                        b.interactable = false;
                        buttons.Add(b);
                    }
            }
        }
    }

    bool valid(Step s)
    {
        // True only when wait is non-empty and has been marked true.
        return !string.IsNullOrEmpty(s.wait) && finishedHash.ContainsKey(s.wait) && finishedHash[s.wait];
    }

    public void nextStep()
    {
        ++actual;
        time = 0;

        StartCoroutine(_do());
    }

    void hide()
    {
        screen.SetActive(false);
        nextButton.SetActive(false);
        background.SetActive(false);
        arrow.gameObject.SetActive(false);

        // Clearing at each step start drops marks made before the step began.
        finishedHash.Clear();
    }

    void show()
    {
        Step step = steps[actual];

        // With no rect, the panel is also moved far off-screen and given zero size.
        screen.SetActive(step.rect != null);
        at = 0;
        RectTransform rt = screen.GetComponent<RectTransform>();
        if (step.rect == null)
        {
            rt.anchoredPosition = Vector2.one * 9999;
            rt.sizeDelta = Vector2.zero;
        }
        else
        {
            rt.anchoredPosition = step.rect.anchoredPosition;
            rt.anchorMin = step.rect.anchorMin;
            rt.anchorMax = step.rect.anchorMax;
            rt.sizeDelta = step.rect.sizeDelta;
        }
        text.text = TextLang.get(step.showText);
        // Steps without a wait show the next button, since Update will never advance them.
        if (string.IsNullOrEmpty(step.wait))
        {
            nextButton.SetActive(true);
            background.SetActive(true);
        }
    }

    public override void save()
    {
        // Saving waits until load has run.
        if (!loaded)
            return;
        SecurePrefs.instance.set("Tutorial", finished ? 1 : 0, false);
    }

    public override void load()
    {
        // A missing key reads as 0, so the tutorial counts as unfinished and the tutorial-begin
        // event is logged on every load until it is finished.
        finished = SecurePrefs.instance.getInt("Tutorial", 0, false) == 1;
        if (!finished)
            Analytics.LogTutorialBegin();

        loaded = true;
    }

    public static bool isFinish()
    {
        return instance.finished;
    }

    public static Step getStep()
    {
        // Returns null once the tutorial is finished.
        if (instance.finished)
            return null;

        return instance.steps[instance.actual];
    }

    public bool hasTrigger(string trigger)
    {
        if (finished)
        {
            return false;
        }
        // Compares the exact string with the current step's trigger.
        return steps[TutorialManager.instance.actual].trigger == (trigger);
    }

    public void setButton(string name, Selectable b)
    {
        buttonHash[name] = b;
    }

    public void set(string waitID)
    {
        // A mark counts only if it matches the current step's wait and arrives after that step
        // began.
        finishedHash[waitID] = true;
    }

    public void skip()
    {
        MsgManager.show(TextLang.get("ask_skip_tutorial"), MsgMode.Ask, null, (bool yes) =>
        {
            if (yes)
            {
                var item = ItemsAttrs.instance.get("Spaceship");
                // Each starter item is granted only when globalCount is 0, so items already owned
                // are not given again.
                if (item.globalCount == 0)
                {
                    item.setAvailable(true);
                    Spaceships.instance.set(item.name);
                }
                item = ItemsAttrs.instance.get("LaserPistol");
                if (item.globalCount == 0)
                {
                    item.setAvailable(true);
                    Weapons.instance.select(item.name);
                }
                item = ItemsAttrs.instance.get("MesaCraft");
                if (item.globalCount == 0)
                {
                    item.add(1, true, true);
                }
                foreach (var b in buttons)
                    if (b != null)
                        b.interactable = true;
                buttons.Clear();

                // Setting actual to steps.Length matches the state _do reaches when the last step
                // is completed.
                actual = steps.Length;
                Analytics.LogTutorialComplete();
                finished = true;
                hide();
            }
        });
    }
}
