using UnityEngine;
using UnityEngine.UI;

public class CWPasteInField : MonoBehaviour
{
	public InputField inputField;
    // Start is called before the first frame update
    void Start()
    {
		// Needs a Button on the same object. Each click pastes into inputField.
		gameObject.GetComponent<Button>().onClick.AddListener(() => {Clicky();});    
    }
	
	void Clicky()
	{
		// Leading and trailing whitespace, including line breaks, is trimmed before it reaches the
		// field.
		inputField.text = CWClipboard.clipBoard.Trim();
	}
}
