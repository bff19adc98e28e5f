using UnityEngine;
using UnityEngine.SceneManagement;

using Random = UnityEngine.Random;

public class ObjectGenerator : MonoBehaviour
{
    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {
    }

}
