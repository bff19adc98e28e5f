/*
 * Ad placement AdsManager loads and shows: the rewarded kinds use the rewarded video, Interstitial
 * the interstitial ad.
 */
public enum AdType
{
    Rewarded,
    RewardedBoss,
    RewardedCraft,
    Interstitial
}
