/*
 * A drawing layer that, while isActive, spawns a Painter for each left-button press, gives it this
 * layer's colour and the press point, and keeps it in a list so Erase can destroy every stroke.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class PaintBrush : MonoBehaviour {
	
	public GameObject painterPrefab;

	public bool isActive = true;

	public List<Painter> painters;
	
	public Painter currentPainter;

	public Color myColor;

	// Use this for initialization
	void Start () {
		painters = new List<Painter>();
	}

	public void Erase(){
		foreach(Painter painter in painters)
		{
			Destroy(painter.gameObject);
		}
		// A fresh list drops the references to the destroyed strokes.
		painters = new List<Painter>();
	}

	/// <summary>
	/// Copies myColor into each Painter and makes it reapply the colour to its material.
	/// </summary>
	void ChangeColors(){
		foreach(Painter painter in painters)
		{
			painter.color = myColor;
			painter.ChangeColors();
		}
	}

	void Update () {
		if(!isActive){
			return;
		}
		if (Input.GetMouseButtonDown(0)){
			GameObject painterObject = Instantiate(painterPrefab); 
			currentPainter = painterObject.GetComponent<Painter>();
			currentPainter.color = myColor;
			// The Painter first updates a frame later, so the press point is handed to it here.
			Camera cam = Camera.main;
			currentPainter.linePoints.Add(cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, cam.nearClipPlane)));
			painters.Add(currentPainter);
			// Parenting makes each stroke a child of this layer.
			painterObject.transform.parent = this.transform;
		}
	}
}
