/*
 * Mirrors the main camera every frame into a render texture sized to the screen at Start, which
 * other code reads through getTexture; the texture is destroyed along with the component.
 */
using UnityEngine;

public class TopCamera : MonoBehaviour {

    public static TopCamera instance;
    public Camera originalCamera;
    private RenderTexture tex;
    private Camera cam;
	// Use this for initialization
	void Awake () {
        instance = this;
	}

    private void Start()
    {
        cam = GetComponent<Camera>();
        tex = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
    }

    // Update is called once per frame
    void Update ()
    {
        cam.transform.position = originalCamera.transform.position;
        cam.transform.rotation = originalCamera.transform.rotation;

        cam.CopyFrom(originalCamera);

        // Set again after CopyFrom, because CopyFrom also copies the source camera's target
        // texture.
        cam.targetTexture = tex;
    }

    private void OnDestroy()
    {
        Destroy(tex);
    }

    public Texture getTexture()
    {
        return tex;
    }
}
