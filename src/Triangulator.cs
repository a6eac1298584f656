/*
 * Triangulates a simple polygon, given in vertex order, by ear clipping. Triangulate orders the
 * vertex indices counterclockwise by the sign of Area. It then repeatedly takes three consecutive
 * remaining vertices and asks Snip whether the middle one is a convex ear with no other vertex
 * inside. Each ear is recorded as a triangle and its middle vertex removed, until two vertices
 * remain.
 */
using System.Collections.Generic;
using UnityEngine;

// Class to triangulate a polygon given by its edge points (z is neglected)
public class Triangulator
{

    private List<Vector2> m_points = new List<Vector2>();

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="points">An array of vertices</param>
    public Triangulator(List<Vector2> points)
    {
        m_points = points;
    }

    /// <summary>
    /// Triangulate this vertices.
    /// </summary>
    public int[] Triangulate()
    {
        List<int> indices = new List<int>();

        int n = m_points.Count;
        if (n < 3)
            return indices.ToArray();

        int[] V = new int[n];
        // A positive shoelace area means counterclockwise order; otherwise the index order is
        // reversed, so Snip's convexity test always sees counterclockwise input.
        if (Area() > 0)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        int nv = n;
        // If 2 * nv tries in a row find no ear, the triangles found so far are returned, which
        // keeps input with no clippable ear from looping forever.
        int count = 2 * nv;
        for (int m = 0, v = nv - 1; nv > 2;)
        {
            if (count-- <= 0)
                return indices.ToArray();

            int u = v;
            if (nv <= u)
                u = 0;
            v = u + 1;
            if (nv <= v)
                v = 0;
            int w = v + 1;
            if (nv <= w)
                w = 0;

            if (Snip(u, v, w, nv, V))
            {
                int a, b, c, s, t;
                a = V[u];
                b = V[v];
                c = V[w];
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                m++;
                // Shifts the later indices left to drop the ear tip, so u, v and w stay
                // consecutive in the shrunken list.
                for (s = v, t = v + 1; t < nv; s++, t++)
                    V[s] = V[t];
                nv--;
                count = 2 * nv;
            }
        }

        // For the square (0,0),(1,0),(1,1),(0,1), the clips give 3,0,1 then 1,2,3, and reversing
        // yields 3,2,1,1,0,3.
        indices.Reverse();
        return indices.ToArray();
    }

    /// <summary>
    /// Calculate area of the polygon.
    /// </summary>
    private float Area()
    {
        int n = m_points.Count;
        float A = 0.0f;
        for (int p = n - 1, q = 0; q < n; p = q++)
        {
            Vector2 pval = m_points[p];
            Vector2 qval = m_points[q];
            A += pval.x * qval.y - qval.x * pval.y;
        }
        return (A * 0.5f);
    }

    /// <summary>
    /// Decide if point P is inside triangle defined by A, B and C
    /// </summary>
    private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {

        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = C.x - B.x; ay = C.y - B.y;
        bx = A.x - C.x; by = A.y - C.y;
        cx = B.x - A.x; cy = B.y - A.y;
        apx = P.x - A.x; apy = P.y - A.y;
        bpx = P.x - B.x; bpy = P.y - B.y;
        cpx = P.x - C.x; cpy = P.y - C.y;

        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        // Points on an edge count as inside, so a vertex lying on the candidate triangle's border
        // also blocks the ear.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }

    /// <summary>
    /// Checks if this vertex is an ear
    /// </summary>
    private bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];
        // A cross product below epsilon means B is reflex or the three points are collinear, so no
        // zero-area triangle is emitted.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;
        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w))
                continue;
            Vector2 P = m_points[V[p]];
            if (InsideTriangle(A, B, C, P))
                return false;
        }
        return true;
    }
}
