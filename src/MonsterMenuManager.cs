/*
 * When the monster menu is enabled outside multiplayer view mode, it may offer one of two hint
 * dialogs. Each branch rolls its own Random.Range(0, 10), and only 8 or 9 pass, so each has a 2 in
 * 10 chance. Each hint has a rank threshold and a SecurePrefs flag. The flag is set before the
 * dialog shows, so each hint appears at most once. Accepting the dialog navigates through
 * goDirect.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class MonsterMenuManager : MonoBehaviour {

    private void OnEnable() {
      if(MultiplayerSocial.instance.isView()) return;
      if(Random.Range(0, 10) > 7 && Stars.instance.rank >= 3 && SecurePrefs.instance.getInt("MonstersMenuHint", true)==0) {
          SecurePrefs.instance.set("MonstersMenuHint",1, true);
          MsgManager.show(TextLang.get("monster_menu_hint"),MsgMode.Ask, null, yes => {
            if(yes)
              MenuManager.instance.goDirect(3 + "," + 2 + "," + 0.71f.ToString(System.Globalization.CultureInfo.InvariantCulture));
          });
      }
      else if(Random.Range(0, 10) > 7 && Stars.instance.rank >= 5 && SecurePrefs.instance.getInt("MonstersMenuHint2", true)==0) {
          SecurePrefs.instance.set("MonstersMenuHint2",1, true);
          MsgManager.show(TextLang.get("monster_menu_hint2"),MsgMode.Ask, null, yes => {
            if(yes)
              MenuManager.instance.goDirect(3 + "," + 2 + "," + 1f);
          });
      }
    }

}
