using UnityEngine;

/// <summary>
/// Has no fields or logic. Its Start and Update do nothing.
/// </summary>
public class FileStructure3D : MonoBehaviour {




    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
