/*
 * Moves the assigned material's main texture offset each frame, either scrolling linearly at speed
 * or swinging along sine waves, and zeroes the offset when the application quits.
 */
using UnityEngine;

public class TextureScroll : MonoBehaviour
{
    public Vector2 speed = new Vector2(1, 0);
    public Material thisMaterial;
    public bool waveyMotion = true;
    public float distance = 1;

    void Update()
    {
        if (thisMaterial == null) return;
        Vector2 offset = Time.time * speed;
        if (waveyMotion)
        {
            // Each axis then oscillates within plus or minus distance, with speed as its angular
            // rate in radians per second.
            offset.x = Mathf.Sin(Time.time * speed.x) * distance;
            offset.y = Mathf.Sin(Time.time * speed.y) * distance;
        }
        thisMaterial.mainTextureOffset = new Vector2(offset.x, offset.y);
    }

    void OnApplicationQuit()
    {
        thisMaterial.mainTextureOffset = new Vector2(0, 0);
    }
}
