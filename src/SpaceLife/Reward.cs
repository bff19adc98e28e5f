/*
 * Shows one reward. A hidden reward deactivates the whole object. Otherwise the value text and the
 * icon matching the reward type are switched on, and each optional reference is skipped when
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SpaceLife
{
    public class Reward : MonoBehaviour
    {
        public Text valueText;

        public Image moneyImage;
        public Image coinImage;
        public Image starImage;
        public Image pvpCoinImage;
        public Image itemImage;
        public Text eventPtText;

        public GameObject quantityView;
        public Text quantityText;

        public void build(RewardAttr r)
        {
            if (r.isHide())
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(true);

                if (valueText != null)
                {
                    // XP prints the raw count with an xp suffix; other types go through the money
                    // formatter.
                    valueText.text = (r.type == RewardType.XP) ? r.count.ToString() + " xp" : Money.instance.getFormated(r.count);
                    // Items and cards show no value text; their count goes to the quantity badge
                    // instead.
                    valueText.gameObject.SetActive(r.type != RewardType.Item && r.type != RewardType.Card);
                }

                if (moneyImage != null)
                {
                    // Coins map to moneyImage and Credits to coinImage.
                    moneyImage.gameObject.SetActive(r.type == RewardType.Coins);
                }
                if (coinImage != null)
                {
                    coinImage.gameObject.SetActive(r.type == RewardType.Credits);
                }
                if (pvpCoinImage != null)
                {
                    pvpCoinImage.gameObject.SetActive(r.type == RewardType.PvPCoins);
                }
                if (eventPtText != null)
                {
                    eventPtText.gameObject.SetActive(r.type == RewardType.EventPoints);
                }
                if (starImage != null)
                {
                    starImage.gameObject.SetActive(r.type == RewardType.XP);
                }

                if (itemImage != null)
                {
                    itemImage.gameObject.SetActive(r.type == RewardType.Item || r.type == RewardType.Card);
                }
                if (quantityView != null)
                {
                    // The badge appears only for items with a positive count; cards never show it,
                    // though quantityText is still filled for them.
                    quantityView.SetActive(r.type == RewardType.Item && r.count > 0);
                }

                if(r.type == RewardType.Item || r.type == RewardType.Card)
                {
                    if(itemImage != null)
                    {
                        // Only items and cards get a sprite here; the other icons keep the sprites
                        // assigned in the inspector.
                        itemImage.sprite = r.getSprite();
                    }
                    if (quantityText != null)
                    {
                        quantityText.text = r.count.ToString();
                    }
                }

            }

        }

		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
			
		}
	}

}
