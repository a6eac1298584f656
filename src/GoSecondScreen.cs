/*
 * Loads the scene at build index 1 about 0.3 seconds after this component starts.
 */
using UnityEngine;

public class GoSecondScreen : MonoBehaviour {

    void Start()
    {
        Invoke("gonow", 0.3f);
    }

    void gonow()
    {
        Application.LoadLevel(1);
    }
}
