/*
 * Base wheeled-car script: Awake caches the Rigidbody, and each Update hands every wheel by
 * reference to UpdateWheel, empty here and virtual like the other hooks.
 */
using UnityEngine;

public class SimpleLand : MonoBehaviour {

    public struct Wheel
    {
        public Transform transform;
        public WheelCollider collider;
        public bool Steer;
        public float ang;
    }

    public Wheel[] wheels;
    public float Torque = 200;
    public Rigidbody rigidbody;

    public virtual void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
    }
    public virtual void Start()
    {
    }
    // Steers the Steer wheels up to 30 degrees from the horizontal input, then updates every wheel.
    public virtual void Update()
    {
        for (int i = 0; i < wheels.Length; i++)
        {
            if (wheels[i].Steer)
            {
                wheels[i].collider.steerAngle = CrossInput.horizontal * 30;
            }
            // By ref, so changes an override makes to the struct, such as ang, stay in the array.
            UpdateWheel(ref wheels[i]);
        }
    }
    public virtual void FixedUpdate()
    {
    }
    public virtual void UpdateWheel(ref Wheel w)
    {
    }
}
