/*
 * Fades the object's material from white to black over duration seconds, starting again on each
 * enable and staying black once the time has passed.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour
{
    public float duration = 5.0F;  
    float minimum = 0.0f;
    float maximum = 1.0f;
    private float startTime;
    Renderer rend;

    void OnEnable()
    {
        startTime = Time.time;
        rend = GetComponent<Renderer>();
        rend.material.color = new Color(0, 0, 0, 0);
    }

    void ResetIt()
    {
        startTime = Time.time;
        rend = GetComponent<Renderer>();
        rend.material.color = new Color(0, 0, 0, 0);
    }

    void Update()
    {
        float t = (Time.time - startTime) / duration;
        // SmoothStep clamps t to 0..1; with duration 5, at 2.5 seconds res is 0.5, a mid gray.
        float res = Mathf.SmoothStep(maximum, minimum, t);
        rend.material.color = new Color(res, res, res, 1f);
    }
}
