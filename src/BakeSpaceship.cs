/*
 * Carries a spaceship's bake inputs and results; bake only sets the finished flag, and Awake
 * stores the component statically.
 */
using UnityEngine;

public class BakeSpaceshipData
{
    public bool finished;
    public Texture dayTex;
    public Texture nightTex;
    public Bounds bounds;
}

public class BakeSpaceship : MonoBehaviour {

    private static BakeSpaceship b;
    private void Awake()
    {
        b = this;
    }

    public static void bake(Spaceship ship , BakeSpaceshipData data)
    {
        data.finished = true;
    }
}
