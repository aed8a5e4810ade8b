using UnityEngine;

public class Weapon : MonoBehaviour {

    public GameObject target;
    const float speed = 300;
    bool fired;

    // A fired weapon is spent: it leaves its parent and flies toward its target, or ahead with none, and is
    // destroyed after 4 s unless it reaches the target first.
    public void Fire()
    {
        fired = true;
        transform.parent = null;
        Destroy(gameObject, 4);
    }

	void Update () {
        if (!fired)
        {
            return;
        }
        float step = speed * Time.deltaTime;
        if (target)
        {
            Vector3 dir = target.transform.position - transform.position;
            if (dir.magnitude <= step)
            {
                Hitable hitable = target.GetComponentInParent<Hitable>();
                if (hitable)
                {
                    hitable.OnDead();
                }
                Destroy(gameObject);
                return;
            }
            transform.forward = dir;
        }
        transform.Translate(Vector3.forward * step, Space.Self);
	}
}
