using UnityEngine;

// The sideways variant of NodeBase for the outline tree: each node sits one step to the right of
// its parent, and siblings stack downwards with room for the leaves of their subtrees. Its label
// (descriptor) shows the object's name.
public class NodeBase2 : MonoBehaviour
{
	public TextMesh descriptor;
	public float nodeSpacing = 1.5f;
	public float levelSpacing = 5f;

	// Places this node among its siblings, then lays out its own subtree.
	public void updateLocationsBase()
	{
		descriptor.text = gameObject.name;

		int leavesBefore = 0;
		foreach (Transform sibling in transform.parent)
		{
			if (sibling == transform)
			{
				break;
			}
			NodeBase2 node = sibling.GetComponent<NodeBase2>();
			if (node != null)
			{
				leavesBefore += node.leafCount();
			}
		}
		// The first child is level with its parent; later ones go down by the leaves above them.
		transform.localPosition = new Vector3(levelSpacing, -leavesBefore * nodeSpacing, 0f);

		foreach (Transform child in transform)
		{
			NodeBase2 node = child.GetComponent<NodeBase2>();
			if (node != null)
			{
				node.updateLocationsBase();
			}
		}
	}

	int leafCount()
	{
		int leaves = 0;
		foreach (Transform child in transform)
		{
			NodeBase2 node = child.GetComponent<NodeBase2>();
			if (node != null)
			{
				leaves += node.leafCount();
			}
		}
		return Mathf.Max(1, leaves);
	}
}
