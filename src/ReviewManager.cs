/*
 * When enabled, asks once for a store rating. The prompt appears only if the tutorial is finished,
 * the game is not in multiplayer view mode, more than one spaceship is available and the main-data
 * "Review" flag is still 0.
 */
using UnityEngine;

public class ReviewManager : MonoBehaviour
{
	void OnEnable()
	{
		if (TutorialManager.isFinish () && !MultiplayerSocial.instance.isView() && ItemsAttrs.instance.countAvailables (ItemType.Spaceship) > 1 && SecurePrefs.instance.getInt ("Review", 0, true) == 0) 
		{
			MsgManager.show (TextLang.get ("rate"), MsgMode.Ask, null, (yes) => 
			{
					if (yes) 
					{
							Application.OpenURL ("http://play.google.com/store/apps/details?id=com.solrilia.spacelife");
						// Either answer sets the flag in main data (forceMain), so the prompt
						// never shows again even while auxiliary data is being edited.
						SecurePrefs.instance.set ("Review", 1, true);
					}
					else
					{
						SecurePrefs.instance.set ("Review", 1, true);
					}
			});
		}
	}
}
