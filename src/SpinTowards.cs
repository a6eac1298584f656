using UnityEngine;

public class SpinTowards : MonoBehaviour
{
    Transform cameraTransform;
    // Start is called before the first frame update
    void Start()
    {
        cameraTransform = GameObject.FindWithTag("MainCamera").transform;
    }

    // Update is called once per frame
    void Update()
    {
        float angleApproach = this.verticalSpinBetweenTwoVectors(this.transform.position, cameraTransform.position);

        // X stays at 90 degrees; only the Y angle follows the camera, offset by -180.
        this.transform.rotation = Quaternion.Euler(90f, -180f + (Mathf.Rad2Deg * angleApproach), 0f);
    }

    /// <summary>
    /// Heading from A to B on the XZ plane in radians, with height ignored. Atan2(x, z) is 0 when B
    /// lies straight along +Z and π/2 along +X.
    /// </summary>
    float verticalSpinBetweenTwoVectors(Vector3 vectorA, Vector3 vectorB)
    {
        float xDif = vectorB.x - vectorA.x;
        float zDif = vectorB.z - vectorA.z;
        return Mathf.Atan2(xDif, zDif);
    }
}
