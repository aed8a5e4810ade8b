using UnityEngine;

public class Hitable : MonoBehaviour {

    // Called when the object is hit to death: run over or reached by a weapon.
    public virtual void OnDead()
    {
    }
}
