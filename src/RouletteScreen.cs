/*
 * Runs a reward wheel through one static instance. show opens it with a wheel sprite, a reward
 * array and a coin price. A spin starts either by paying that price or after a rewarded video.
 * Update accelerates the wheel toward a random target speed, lets friction slow it to a stop,
 * picks the reward under the final angle, hands it to RewardScreen and re-enables the buttons.
 * Once the screen is found closed, the map buttons are shown again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RouletteScreen : MonoBehaviour
{
    public GameObject screen;
    public Image roulette;
    public GameObject buttons;
    public MoneyView moneyView;
    public float minSpeed = 1;
    public float maxSpeed = 2;
    public float accel;
    public float friction = 1;
    public int[] rewards;
    static RouletteScreen r;

    /// <summary>
    /// Degrees per frame, since rotation drops by this amount on every Update.
    /// </summary>
    float speed;
    float toSpeed;
    bool rolling;
    bool finish;
    float rotation;
    float videoT0;

    Quaternion r0;
    bool active;
    RewardAttr[] rewards2;
    int value;

    void Awake()
    {
        r = this;
    }

    // Use this for initialization
    void Start()
    {
        this.r0 = this.roulette.transform.localRotation;
        // A very negative start lets the first video through at once, because the 120-second wait
        // has already passed.
        videoT0 = -9999;
    }

    // Update is called once per frame
    void Update()
    {
        if(screen.activeSelf && !finish)
        {
            if (rolling)
            {
                // Friction lowers speed by at most friction*deltaTime per frame and never past
                // zero.
                speed += Mathf.Clamp(0 - speed, -friction * Time.deltaTime, friction * Time.deltaTime);
                if (speed <= 0)
                {
                    // The wheel has sixteen 22.5-degree sectors. A final rotation of -100 repeats
                    // to 100, and 100/22.5 gives index 4, so rewards2 needs at least 16 entries.
                    var rw = rewards2[(int)(Mathf.Repeat(-rotation, 360) / 22.5f)];
                    RewardScreen.show(rw, true);
                    finish = true;
                    buttons.SetActive(true);
                }
            }
            else
            {
                // Acceleration phase: speed climbs by up to accel*deltaTime per frame until it
                // reaches toSpeed, then friction takes over.
                speed += Mathf.Clamp(toSpeed - speed, -accel * Time.deltaTime, accel * Time.deltaTime);

                if (speed >= toSpeed)
                {
                    rolling = true;
                }
            }

            rotation -= speed;
            // The angle is reapplied from the stored base rotation each frame, so rotations do not
            // accumulate.
            this.roulette.transform.localRotation = r0;
            this.roulette.transform.Rotate(Vector3.forward, rotation);
        }

        // active marks an open session, so the map buttons are restored only once after the screen
        // closes.
        if(!screen.activeSelf && active)
        {
            active = false;
            MapScreen.showButtons();
        }
    }

    public void startRoll()
    {
        this.buttons.SetActive(false);
        speed = 0;
        toSpeed = UnityEngine.Random.Range(this.minSpeed, this.maxSpeed);
        rolling = false;
        finish = false;
    }

    public void buy()
    {
        // Coins are removed only if affordable; otherwise only the failure sound plays.
        if (Money.instance.canRemove(value))
        {
            Analytics.LogEvent("Roulette", "Spent_Coins", 1);
            Sounds.PlayBuySellSucess();
            Money.instance.remove(value, null, "Roulette", false);
            startRoll();
        }
        else
        {
            Sounds.PlayBuySellFailed();
        }
    }

    public void video()
    {
        // Refuses while no rewarded ad is loaded, or within 120 unscaled seconds of the last
        // rewarded spin.
        if (!AdsManager.adLoaded(AdType.Rewarded) || Time.unscaledTime - videoT0 < 120)
        {
            MsgManager.showError(TextLang.get("video_wait"));
        }
        else
        {
            AdsManager.Show(AdType.Rewarded, (reward) =>
            {
                if (reward)
                {
                    Analytics.LogEvent("Roulette", "Watch_Video", 1);
                    this.videoT0 = Time.unscaledTime;
                    this.startRoll();
                }
            });
        }
    }

    public static void show(Sprite s, RewardAttr[] rewards, int value)
    {
        r.screen.SetActive(true);
        r.active = true;
        // finish starts as true, so Update leaves the wheel still until startRoll clears it.
        r.finish = true;
        r.rotation = 0;
        r.buttons.SetActive(true);
        r.roulette.transform.localRotation = r.r0;
        r.rewards2 = rewards;
        r.roulette.sprite = s;
        r.value = value;
        r.moneyView.Build(MoneyType.Coins, value, 0);
        
        MapScreen.hideButtons();
    }

    public void hide()
    {
        this.screen.SetActive(false);
    }
}
