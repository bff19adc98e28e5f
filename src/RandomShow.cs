/*
 * Each time the object is enabled, shows g with probability chance, for example half the time at
 * 0.5.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Random = UnityEngine.Random;

public class RandomShow : MonoBehaviour
{
    public GameObject g;
    public float chance = 0.5f;

    private void OnEnable()
    {
        g.SetActive(Random.value < chance);
    }
}
