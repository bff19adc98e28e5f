/*
 * Animates one collectible particle: it waits for its Animator's first state to finish, then
 * speeds toward target while shrinking. It is destroyed when its scale reaches zero or the next
 * step would reach the target. It runs on unscaled time, so it keeps moving while Time.timeScale
 * is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DropAnimParticle : MonoBehaviour
{

    public float minAcc;
    public float maxAcc;
    public float alphaSpeed;
    public Transform target;
    Vector3 speed;
    float acc;

    Image image;

    float t0;

    Animator anim;


    // Use this for initialization
    void Start()
    {
        acc = Random.Range(minAcc, maxAcc);
        image = GetComponent<Image>();
        anim = GetComponent<Animator>();
        t0 = Time.unscaledTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (anim.enabled)
        {
            // A normalizedTime above 1 means the first loop of the intro state is done. The
            // animator is then turned off so it stops driving the transform, and t0 restarts the
            // shrink clock.
            if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
            {
                anim.enabled = false;
                t0 = Time.unscaledTime;
            }
        }
        else
        {
            Vector3 v = (target.position - transform.position).normalized;

            speed += v * acc;
            transform.position += speed * Time.unscaledDeltaTime;

            // The scale falls from 1 to 0 over 1/alphaSpeed seconds. For example, alphaSpeed 2
            // reaches zero after 0.5 s.
            image.transform.localScale = Vector3.one * Mathf.SmoothStep(1, 0, (Time.unscaledTime - t0) * alphaSpeed);

            // The distance check removes the particle when this frame's movement would reach or
            // overshoot the target.
            if (image.transform.localScale.x <= 0 || Vector3.Distance(target.position, transform.position) <= speed.magnitude * Time.unscaledDeltaTime)
            {
                Destroy(gameObject);
            }
        }
    }
}
