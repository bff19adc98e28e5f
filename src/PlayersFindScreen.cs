/*
 * Searches players by the text in the input field and lists the results. The last query is kept in
 * SecurePrefs and reloaded at Start, which runs a search at once. find saves the query and passes
 * the shared players list to the social service. Its completion callback clears the content area
 * and creates one FindPlayerItem per result, with its index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayersFindScreen : MonoBehaviour
{
    public InputField inputText;
    public FindPlayerItem itemBase;
    public Transform contentArea;
    
    public int n = 100;
    int loadAt;
    int startIndex;

    public List<PlayerInfo> players = new List<PlayerInfo>();
    RectTransform r;
    ScrollRect s;

    // Use this for initialization
    public void Start()
    {
        this.inputText.text = SecurePrefs.instance.getString("PlayersInput", true);
        find();
    }

    public void find()
    {
        SecurePrefs.instance.set("PlayersInput", this.inputText.text, true);

        MultiplayerSocial.instance.SearchPlayer(inputText.text, players, () =>
        {
            // DestroyImmediate is needed here: Destroy defers removal, so childCount would never
            // drop and the loop would not end.
            while (contentArea.childCount > 0)
            {
                DestroyImmediate(contentArea.GetChild(0).gameObject);
            }
            for (int i = 0; i < players.Count; i++)
            {
                var info = players[i];
                var it = Instantiate(itemBase.gameObject).GetComponent<FindPlayerItem>();
                it.build(info, i);
                // false keeps the template's local layout instead of its world position; the scale
                // is then reset to one.
                it.transform.SetParent(contentArea, false);
                it.transform.localScale = Vector3.one;
                it.gameObject.SetActive(true);
            }
        });
        
    }
}
