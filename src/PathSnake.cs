/*
 * Draws a LineRenderer line from a transform up through its parents to the top of its hierarchy,
 * using at most 100 points. Each point is moved by offset (3 units toward negative z by default),
 * and the line is drawn ten units wide, starting green. Start caches the LineRenderer and switches
 * it to world space to match the Transform positions, so Strike needs Start to have run.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathSnake : MonoBehaviour
{
    public Vector3 offset = new Vector3(0, 0, -3);
    LineRenderer line;
    // Start is called before the first frame update
    void Start()
    {
        line = gameObject.GetComponent<LineRenderer>();
        line.useWorldSpace = true;
    }

    public void Strike(Transform start)
    {
        List<Vector3> pathPositions = new List<Vector3>();

        Transform spider = start;
        for (int i = 0; i < 100; i++)
        {
            pathPositions.Add(spider.position);
            if (spider.parent != null)
            {
                spider = spider.parent;
            }
            else
            {
                break;
            }
        }

        Vector3[] shiftedPositions = new Vector3[pathPositions.Count];
        for (int i = 0; i < pathPositions.Count; i++)
        {
            shiftedPositions[i] = pathPositions[i] + offset;
        }

        line.positionCount = pathPositions.Count;
        line.SetPositions(shiftedPositions);
        line.SetWidth(10.0f, 10.0f);

        line.startColor = new Color(0, 1, 0);
    }
}
