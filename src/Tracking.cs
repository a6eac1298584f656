using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Tracking : MonoBehaviour {

	//The target RectTransform to move from
	public RectTransform canvasRectT;

	//Our image (set in editor)
	public Image image;

	public Transform objectToFollow;

	private RectTransform trackingDevice;
    
    // its called Setter cause it sets stuff near the setter
    public Sprite setterGraphic;
    public string whatToTrack = "";


    public void Detonate()
    {
        Destroy(this.gameObject);
    }

    public void smacktivate(string whatToFind, RectTransform canvasR, Transform newTarget, Color color, bool isSetter)
    {
        // Both trackingDevice and the target are set only here, so the marker does not move until
        // this has been called.
        trackingDevice = GetComponent<RectTransform>();
        objectToFollow = newTarget;
        canvasRectT = canvasR;
        image = GetComponent<Image>();
        image.color = color;
        whatToTrack = whatToFind;

    }

    void LateUpdate() 
	{
        //convert the 3D world position of the target object to 2D screen position		
        if (objectToFollow != null)
        {
            Vector2 position = RectTransformUtility.WorldToScreenPoint(Camera.main, objectToFollow.position);

            // Screen points start at the bottom-left. Subtracting half the canvas size makes them
            // relative to the centre, assuming centred anchors and a canvas measured in screen
            // pixels. For example, on a 1920x1080 canvas, (960,540) becomes (0,0).
            trackingDevice.anchoredPosition = position - canvasRectT.sizeDelta / 2f;
        }
	}

}
