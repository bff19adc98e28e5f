/*
 * Keeps the last awakened instance reachable through static methods that play UI sound effects and
 * turn music on or off. The music state is read from stored preferences in Start and saved
 * whenever it changes.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Sounds : MonoBehaviour {
    public AudioMixer musicMixer;
    public AudioSource Button;
    public AudioSource BuySellSucess;
    public AudioSource BuySellFailed;
    public AudioSource TypeWrite;
    static private Sounds instance;

    float nightVolume;
    bool isMusic;    
    public void Awake() {
        instance = this;
    }
    public void Start() {
        isMusic = SecurePrefs.instance.getInt( "Music", 1, false) == 1;
        // 0 dB leaves the mixer's Volume parameter at unit level, and -80 dB is the mixer's floor,
        // which silences the music.
        musicMixer.SetFloat("Volume", isMusic ? 0 : -80);
	}
    
    static public void PlayButton() {
        instance.Button.Play();
    }
    static public void PlayBuySellSucess() {
        instance.BuySellSucess.Play();
    }
    static public void PlayBuySellFailed() {
        instance.BuySellFailed.Play();
    }
    static public void PlayTypeWrite() {
        instance.TypeWrite.Play();
    }
    static public void setMusic(bool m) {

        instance.isMusic = m;
        SecurePrefs.instance.set("Music",m?1:0, false);
        instance.musicMixer.SetFloat("Volume", instance.isMusic ? 0 : -80);
        Analytics.LogEvent("Music", m?"on":"off",1);
    }

    static public bool getMusic() { return instance.isMusic;}
}
