/*
 * Lays the fmos objects out 0.4 seconds after Start. They run along x from -maxAccumulationSize/2,
 * spaced by their localScale.x widths plus 0.3. A new row further along z begins once the running
 * position passes +maxAccumulationSize/2.
 */
using UnityEngine;

public class SortTest : MonoBehaviour {

    public FileMasterObject[] fmos; //preferably sorted by width
    public float maxAccumulationSize = 400f;

	// Use this for initialization
	void Start () {
        Invoke("goNow", 0.4f);
	}

    private void goNow()
    {
        float runningWidth = 0f;
        float runningPosition = -maxAccumulationSize / 2f;
        float runningDepth = 0f;
        int objectsInLayer = 0;
        float distanceBetween = 0.3f;
        float localHeight = 0f;
        // fmos must hold at least one element. The first object is offset by its own width and
        // later ones by the previous object's width, e.g. widths 2 and 3 give x -197.7 and -195.4
        // for size 400.
        runningWidth = fmos[0].transform.localScale.x;
        for (int i = 0; i < fmos.Length; i ++)
        {
            float forward = runningPosition + runningWidth + distanceBetween;
            Component fmo = fmos[i];
            runningWidth = fmo.transform.localScale.x;
            fmo.transform.position = new Vector3(forward, localHeight, runningDepth+ runningWidth+ distanceBetween);
            runningPosition += (runningWidth+ distanceBetween);
            objectsInLayer++;
            if (runningPosition > maxAccumulationSize / 2f)
            {
                runningPosition = -maxAccumulationSize / 2f;
                objectsInLayer = 0;
                runningDepth += (runningWidth + distanceBetween);
                runningWidth = 0f;
            }
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
