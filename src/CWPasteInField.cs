using UnityEngine;
using UnityEngine.UI;

public class CWPasteInField : MonoBehaviour
{
	public InputField inputField;
    // Start is called before the first frame update
    void Start()
    {
		Button myButton = gameObject.GetComponent<Button>();
		// Needs a Button on the same object. Each click pastes into inputField.
		myButton.onClick.AddListener(() => {Clicky();});    
    }
	
	void Clicky()
	{
		string myCopy = CWClipboard.clipBoard;
		// Leading and trailing whitespace, including line breaks, is trimmed before it reaches the
		// field.
		inputField.text = myCopy.Trim();
	}
}
