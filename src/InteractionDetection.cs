/*
 * Logs green Safe each frame while the event system has no selected object, otherwise yellow
 * Unsafe.
 */
using UnityEngine;
using UnityEngine.EventSystems;
 
public class InteractionDetection : MonoBehaviour
{
    private void Update ()
    {
        if(EventSystem.current.currentSelectedGameObject == null)
            print("<color=green>Safe</color>");
        else
            print("<color=yellow>Unsafe</color>");
    }
}
