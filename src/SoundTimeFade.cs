/*
 * Every frame, fades a SoundFade in while TimeSystem's time lies in t0..t1 and out otherwise. When
 * t1 is less than t0, the window wraps around, as in SoundRandom.
 */
using UnityEngine;

public class SoundTimeFade : MonoBehaviour {

    public float t0;
    public float t1;

    private SoundFade s;

    void Start()
    {
        s = GetComponent<SoundFade>();
    }

	// Update is called once per frame
	void Update () {
        var t = TimeSystem.getTime();
        if(this.t1 < this.t0){
            if(t > this.t0 || t < this.t1){
                s.Play();
            }else{
                s.Stop();
            }
        }else{
            if(t > this.t0 && t < this.t1){
                s.Play();
            }else{
                s.Stop();
            }
        }
    }
}
