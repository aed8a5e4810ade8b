/*
 * Extends SimpleLand with a flight mode switched by the "setwings" GUI event. Switching sets a
 * target wheel tilt of 45 or 0 degrees, which Update eases toward while the gear sound's volume
 * follows the easing speed. While flying or mid-change, FixedUpdate pushes at each wheel in
 * proportion to throttle and mass, and UpdateWheel tilts the wheels so they act as rotors that
 * correct pitch and roll. The throttle read in UpdateWheel also sets the charge sound's pitch.
 */
using UnityEngine;

public class FlyingCar : SimpleLand {


	float wheelangle;
	float twheelangle;
	float wheelvel;
	bool changing;
	bool flying;
	Vector3 angular;
    public AudioSource gears;
    public AudioSource charge;

    float throttle;
	public override void Awake()
	{
		base.Awake();
        GameGUI.RegisterPAdd("setwings", setwings);
	}
    void setwings(object[] v)
    {
        bool isfly = (bool)v[0];
        if (isfly)
        {
            twheelangle = 45;
        }
        else
        {
            twheelangle = 0;
        }
        flying = isfly;
        changing = true;
        gears.Play();
        gears.volume = 0;
        if (flying)
        {
            charge.Play();
        }
    }
	public override void Start()
	{
		base.Start();
		
	}
	
	public override void Update()
	{
        base.Update();
        if (charge.isPlaying)
        {
            charge.pitch = 1 + throttle;
        }
		if (changing)
		{
			// Eases over about one second; the change counts as finished once the easing speed
			// drops below 0.1 degrees per second.
			wheelangle = Mathf.SmoothDamp(wheelangle, twheelangle, ref wheelvel, 1f);
			float wheelvelSpeed = Mathf.Abs(wheelvel);
            gears.volume = wheelvelSpeed * 0.1f;
            Debug.Log(wheelangle + " " + twheelangle + " " + wheelvel);

			if (wheelvelSpeed < 0.1f)
			{
				changing = false;
                gears.Stop();
                Debug.Log("done");

                if(!flying)
                {
                    charge.Stop();
                }
            }
		}
	}
	
	public override void FixedUpdate()
	{
		if (flying || changing)
		{
			angular = transform.InverseTransformVector(rigidbody.angularVelocity);
			foreach (Wheel w in wheels)
			{
				angular = transform.InverseTransformVector(rigidbody.angularVelocity);
				// Thrust acts along each wheel's tilted right axis and is mirrored for left and
				// right wheels, so tilting the wheels turns part of it upward.
				rigidbody.AddForceAtPosition(w.transform.right * Mathf.Sign(w.transform.localPosition.x) * rigidbody.mass * 6 * throttle, 
					w.transform.position);
			}
		}
		
	}
	public override void UpdateWheel(ref Wheel w)
	{
		if (flying || changing)
		{
			Vector3 pos = w.collider.transform.position;
			Quaternion quat;
			w.collider.GetWorldPose(out pos, out quat);
			w.transform.rotation = quat;
			w.transform.position = pos;
			// The signs of local x and z tell left from right and front from back; they mirror the
			// tilt and apply pitch correction in opposite directions front and back.
			int wheelx = (int)Mathf.Sign(w.transform.localPosition.x);
			int wheelz = (int)Mathf.Sign(w.transform.localPosition.z);
			float reangle = wheelx * wheelangle;
			float pitch =  transform.forward.y - angular.x * 0.8f;
			// Pitch correction adds the nose's vertical direction, damped by pitch angular
			// velocity, to the Pitch input times 1.5, then scales the sum by 10 degrees.
			reangle += (pitch + CrossInput.GetAxis("Pitch") * 1.5f) * -wheelz * wheelx * 10;
			reangle += (transform.right.y + angular.z * 0.1f) * -10;
            w.transform.localEulerAngles = Vector3.forward * reangle;
			if (w.Steer)
				w.transform.Rotate(0, CrossInput.horizontal * 10, 0);

            w.ang += w.collider.rpm * Time.deltaTime * 6;
            w.transform.Rotate(w.ang, 0, 0);
		}
		else
		{
			Vector3 pos = w.collider.transform.position;
			Quaternion quat;
			w.collider.GetWorldPose(out pos, out quat);
			w.transform.rotation = quat;
			w.transform.position = pos;
		}
        // Throttle is read once per wheel and shared through the field with Update and
        // FixedUpdate; a throttle of zero or less brakes at 50 times Torque.
        throttle = CrossInput.GetAxis("Throttle");
        w.collider.brakeTorque = 0;
        if (throttle > 0)
			w.collider.motorTorque = throttle * Torque;
		else
		{
			w.collider.brakeTorque = Torque * 50;
            w.collider.motorTorque = 0;
		}

	}
}
