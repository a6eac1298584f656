/*
 * Records and draws one stroke with a LineRenderer, adding the cursor position at the camera's
 * near clip plane each frame the left button is held, then stopping for good on release. With
 * Shift held at the start, the stroke becomes a straight segment from the press point to the
 * cursor.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class Painter : MonoBehaviour 
{
	
	public float width = 0.01f;
 
	public Color color = Color.red;
 
	public List<Vector3> linePoints = new List<Vector3>();
 
	LineRenderer lr;
 
	bool didShift;

	private bool isActive = true;
 
 
	void Start()
	{
		
		lr = GetComponent <LineRenderer>();
		if (!lr) 
		{
			lr = gameObject.AddComponent <LineRenderer>();
		}
		// Each stroke gets its own material, so setting its colour affects only this stroke.
		lr.material = new Material(Shader.Find("Sprites/Default"));
		lr.material.color = color;
		lr.widthMultiplier = width;
 
		// Made on the press frame, the Painter first updates a frame later: PaintBrush has added
		// the press point, and Shift is read here.
		didShift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

		isActive = true;
	}
 
	public void ChangeColors(){

		lr.material.color = color;
		
	}

	void Update()
	{
		if(!isActive){
			return;
		}
		// when we hold down left mouse, we add points
 
		if (Input.GetMouseButtonDown(0)) 
		{
			if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				didShift = true;
 
			Camera cam = Camera.main;
			Vector3 p = cam.ScreenToWorldPoint (new Vector3( Input.mousePosition.x, Input.mousePosition.y, cam.nearClipPlane) );
 
			// A new press while still active restarts the stroke from that single point.
			linePoints = new List<Vector3>();
 
			linePoints.Add(p);
 
			UpdatePoints();
		}
 
		if (Input.GetMouseButton(0))
		{
			if (!lr.enabled) lr.enabled = true;
 
			Camera cam = Camera.main;
            Vector3 p = cam.ScreenToWorldPoint (new Vector3( Input.mousePosition.x, Input.mousePosition.y, cam.nearClipPlane) );
 
			if (!didShift) linePoints.Add(p);
			else
			{
				// In Shift mode index 1 is overwritten each frame: points [press, a] become
				// [press, b], so only a straight segment shows.
				if (linePoints.Count > 1)
				{
					linePoints[1] = p;
				}
				else
				{
					linePoints.Add(p);
				}
			}
 
			UpdatePoints();
		}
 
		if (Input.GetMouseButtonUp(0))
		{
			Camera cam = Camera.main;
			Vector3 p = cam.ScreenToWorldPoint (new Vector3( Input.mousePosition.x, Input.mousePosition.y, cam.nearClipPlane) );
 
			// The release position is appended and drawn; in Shift mode it becomes a third point.
			linePoints.Add(p);
 
			UpdatePoints();
 
			// This point is added after the last UpdatePoints, and the stroke goes inactive below,
			// so it is never drawn.
			linePoints.Add(Vector3.zero);
 
			didShift = false;

			isActive = false;
		}
 
	}
 
	private void UpdatePoints()
	{
		// The renderer's count is matched to the list before the points are copied in.
		lr.positionCount = linePoints.Count;
		for (int i = 0; i < lr.positionCount; i++)
		{
			lr.SetPosition(i, linePoints[i]);
		}
	}
}
