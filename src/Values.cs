/*
 * Scene-wide singleton holding currency colours and award conversion rates; instance is set in
 * Awake, so readers must run afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class Values : MonoBehaviour
{
    public static Values instance;
	public Color moneyColor;
	public Color specialMoneyColor;
	public Color starsColor;

    [Space]
    public float itemValueFactor;
    [Space]
    public float awardToCoin = 1f;
    public float awardToCredit = 0.001f;
    public float awardToPvPCoin = 0.1f;
    public float awardToEventPt = 0.01f;
    public float awardToXP = 10f;

    void Awake()
    {
        instance = this;
    }
}
