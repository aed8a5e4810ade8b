using UnityEngine;

public class AxisFollow : MonoBehaviour {

    public Transform target;
    Vector3 tmp;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        tmp = target.position;
        // Follows the target in x and z only, at a fixed height of 450.
        tmp.y = 450;
        transform.position = tmp;
	}
}
