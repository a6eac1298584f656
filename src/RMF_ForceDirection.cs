/*
 * Holds a RectTransform at a fixed absolute Z rotation every frame, edit mode included. In edit
 * mode forcedZRotation is reread each Update, so Inspector edits apply at once; in play mode it is
 * read only in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Radial Menu Framework/RMF Force Direction")]
[ExecuteInEditMode]
public class RMF_ForceDirection : MonoBehaviour
{
	RectTransform rt;
	private Vector3 rot = Vector3.zero;
	
	[Tooltip("This will force this particular element to always have the specified absolute Z rotation. Use 0 for a straight upwards facing.")]
	public float forcedZRotation = 0f;
	
	void Awake()
	{
		rot.z = forcedZRotation;
		rt = GetComponent<RectTransform>();
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		if (!UnityEngine.Application.isPlaying)
		{
			rot.z = forcedZRotation;
		}
		
		if (rt.eulerAngles != rot)
			rt.eulerAngles = rot;
	}
}
