/*
 * Relays two mouse messages to selection: xMouseDown calls startTrackingMouse and xMouseStillDown
 * calls trackMouse.
 */
using UnityEngine;

// forward mouse tracking to the selection
public class DragSelection : MonoBehaviour
{
    public Selection selection;
    

    void Start()
    {
        
    }

    public void xMouseStillDown()
    {
        selection.trackMouse();
    }

    public void xMouseDown()
    {
        selection.startTrackingMouse();
    }
}
