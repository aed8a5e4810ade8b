/*
 * Every half second, calls OnDead on each Hitable that owns a collider on layer 11 inside a 3×3×10
 * box. The box starts at this object and extends 10 units along its forward axis.
 */
using UnityEngine;
using System.Collections;

public class CheckFire : MonoBehaviour {
    Vector3 size = new Vector3(3, 3, 10);

    int zombiemask = 1 << 11;

	// Use this for initialization
	void Start () {
        StartCoroutine(CheckCollisions());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator CheckCollisions()
    {
        var cols = Physics.OverlapBox(transform.position + transform.forward * 5, size * 0.5f, transform.rotation, zombiemask);
        foreach (var item in cols)
        {
            if (item.GetComponentInParent<Hitable>())
            {
                item.GetComponentInParent<Hitable>().OnDead();
            }
        }
        yield return new WaitForSeconds(0.5f);
        // Each pass starts the coroutine again, so checks repeat for as long as this component
        // runs.
        StartCoroutine(CheckCollisions());
    }
}
