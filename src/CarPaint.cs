/*
 * Applies a chosen body colour to a car's paint materials. On Start each CarPaint picks one
 * material of its MeshRenderer: one whose name contains "body" first, then "paint", else the
 * first. The instance with no CarPaint above it becomes the main paint. It registers for the
 * "carcolor" GUI event, stores the colour in GameData, and passes it on to every other CarPaint
 * below it.
 */
using UnityEngine;
 
public class CarPaint : MonoBehaviour {
    Material mat;
    bool initalized;
    bool mainpaint;
	// Use this for initialization
    void Start()
    {
        // SetColor can call Start early, so this guard stops the material lookup and registration
        // from running twice.
        if (initalized)
        {
            return;
        }
        CarPaint cp;
        if(transform.parent != null)
        {
            // The search starts at the parent so it cannot find this component; a non-null result
            // means another CarPaint sits higher up.
            cp = transform.parent.GetComponentInParent<CarPaint>();
        }
        else
        {
            cp = GetComponentInChildren<CarPaint>();
        }
        if (cp== null || cp == this)
        {
            Debug.Log(GetComponentInParent<CarPaint>().name);
            mainpaint = true;
            GameGUI.RegisterP("carcolor", SetColor);
        }
        if (GetComponent<MeshRenderer>())
        {

            mat = GetComponent<MeshRenderer>().materials[0];
            if (GetComponent<MeshRenderer>().materials.Length > 1)
            {
                bool getmat = false;
                foreach (var item in GetComponent<MeshRenderer>().materials)
                {
                    if (item.name.ToLower().Contains("body"))
                    {
                        // There is no break, so when several materials match, the last one wins.
                        mat = item;
                        getmat = true;
                    }
                }
                if (!getmat)
                {
                    foreach (var item in GetComponent<MeshRenderer>().materials)
                    {
                        if (item.name.ToLower().Contains("paint"))
                        {
                            mat = item;
                        }
                    }
                }
            }
        }
        initalized = true;
    }
    public void SetColor(params object[] parameters)
    {
        if(parameters.Length == 0)
        {
            return;
        }
        Color c = (Color)parameters[0];
        if (!initalized)
        {
            Start();
        }
        if (mat)
        {

            mat.color = c;
            // The reflection tint is the colour darkened by 0.2 per channel; for example (1, 0.5,
            // 0.3) becomes (0.8, 0.3, 0.1).
            mat.SetColor("_ReflectColor", new Color(c.r - 0.2f, c.g - 0.2f, c.b - 0.2f));
        }
        if (mainpaint)
        {
            GameData.AddCarSpec("Color", c);
            var paints = GetComponentsInChildren<CarPaint>();
            foreach (var item in paints)
            {
                if (item != this)
                {
                    // Child paints are not main paints, so they do not pass the colour on again.
                    item.SetColor(c);
                }
            }
        }
    }
}
