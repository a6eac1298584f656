/*
 * Owns the current PaintBrush layer and an on/off drawing state, keeping the layer's isActive and
 * the toggle's shown value in step with it. Start creates the first layer, and Erase, OnDisable
 * and ToggleDrawing use currentlayer without a null check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
 
public class NoteController : MonoBehaviour
{
	public GameObject layerPrefab;
    public PaintBrush currentlayer;

    public bool isDrawing = false;

    public Toggle toggleButton;

    void Start()
    {
        CreateDrawLayer();
    }

    public void Erase()
    {
        currentlayer.Erase();
    }

    private void OnDisable(){
        isDrawing = false;
        currentlayer.isActive = false;
        // The silent setter updates the toggle's look without raising its value-changed event.
        toggleButton.SetIsOnWithoutNotify(false);
    }

    /// <summary>
    /// Flips the state, for example false to true, and pushes it to both the layer and the toggle.
    /// </summary>
    public void ToggleDrawing(){
        isDrawing = !isDrawing;
        currentlayer.isActive = isDrawing;
        toggleButton.SetIsOnWithoutNotify(isDrawing);
    }

    /// <summary>
    /// Each new layer takes the current drawing state; the previous layer stops drawing and is
    /// replaced, not destroyed.
    /// </summary>
    public void CreateDrawLayer(){
        if (currentlayer != null) { currentlayer.isActive = false; }
        // The new layer is instantiated with no parent; the old one stays in the scene with its
        // strokes.
        GameObject layerObject = Instantiate(layerPrefab);
        currentlayer = layerObject.GetComponent<PaintBrush>();
        currentlayer.isActive = isDrawing;
        toggleButton.SetIsOnWithoutNotify(isDrawing);
    }

    void Update ()
    {
        
    }
}
