/*
 * Plays the attached sound at random intervals while TimeSystem's time lies in the t0..t1 window,
 * and never while it is already playing.
 */
using UnityEngine;

public class SoundRandom : MonoBehaviour {

    public float t0;
    public float t1;

    public float minDelay;
    public float maxDelay;

    [System.NonSerialized]
    public float t;

    private AudioSource sound;

    void Start()
    {
        sound = GetComponent<AudioSource>();
    }

	// Update is called once per frame
	void Update () {
        var day = TimeSystem.getDay();
        var t = TimeSystem.getTime();
		if(sound.isPlaying) return;

        // When t1 is below t0 the window wraps around, so t0 22 and t1 4 match times after 22 or
        // before 4.
        if(this.t1 < this.t0){
            if(t > this.t0 || t < this.t1){
                if (Time.time > this.t){                
                    sound.Play();
                    // Schedules the next play at minDelay plus a uniform share of the range; with
                    // 5 and 15 it comes 5 to 15 seconds later.
                    this.t = Time.time + this.minDelay + (this.maxDelay - this.minDelay) * Random.value;
                }
            }
        }else{
            if(t > this.t0 && t < this.t1){
                if (Time.time > this.t){                
                    sound.Play();
                    this.t = Time.time + this.minDelay + (this.maxDelay - this.minDelay) * Random.value;
                }
            }
        }
    }
}
