/*
 * Only holds a list of world positions; no behaviour.
 */
using UnityEngine;

public class Waypoints : MonoBehaviour {

    public Vector3[] waypoints;
}
