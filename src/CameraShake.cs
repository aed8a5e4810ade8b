/*
 * Shakes the main camera by making this object the camera's parent and jittering that parent in
 * LateUpdate, so the camera's own local motion is left alone. Shake strength falls by 1.5 per
 * second, so Shake(0.5f) lasts about a third of a second.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

    public static CameraShake instance;
    float shake;
	// Use this for initialization
	void Start () {
        instance = this;
        Shake(0.5f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void LateUpdate()
    {
        if (shake > 0)
        {
            transform.position += Random.insideUnitSphere * shake * Time.deltaTime * 10;
            shake -= Time.deltaTime * 1.5f;
        }
    }
    public static void Shake(float d)
    {
        if(!instance)
        {
            return;
        }
        // Reparents only once: the rig takes the camera's position and old parent, then adopts the
        // camera.
        if (Camera.main.transform.parent != instance.transform)
        {
            instance.transform.position = Camera.main.transform.position;
            instance.transform.parent = Camera.main.transform.parent;
            Camera.main.transform.parent = instance.transform;
        }
        // The new value overwrites the old one rather than adding to it, so a weak shake cuts
        // short a stronger one.
        instance.shake = d;
    }
}
