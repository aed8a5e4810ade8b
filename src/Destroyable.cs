/*
 * A Hitable that, when it dies, is either replaced by the destroyed prefab with the same position,
 * rotation and scale, or given a Rigidbody of the set mass and removed three seconds later.
 */
using UnityEngine;

public class Destroyable : Hitable {

    public GameObject destroyed;
    public int mass = 50;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void OnDead()
    {
        base.OnDead();
        Destroyit();
    }

    public void Destroyit()
    {
        if (destroyed)
        {
            GameObject go = Instantiate(destroyed);
            go.transform.position = transform.position;
            go.transform.rotation = transform.rotation;
            go.transform.localScale = transform.localScale;
            Destroy(gameObject);
        }
        else
        {
            Rigidbody rig = gameObject.AddComponent<Rigidbody>();
            rig.mass = mass;
            Destroy(gameObject, 3);
            // Only the component is removed now; the GameObject itself goes after the 3-second
            // delay.
            Destroy(this);
        }
    }
}
