/*
 * Sends the configured message to the target object when xMouseDown is called.
 */
using UnityEngine;

public class ClickMeTrigger : MonoBehaviour
{
	public string messageToSend = "";
	public GameObject targetObject;
	
	void xMouseDown()
	{
		targetObject.SendMessage (messageToSend);
	}
}
