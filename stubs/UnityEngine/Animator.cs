// Stand-in for the engine's Animator: no controller or clips exist, so it keeps the state the game
// plays and the parameters it sets. A state's normalizedTime starts at 0 and grows with scaled time
// by 1 a second (a 1-second clip ends at 1); before any Play the default state (named "") runs
// from the animator's creation. Triggers stay set until ResetTrigger (no transition consumes them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized] internal string state = "";
        [NonSerialized] internal float since = Time.time;
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        // Rounded to the millisecond, so that the clock's float drift does not leave a clip short of 1.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state, (float)Math.Round(Time.time - since, 3));
        }

        // As in the engine, playing the state that is already current goes on from its time.
        public void Play(string stateName)
        {
            if (stateName == state) return;
            state = stateName;
            since = Time.time;
        }

        // Ends the recorder's playback mode, which is never on here.
        public void StopPlayback() { }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }

        // Read back by the host's part (a trigger reads as a bool).
        internal bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        internal float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0; }
        internal int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        readonly float time;

        internal AnimatorStateInfo(string state, float time) { this.state = state; this.time = time; }

        public float normalizedTime { get { return time; } }

        // The short name, or the full path on the base layer.
        public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
    }
}
