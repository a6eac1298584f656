/*
 * Spawns targets from a prefab, adds ExampleTargetBehaviour to each, and hands the growing list to
 * the camera after every spawn.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class ExampleGameController : MonoBehaviour
{
    public CameraMultiTarget cameraMultiTarget;
    public GameObject targetPrefab;

    IEnumerator Start()
    {
        const int numberOfTargets = 3;
        var targets = new System.Collections.Generic.List<GameObject>(numberOfTargets);
        var secondsBetweenSpawns = 5f;
        
        // Create first target
        targets.Add(CreateTarget());
        cameraMultiTarget.SetTargets(targets.ToArray());

        // Range(0, 3 - 1) runs twice, so after the first target this adds two more, five seconds
        // apart, for three in all.
        foreach (var _ in Enumerable.Range(0, numberOfTargets - targets.Count))
        {
            yield return new WaitForSeconds(secondsBetweenSpawns);
            
            targets.Add(CreateTarget());
            cameraMultiTarget.SetTargets(targets.ToArray());
        }
        
        yield return null;
    }

    GameObject CreateTarget()
    {
        var target = Instantiate(targetPrefab);
        target.AddComponent<ExampleTargetBehaviour>();
        return target;
    }
}
