/*
 * Plays the attached sound once per in-game day when TimeSystem's time is inside the window from
 * time to time + 1. It then sets day to the next day so the sound waits until then.
 */
using UnityEngine;

public class SoundEvent : MonoBehaviour {

    public float time;
    [System.NonSerialized]
    public int day;

    private AudioSource sound;

    void Start()
    {
        sound = GetComponent<AudioSource>();
    }

	// Update is called once per frame
	void Update () {
        var day = TimeSystem.getDay();
        var t = TimeSystem.getTime();
        if(this.day <= day && t > time && t < time + 1){
            if(!sound.isPlaying){
                sound.Play();
                this.day = day+1;
            }
        }
    }
}
