/*
 * Builds a flat fan-shaped mesh in local space at height heightModifier and puts it on this
 * object. It adds a MeshFilter if one is missing and reuses a MeshCollider that must already be
 * present.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiskBuilder : MonoBehaviour
{

    void XUpdate()
    {
    }


    public float myRadius = 30f;
    public float whatStart;
    float lastStart;
    float lastRadius;

    /// <summary>
    /// Builds a flat fan: a centre vertex plus howManyDots + 1 rim points. The first and last rim
    /// points share an angle, which closes the ring. With newStart 0 and howManyDots 4, the rim sits
    /// at 0°, 90°, 180°, 270° and 360°.
    /// </summary>
    public void createDisk(float newStart, float newRadius, float heightModifier, int howManyDots)
    {

        myRadius = newRadius;
        whatStart = newStart;

        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();

        verts.Add(new Vector3(0f, heightModifier, 0f));

        int iters = Mathf.Max(6, howManyDots) - 1;
        float whatAngle = whatStart + (0f * (2f * Mathf.PI / iters));
        Vector3 newVert = new Vector3(Mathf.Cos(whatAngle) * myRadius, heightModifier, -Mathf.Sin(whatAngle) * myRadius);

        for (int i = 0; i < howManyDots + 1; i++)
        {

            // Dividing i by howManyDots puts the last rim point a full turn from the first.
            // Because x is cos and z is −sin, the rim runs from +x toward −z as the angle grows.
            whatAngle = whatStart + ((i / (float)howManyDots) * (2f * Mathf.PI));
            newVert = new Vector3(Mathf.Cos(whatAngle) * myRadius, heightModifier, -Mathf.Sin(whatAngle) * myRadius);
            verts.Add(newVert);
        }

        Vector3[] vertsArray = new Vector3[verts.Count];
        for (int i = 0; i < verts.Count; i++)
        {
            vertsArray[i] = verts[i];
        }


        for (int i = 0; i < verts.Count - 1; i++)
        {
            // For i from 1 on, each triangle is (rim i, rim i+1, centre), which winds clockwise
            // seen from +y, so the fan faces up.
            tris.Add(i);
            tris.Add(i + 1);
            tris.Add(0);
        }
        int[] trisArray = new int[tris.Count];
        for (int i = 0; i < tris.Count; i++)
        {
            trisArray[i] = tris[i];
        }



        Mesh msh = new Mesh();
        msh.vertices = vertsArray;
        msh.triangles = trisArray;
        msh.RecalculateNormals();
        msh.RecalculateBounds();

        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            meshFilter = gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
        }

        meshFilter.mesh = msh;

        // GetComponent returns null when there is no MeshCollider, so the object must already
        // carry one.
        gameObject.GetComponent<MeshCollider>().sharedMesh = meshFilter.mesh;

    }
}
