// Stand-in for the engine's UnityEngine.Rendering namespace: the game imports it and uses nothing
// from it; this one engine type makes it exist.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
