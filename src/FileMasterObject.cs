/*
 * Shows one file as a node with a sign and expands it into a tree through ClassReconstructor.
 * SetInfo fills the sign, or Start does so in fake mode. The expand calls build the tree under
 * this transform when it has exactly two children, and otherwise rerun Zipper on the SimpleNode
 * children. ShowChilds and HideChilds toggle the listed child nodes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FileMasterObject : MonoBehaviour {
	
	public List<Transform> physicalChildNodes;
	public bool Expanded = false;
	[Header ("Debug Settings")]
	public bool fakeThis = false;
	public bool debugMode = false;
	
	public TextMesh signage;
	public ClassReconstructor CRX;
	public FileObject MyFileObject;
	public TreeObject treeObject;
	public CWLineMesh meLines;
	Transform targetUpline;
	public string filePath;
	public float fakeSize = 1;
	public string fakeName = "Example.java";
	
	// Use this for initialization
	public void Start () {
		if (fakeThis) {
			fakeInfo();
		}
	}
	
	public void tap()
	{
	}
	
	public void SetInfo(FileObject newFileObject)
	{
		MyFileObject = newFileObject;
		filePath = MyFileObject.FilePath;
		string[] splitted = MyFileObject.ShortFileName.Split ('.');
		// Only the text before the first dot is shown, so 'Main.java' shows 'Main' and 'a.b.java'
		// shows 'a'.
		if(splitted.Length > 1)
		{
			signage.text = splitted[0];
		}
		else
		{
			signage.text = MyFileObject.ShortFileName;
		}
		int jnodes = MyFileObject.JsonNodes;

		
	}
	
	void fakeInfo()
	{
		string[] splitted = fakeName.Split ('.');
		if(splitted.Length > 1)
		{
			signage.text = splitted [0] + "\n" + splitted [1];
		}
		else
		{
			signage.text = fakeName;
		}
		float ex = fakeSize;

		
	}

	public void ExpandFromTap()
	{
		// The first two children are treated as fixed and children from index 2 on as built nodes;
		// with exactly two, the tree is built for filePath.
		if (transform.childCount == 2) {
			CRX.constructTreeForPath (filePath, transform);
		} 
		else if (transform.childCount > 2) {
			print ("Mass Expansion: " + filePath);
			for (int i = 2; i < transform.childCount; i++) {
				SimpleNode snd = transform.GetChild (i).GetComponent<SimpleNode> ();
				if (snd) {
					snd.Zipper (snd.classMethodObject.nodeID, snd.treeOffset);
				}
			}
		}
		else
		{
			print ("weirdness." +  filePath + " : " + transform.childCount);
		}
	}

	public void ExpandFromDeepTap()
	{
		if (transform.childCount == 2) {
			CRX.constructTreeForPath (filePath, transform);
		} 
		else if (transform.childCount > 2) {
			print ("Mass Expansion: " + filePath);
		}
		else
		{
			print ("weirdness." +  filePath);
		}
	}

	public void ExpandNow()
	{
		
		print ("expanding...");
		CRX.constructThisTree (treeObject);
		gameObject.SetActive (false);
		CRX.redistributeNodes ();
	}
	void PowerUp()
	{
	}
	
	public void HideChilds()
	{
		Expanded = false;
		ToggleChilds (Expanded);
	}
	
	public void ShowChilds()
	{
		Expanded = true;
		ToggleChilds (Expanded);
	}
	void ToggleChilds(bool setToWhat)
	{
		for(int i=0;i < physicalChildNodes.Count; i++)
		{
			physicalChildNodes[i].gameObject.SetActive(setToWhat);
		}
	}
	
	public void SetText(string whatNow, Transform newTargetUpline)
	{
		signage.text = whatNow;
		targetUpline = newTargetUpline;
	}

	public void updateLines()
	{
		meLines.updateLineUpFromGoals ();
	}

	void Update () {

		if(debugMode) {
			if(transform.parent != null)
			{
				// Runs only in debugMode with a parent; targetUpline is set only by SetText, so
				// SetText must have been called first.
				Debug.DrawLine (transform.position, targetUpline.position, Color.blue);
			}
		}
	}
}
