/*
 * Pulses a Light's intensity between zero and buildupTo, changing it by buildupSpeed per second
 * and reversing direction at each bound.
 */
using UnityEngine;

public class Flicker : MonoBehaviour
{
    Light myLight;
    public float buildupTo = 3.6f;
    public float buildupSpeed = 1f;
    public float currentLightLevel = 0;

    void Start()
    {
        myLight = GetComponent<Light>();
        myLight.intensity = currentLightLevel;
    }

    void Update()
    {
        currentLightLevel += buildupSpeed * Time.deltaTime;

        // Overshoot is clamped to the bound and the speed's sign is flipped; with the defaults, a
        // rise from 0 to 3.6 takes 3.6 seconds.
        if (currentLightLevel > buildupTo)
        {
            buildupSpeed = -1 * Mathf.Abs(buildupSpeed);
            currentLightLevel = buildupTo;
        }
        else
            if (currentLightLevel < 0)
        {
            buildupSpeed = Mathf.Abs(buildupSpeed);
            currentLightLevel = 0;
        }

        if(myLight!=null)myLight.intensity = currentLightLevel;
    }
}
