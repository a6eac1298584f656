/*
 * Pressing Return while this object is selected in the EventSystem clicks the assigned button and
 * then clears the selection. Start only warns when no button is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CWUI_InputFieldButtonClick : MonoBehaviour
{
    public Button myButton;

	private void Start()
	{
		if(myButton == null)
		{
			print("<color=yellow>Warning: CW Field '" + gameObject.name + "' has no assigned button!</color>");
		}
	}

	void Update()
    {
		if (myButton != null && Input.GetKeyDown(KeyCode.Return) && EventSystem.current.currentSelectedGameObject == this.gameObject)
		{
			myButton.onClick.Invoke();
			EventSystem.current.SetSelectedGameObject(null);
		}
    }
}
