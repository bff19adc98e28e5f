// Stand-in for the engine's WWW: the request is answered as it is made, the way UnityWebRequest
// answers (see UnityWebRequest.cs), so it is never waited on; error is null when it succeeded.
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly string failure;

        public WWW(string url) { failure = Rest.Answer(url).Item3; }

        public string error { get { return failure; } }
        public override bool keepWaiting { get { return false; } }
    }
}
