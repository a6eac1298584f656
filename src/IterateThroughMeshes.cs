using System.Collections.Generic;
using UnityEngine;

public class IterateThroughMeshes : MonoBehaviour {
    public float speed = 0.1f;
    public GameObject[] parts;
    private int current = 0;
    public bool paused = false;
    private List<GameObject> partsList = new List<GameObject>();
    void Start()
    {
        //grab all of the children under our transform if parts is not specified
        if (parts.Length == 0)
        {
            //fill this list of transforms
            foreach (Transform c in transform)
            {
                partsList.Add(c.gameObject);
            }
            parts = partsList.ToArray();
        }
        // speed is the seconds between frames. It is read only here, so later changes have no
        // effect.
        InvokeRepeating("PlayBack", 0f, speed);

    }
    private void PlayBack()
    {
        if (paused) return;
        // Wrapping here makes the sequence loop. Exactly one part is active after each call.
        if (current >= parts.Length)
        {
            current = 0;
        }
        //turn off everything besides the current ones --
        for (int i = 0; i < parts.Length; i++)
        {
            if (i == current)
            {
                parts[i].SetActive(true);
            }
            else
            {
                parts[i].SetActive(false);
            }
        }
        current++;
    }
}
