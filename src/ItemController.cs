using UnityEngine;
using UnityEngine.UI;

// One entry of the document list (LoadList): its label and the address of the document. Its button
// loads that document into the Talon object.
public class ItemController : MonoBehaviour
{
	public Text description;
	public string itemURL;

	void Start()
	{
		GetComponent<Button>().onClick.AddListener(() =>
		{
			GameObject.FindWithTag("Talon").GetComponent<TalonObject>().loadDataNow(itemURL);
		});
	}
}
