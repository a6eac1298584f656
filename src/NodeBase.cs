using UnityEngine;

// A node of the outline tree that TalonLite and TalonLiteClassView build from a tab-indented
// document. Its label (descriptor) shows the object's name. The tree grows downwards: each node
// sits one level below its parent, beside its siblings, with room for the leaves of its subtree.
public class NodeBase : MonoBehaviour
{
	public TextMesh descriptor;
	public float nodeSpacing = 2f;
	public float levelSpacing = 3f;

	public void configure()
	{
		descriptor.text = gameObject.name;
	}

	public void hideDescriptor()
	{
		descriptor.gameObject.SetActive(false);
	}

	// Places this node among its siblings, then lays out its own subtree.
	public void updateLocationsBase()
	{
		configure();

		int leavesBefore = 0;
		int leavesInRow = 0;
		bool passedMe = false;
		foreach (Transform sibling in transform.parent)
		{
			NodeBase node = sibling.GetComponent<NodeBase>();
			if (node == null)
			{
				continue;
			}
			if (sibling == transform)
			{
				passedMe = true;
			}
			else if (!passedMe)
			{
				leavesBefore += node.leafCount();
			}
			leavesInRow += node.leafCount();
		}
		// The row is centred under the parent. For example, three single leaves 2 apart sit at
		// -2, 0 and 2.
		float x = (leavesBefore + leafCount() / 2f - leavesInRow / 2f) * nodeSpacing;
		transform.localPosition = new Vector3(x, -levelSpacing, 0f);

		foreach (Transform child in transform)
		{
			NodeBase node = child.GetComponent<NodeBase>();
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
			NodeBase node = child.GetComponent<NodeBase>();
			if (node != null)
			{
				leaves += node.leafCount();
			}
		}
		return Mathf.Max(1, leaves);
	}
}
