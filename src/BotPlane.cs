/*
 * Flies an AI plane forward at a random speed of 25 to 40, steering smoothly toward a target point
 * and banking into turns. With a Waypoints reference it starts at the nearest waypoint and cycles
 * through them in order. Without one it picks a new random point around its spawn position every 4
 * to 8 seconds. Destroying the plane decrements the shared EnemyGenerator.enemycount.
 */
using UnityEngine;
using System.Collections;

public class BotPlane : MonoBehaviour {
    float speed;
    Vector3 target;
    Vector3 curr;
    public Waypoints waypoints;
    int currway;
    float time;
    float currrot;
    Vector3 currvelocity;
	// Use this for initialization
	void Start () {
        speed = Random.Range(25, 40);
        curr = transform.position;
        if (waypoints)
        {
            // Starts at int.MaxValue so the first waypoint always wins; on ties the lower index is
            // kept.
            float dist = int.MaxValue;
            for (int i = 0; i < waypoints.waypoints.Length; i++)
            {
                float d = Vector3.Distance(waypoints.waypoints[i], transform.position);
                if (d < dist)
                {
                    dist = d;
                    currway = i;
                }
            }
            // Each leg waits for the time needed to cover the nearest-waypoint distance at this
            // speed, and every later leg reuses that same duration.
            time = dist / speed;
            target = waypoints.waypoints[currway];
            StartCoroutine(FollowWaypoint());
        }
        else
        {
            StartCoroutine(RandomTarget());
        }

	}
	
	// Update is called once per frame
	void Update () {
        transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
        transform.forward = Vector3.SmoothDamp(transform.forward, target - transform.position, ref currvelocity, 2, 2);
        // The bank angle builds up from the sideways part of the steering velocity, is clamped to
        // ±30 degrees, and is applied as a roll each frame.
        currrot += -transform.InverseTransformDirection(currvelocity).x * Time.deltaTime * 30f;
        currrot = Mathf.Clamp(currrot, -30, 30);
        transform.Rotate(0, 0, currrot, Space.Self);
	}


    IEnumerator RandomTarget()
    {
        // The point is about 1000 units away in a random direction, and its height is replaced by
        // a value from 50 below to 200 above the spawn height.
        target = curr + Random.onUnitSphere * 1000 + Random.insideUnitSphere * 5;
        target.y = Random.Range(curr.y - 50, curr.y + 200);
        yield return new WaitForSeconds(Random.Range(4, 8));
        StartCoroutine(RandomTarget());
    }
    IEnumerator FollowWaypoint()
    {
        yield return new WaitForSeconds(time);
        currway++;
        // Wraps to the first waypoint after the last one, so the route loops.
        if (currway >= waypoints.waypoints.Length)
        {
            currway = 0;
        }
        target = waypoints.waypoints[currway];
        target.y += Random.Range(-20, 20);
        StartCoroutine(FollowWaypoint());
    }

    void OnDestroy()
    {
        EnemyGenerator.enemycount--;
    }
}
