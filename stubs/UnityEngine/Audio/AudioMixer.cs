// Stand-in for the engine's AudioMixer: it keeps the exposed parameters set on it; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { values[name] = value; return true; }

        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}
