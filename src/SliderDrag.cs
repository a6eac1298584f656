using UnityEngine;
using UnityEngine.EventSystems;


/* 
 * Store and show the value of a slider as a number
 * add this to any object that has a UI.Slider component
 */

[RequireComponent(typeof(UnityEngine.UI.Slider))]
public class SliderDrag : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
    // when we drop the slider, we fire this off 
    // and any object that's listening, will hear it.
    public delegate void EndSliderDragEventHandler(float value);
    public event EndSliderDragEventHandler EndDrag;
    public Selection selector;
    // Notice: parameter type must be "PointerEventData"
    public void OnPointerDown(PointerEventData data)
    {
        // The selector stays hidden from the moment the slider is pressed until it is released,
        // when OnPointerUp shows it again. The selector must be assigned.
        selector.gameObject.SetActive(false);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        selector.gameObject.SetActive(true);
    }
}
