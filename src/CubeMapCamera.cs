/*
 * Pressing R renders this object's Camera view in all six directions into cubemap.
 */
using UnityEngine;

public class CubeMapCamera : MonoBehaviour {
    public Cubemap cubemap;

    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            GetComponent<Camera>().RenderToCubemap(cubemap);
        }
    }

}
