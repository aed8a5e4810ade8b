/*
 * Deforms a car's meshes on collisions. For each contact point, the relative speed is scaled by
 * how directly the contact normal points toward the car's centre, giving a force from 0 to 1.
 * OnMeshForce then pushes every vertex within destroyRange of that point toward the car's
 * horizontal centre, less the farther it is. When no meshes are assigned, the object's own
 * MeshFilter is used.
 */
#region

using UnityEngine;

#endregion

public class CarDamage : MonoBehaviour
{
    public float dirManipulator;
    public MeshFilter[] meshes;
    /// <summary>
    /// Kept squared so vertex checks can compare sqrMagnitude without square roots; it is set in
    /// Start, so OnMeshForce before Start sees zero and moves nothing.
    /// </summary>
    float sqrDestRange;
    /// <summary>
    /// Running total of relative speed, added once per contact point.
    /// </summary>
    public float can;

    public float maxDamage = 1;
    public float maxCollPower = 30;


    //how far does deform effect.
    public float destroyRange = 0.6f;

    public float Defense = 2000f;

    // Use this for initialization
    public void Start()
    {
        sqrDestRange = destroyRange*destroyRange;
        if (meshes.Length == 0)
        {
            meshes = new MeshFilter[1];
            meshes[0] = GetComponent<MeshFilter>();
        }
    }


    public void OnCollisionEnter(Collision coll)
    {
        if (coll.contacts.Length > 0)
        {
            for (int i = 0; i < coll.contacts.Length; i++)
            {
                Vector3 cp = coll.contacts[i].point;
                Vector3 rv = coll.relativeVelocity;
                can += coll.relativeVelocity.magnitude;
                Vector3 dir = transform.position - cp;

                // Example: hitting at 15 units/s with the normal aimed at the centre gives force
                // 15, and 15 / maxCollPower 30 = 0.5. A normal facing away gives a negative force,
                // which is clamped to 0.
                float force = rv.magnitude*Vector3.Dot(coll.contacts[i].normal, dir.normalized);

                OnMeshForce(cp, Mathf.Clamp01(force/maxCollPower), coll.contacts[i].normal);
            }
        }
    }

    //deform the mesh by given force, from given position
    public void OnMeshForce(Vector3 originPos, float force, Vector3 normal)
    {
        force = Mathf.Clamp01(force);
        for (int j = 0; j < meshes.Length; j++)
        {
            //get the mesh and all vertices datas
            Vector3[] vertices = meshes[j].mesh.vertices;
            for (int i = 0; i < vertices.Length; i++)
            {
                //calculate the actual position
                Vector3 vertex = Vector3.Scale(vertices[i], transform.localScale);
                Vector3 pos = meshes[j].transform.position + (meshes[j].transform.rotation*vertex);
                Vector3 dir = pos - originPos;
                Vector3 moveDir = transform.position - pos;
                // Flattened so the push goes inward horizontally and never up or down.
                moveDir.y = 0;
                if (dir.sqrMagnitude < sqrDestRange)
                {
                    // Falloff is quadratic in distance: a vertex at half the range gets 1 - 0.25 =
                    // 0.75 of the force.
                    float difSqrMag = Mathf.Clamp01(dir.sqrMagnitude/sqrDestRange);
                    float deformAmt = force*(1 - difSqrMag)*maxDamage;
                    // Besides the inward push, each affected vertex also moves 1% toward the mesh
                    // origin per hit.
                    vertices[i] += vertices[i]*-0.01f + (moveDir*deformAmt*0.2f);
                }
            }
            //we need to reassignment the vertices, because it is dup of vertices from meshfilter ^______^
            meshes[j].mesh.vertices = vertices;
            // Bounds must be recomputed after the vertices move, or culling keeps using the old
            // extents.
            meshes[j].mesh.RecalculateBounds();
        }
    }
}
