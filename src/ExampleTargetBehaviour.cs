/*
 * Moves an object toward a random point inside a fixed box, choosing a new point every five
 * seconds, 100 times.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class ExampleTargetBehaviour : MonoBehaviour
{
    private static readonly Vector3 MinPosition = new Vector3(-10, 1f, -10);
    private static readonly Vector3 MaxPosition = new Vector3(10, 4, 10);

    Vector3 destinationPosition;

    void Awake ()
    {
        transform.position = new Vector3(0, 1.5f, 0);
        destinationPosition = transform.position;
    }

    IEnumerator Start()
    {
        var movesPerTarget = 100;
        
        foreach (var _ in Enumerable.Range(0, movesPerTarget))
        {
            yield return new WaitForSeconds(5f);
            destinationPosition = GetRandomPosition();
        }
    }

	void Update ()
	{
        var moveSpeed = Time.deltaTime;
        // Lerp by deltaTime closes that fraction of the remaining gap each frame, about 0.016 at
        // 60 fps. The motion therefore eases out and only approaches the destination.
        transform.position = Vector3.Lerp(transform.position, destinationPosition, moveSpeed);
	}

    static Vector3 GetRandomPosition()
    {
        return new Vector3(Random.Range(MinPosition.x, MaxPosition.x), Random.Range(MinPosition.y, MaxPosition.y), Random.Range(MinPosition.z, MaxPosition.z));
    }
}
