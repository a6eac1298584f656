/*
 * Each Fire1 release flips hideCursor, then hides and locks the cursor when it is true, or shows
 * and frees it when it is false.
 */
using UnityEngine;

// toggle cursor visibility and lock on click
public class ClickToHideCursor: MonoBehaviour
{
	public bool hideCursor;
	void Start ()
	{
	}

	void Update()
	{



		if (Input.GetButtonUp("Fire1")){


			hideCursor = !hideCursor;
			Cursor.visible = !hideCursor;
			if (hideCursor == false) {
					Cursor.lockState = CursorLockMode.None;
			} else {
					Cursor.lockState = CursorLockMode.Locked;
			}


		}
	}
}
