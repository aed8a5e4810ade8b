/*
 * Locks onto the first object on the "Bot" layer hit by an 800-unit ray straight ahead and gives
 * that target to every child Weapon. Each "firefuze" GUI event fires the next weapon in turn.
 * OnGUI draws a lock marker over the target that shrinks with distance. The lock is dropped when
 * the target goes behind this object or off screen.
 */
using UnityEngine;

public class FuzeController : MonoBehaviour {

    Weapon[] weapones;
    int currfuze = 0;
    public Texture lockedTexture;
    Transform _target;
    int layermask;
	// Use this for initialization
	void Awake () {
        weapones = gameObject.GetComponentsInChildren<Weapon>();
        GameGUI.RegisterP("firefuze", Fire);
        layermask = 1 << LayerMask.NameToLayer("Bot");
	}
    Transform target
    {
        get
        {
            return _target;
        }
        set
        {
            _target = value;
            foreach (var item in weapones)
            {
                // Setting null skips this loop, so weapons keep their last target after the lock
                // is dropped.
                if (item && _target)
                {
                    item.target = _target.gameObject;
                }
            }
        }
    }
    void FixedUpdate()
    {
        if (!target)
        {
            // Raycasts only while nothing is locked, so a held lock is never replaced by a nearer
            // target.
            if (Physics.Raycast(transform.position, transform.forward, out hit, 800, layermask))
            {
                target = hit.transform;
            }
        }
    }
	RaycastHit hit;
    void OnGUI()
    {
        if (target != null && lockedTexture != null)
        {
            if (Vector3.Dot(transform.forward, target.position - transform.position) > 0)
            {
                var loc = Camera.main.WorldToScreenPoint(target.position);
                var rect = new Rect(0, 0, Screen.width, Screen.height);
                if (rect.Contains(loc))
                {
                    float max = 1000;
                    float dist = Vector3.Distance(transform.position, target.position);
                    if (dist > max)
                    {
                        dist = max;
                    }
                    // The scale runs from 0.55 at distance 0 down to 0.1 at 1000 or more; at 500
                    // it is (500/2000)·0.9 + 0.1 = 0.325.
                    float s = ((max - dist) / (max * 2)) * 0.9f + 0.1f;
                    // Screen y is flipped because WorldToScreenPoint counts from the bottom of the
                    // screen and GUI counts from the top.
                    GUI.DrawTexture(new Rect(loc.x - lockedTexture.width * s / 2, Screen.height - loc.y - lockedTexture.height * s / 2, lockedTexture.width * s, lockedTexture.height * s), lockedTexture);
                }
                else
                {
                    target = null;
                }
            }
            else
            {
                target = null;
            }
        }
    }
    public void Fire(object[] o)
    {
        while (true)
        {
            if(weapones.Length == 0)
            {
                return;
            }
            if (weapones.Length <= currfuze)
            {
                currfuze = 0;
            }
            // A destroyed weapon compares equal to null, so the array is rebuilt from the children
            // and the index is checked again.
            if(weapones[currfuze] == null)
            {
                weapones = gameObject.GetComponentsInChildren<Weapon>();
                continue;
            }
            weapones[currfuze].Fire();
            // Round-robin: the next event fires the next weapon, wrapping back to 0 after the
            // last.
            currfuze++;
            return;
        }
    }
}
