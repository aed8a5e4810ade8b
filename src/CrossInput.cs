/*
 * Passes axis reads straight to Input.GetAxis; horizontal reads the "Horizontal" axis.
 */
using UnityEngine;

public static class CrossInput {

    public static float horizontal
    {
        get
        {
            return Input.GetAxis("Horizontal");
        }
    }

    public static float GetAxis(string name)
    {
        return Input.GetAxis(name);
    }
}
