/*
 * Compares two node trees and draws arched ropes between corresponding transforms whose structure
 * or names differ. CompareTransforms removes earlier ropes, collects the file nodes under each
 * root by walking through folder nodes, and pairs them by index. CompareTwoTransforms then checks
 * each pair recursively.
 */
using System.Collections.Generic;
using UnityEngine;

public class Medusa : MonoBehaviour {

	public float alertHeight = 2.0f;
	public List<CWRope> ropes;
	public GameObject ropePrefab; // point / line

	public List<FileMasterObject> currentList;

	// Use this for initialization
	void Start () {
		ropes = new List<CWRope>();
	}
	
	public void ResetRopes()
	{
		// Children are destroyed from the last index down, so the indices still to be visited are
		// not affected.
		for (var i = transform.childCount; i > 0; i--)
		{
			Destroy(transform.GetChild(i - 1).gameObject);
		}
	}


	public void AddRope(Vector3 startPoint, Vector3 endPoint)
	{

		var newRope = Instantiate(ropePrefab).GetComponent<CWRope>();
		newRope.transform.position = startPoint;
		newRope.radius = 0.3f;
		newRope.numSides = 4;

		var points = new List<Vector3>();
		points.Add(startPoint);

		var midPoint = startPoint;
		 midPoint = Vector3.Lerp(startPoint, endPoint, 0.5f);
		// The middle point sits halfway between the ends but is raised to height 12.5, so each
		// rope arches over the scene.
		midPoint.y = 12.5f;
		points.Add(midPoint);


		points.Add(endPoint);

		newRope.setPoints(points);
		newRope.gameObject.SetActive(true);
		// Parenting under this object is what lets ResetRopes find and destroy the rope later.
		newRope.transform.parent = transform;
		ropes.Add(newRope);
	}

	public void CompareTransforms(Transform t1, Transform t2)
	{
		ResetRopes();
		var currentList1 = new List<FileMasterObject>();
		// AddChildNodesToList writes into the currentList field, so the field is pointed at a new
		// list before each tree walk.
		currentList = currentList1;
		AddChildNodesToList(t1);
		var currentList2 = new List<FileMasterObject>();
		currentList = currentList2;
		AddChildNodesToList(t2);

		print("----------about to go here...");
		// File nodes are paired by index; the files past the shorter list have no counterpart.
		for (var i = 0; i < Mathf.Min(currentList1.Count, currentList2.Count); i++)
		{
			var fmo1 = currentList1[i];
			var fmo2 = currentList2[i];
			print("----------CompareTwoTransforms..."+i);
			CompareFMOs(fmo1, fmo2);
		}

	}

	private bool CompareTwoTransforms(Transform t1, Transform t2)
	{
		var childrenMatch = true;

		print("----------CompareTwoTransforms...");
		// A child count mismatch stops the check at this level, and the rope joins the two parent
		// positions.
		if (t1.childCount != t2.childCount)
		{
			AddRope(t1.position, t2.position);
			return false;
		}

		if (t1.childCount > 0)
		{
			for (var i = 0; i < t1.childCount; i++)
			{
				if (t1.GetChild(i).gameObject.name != t2.GetChild(i).gameObject.name)
				{
					AddRope(t1.position, t2.position);
					return false;
				}
				// A failing child makes every ancestor up to the file node add its own rope too,
				// so a mismatch two levels down gives three ropes.
				childrenMatch = CompareTwoTransforms(t1.GetChild(i), t2.GetChild(i));
				if (!childrenMatch)
				{
					AddRope(t1.position, t2.position);
					return false;
				}
			}
		}

		if (t1.gameObject.name != t2.gameObject.name)
		{
			AddRope(t1.position, t2.position);
			return false;
		}

		return childrenMatch;
	}

	private void CompareFMOs(FileMasterObject fmo1, FileMasterObject fmo2)
	{

        CompareTwoTransforms(fmo1.transform, fmo2.transform);

	}

	private void AddChildNodesToList(Transform t1)
	{
		for (var i = 0; i < t1.childCount; i++)
		{
			var child = t1.GetChild(i);

			// File nodes are collected without looking into them, folder nodes are searched
			// recursively, and children with any other tag are ignored.
			if(child.gameObject.tag == "FileNode")
			{
				FileMasterObject fmo = child.GetComponent<FileMasterObject>();

				currentList.Add(fmo);
			}else
			if(child.gameObject.tag == "FolderNode")
			{
				AddChildNodesToList(child);
			}


		}
	}
}
