/*
 * Applies per-screen settings on enable: the free-coin button, the player, the background and the
 * main screen are each shown or hidden by their flag. The screen's music is placed on level 0 of a
 * shared three-level music stack, and that level is cleared on disable. Of the stack, only the
 * highest non-null level plays and each lower one is stopped.
 */
using UnityEngine;

public class ScreenState : MonoBehaviour
{
    public bool freeCoin;
    public bool player;
    public bool mainScreen;
    public bool background;
    public bool interstitial;
    public bool shadeless;
    public SoundFade music;
    static SoundFade[] musics = new SoundFade[3];
    // Use this for initialization
    void OnEnable()
    {
        if(freeCoin)
        {
            FreeCoinManager.show();
        }
        else
        {
            FreeCoinManager.hide();
        }

        if(player)
        {
            Player.instance.show();
        }
        else
        {
            Player.instance.hide();
        }

        if (background)
        {
            MenuManager.instance.showBackground();
        }
        else
        {
            MenuManager.instance.hideBackground();
        }
        if (this.mainScreen)
        {
            MenuManager.instance.showMainScreen();
        }
        else
        {
            MenuManager.instance.hideMainScreen();
        }

        setMusic(music, 0);
    }

    void OnDisable()
    {
        // Clears level 0 even if another screen has set it since.
        resetMusic(0);
    }
    
    public static void setMusic(SoundFade music, int level)
    {
        if (music != null)
        {
            print("Start Music: " + music.name);
        }

        // Replacing a level stops its previous track first, even when the new track is null.
        if (musics[level] != null)
        {
            musics[level].Stop();
        }
        musics[level] = music;

        musicsUpdate();
    }

    public static void resetMusic(int level)
    {
        if (musics[level] != null)
        {
            print("Reset Music: " + musics[level].name);
        }

        if (musics[level] != null)
        {
            musics[level].Stop();
        }

        musics[level] = null;

        musicsUpdate();
    }

    static void musicsUpdate()
    {
        int i = 0;

        // Scans from the top level down and plays the first track it finds.
        for (i = musics.Length - 1; i >= 0; i--)
        {
            if (musics[i] != null)
            {
                musics[i].Play();
                break;
            }
        }
        // Steps past the playing level so the next loop stops only lower levels. If none was
        // found, i is already -1 and becomes -2, so nothing more runs.
        i--;

        for (; i >= 0; i--)
        {
            if (musics[i] != null)
            {
                musics[i].Stop();
            }
        }
    }
}
