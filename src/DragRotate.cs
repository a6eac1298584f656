/*
 * Each OnDrag message turns the object about its parent's Y axis by −0.5 × delta.x × speed
 * degrees, applied before the current rotation. A delta.x of 10 at speed 1 turns it −5°.
 */
using UnityEngine;

public class DragRotate : MonoBehaviour {
    public float speed = 1;

    void OnDrag(Vector2 delta)
    {
        // Apply rotation along Y
        transform.localRotation = Quaternion.Euler(0, -0.5f * delta.x * speed, 0) * transform.localRotation;
    }
}
