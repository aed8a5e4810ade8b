/*
 * Turns nitro on and off through the "nitro" GUI event, playing or stopping child particle systems
 * and showing or hiding their direct children. While nitro is on, FixedUpdate pushes the parent
 * Rigidbody forward.
 */
using UnityEngine;

public class Nitro : MonoBehaviour {
    public bool nitro;
    Rigidbody rigid;
    public float force = 10f;

	void Awake () {
        Set(false);
        RegisterEvents();
	}
    public void RegisterEvents()
    {
        GameGUI.RegisterPAdd("nitro", changenitro);
    }
    void OnLevelWasLoaded(int level)
    {
        // Registration is repeated after each scene load.
        RegisterEvents();
    }
	void Start () {
        rigid = GetComponentInParent<Rigidbody>();
	}
	void FixedUpdate () {
        if (nitro)
        {
            // Multiplying by mass gives a fixed acceleration of force units per second squared,
            // whatever the car's weight.
            rigid.AddForce(rigid.transform.forward * force * rigid.mass, ForceMode.Force);
        }
	}

    void changenitro(object[] v)
    {
        Set((bool)v[0]);
    }
    public void Set(bool val)
    {
        var emits = GetComponentsInChildren<ParticleSystem>();
        foreach (var item in emits)
        {
            if (val)
            {
                item.Play();
            }
            else
            {
                item.Stop();
            }
            foreach (Transform child in item.transform)
            {
                child.gameObject.SetActive(val);
            }
        }


        nitro = val;
    }
}
