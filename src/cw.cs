/*
 * Static input and picking helpers. The mouse helpers report the "Fire1" button as pressed this
 * frame, held, or released this frame. The arrow helpers report whether each arrow key is held,
 * and mousewheel returns this frame's scroll delta. Each spelling variant only forwards to the
 * all-lowercase method, so behaviour is changed there. The ClickedOn methods cast a ray from the
 * mouse position through a camera and return the nearest hit.
 */
using UnityEngine;

public class cw : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// No one can agree properly on how capitalization works
    /// These things are all variations of each other
    /// </summary>
    public static bool MouseDown()
    {
        return mousedown();
    }

    public static bool Mousedown()
    {
        return mousedown();
    }

    public static bool mouseDown()
    {
        return mousedown();
    }

    /// <summary>
    /// True only on the frame the button goes down, whereas mousestilldown stays true for every
    /// frame it is held.
    /// </summary>
    public static bool mousedown()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            return true;
        }
        return false;
    }

    public static bool MouseStillDown()
    {
        return mousestilldown();
    }

    public static bool Mousestilldown()
    {
        return mousestilldown();
    }

    public static bool mouseStillDown()
    {
        return mousestilldown();
    }

    public static bool mousestilldown()
    {
        if (Input.GetButton("Fire1"))
        {
            return true;
        }
        return false;
    }

    public static bool MouseUp()
    {
        return mouseup();
    }

    public static bool mouseUp()
    {
        return mouseup();
    }

    public static bool Mouseup()
    {
        return mouseup();
    }

    public static bool mouseup()
    {
        if (Input.GetButtonUp("Fire1"))
        {
            return true;
        }
        return false;
    }

    public static Vector2 mousewheel()
    {
        return Input.mouseScrollDelta;
    }

    public static bool ArrowKeyRight()
    {
        return arrowkeyright();
    }

    public static bool Arrowkeyright()
    {
        return arrowkeyright();
    }

    public static bool arrowKeyRight()
    {
        return arrowkeyright();
    }

    public static bool arrowkeyright()
    {
        return Input.GetKey(KeyCode.RightArrow);
    }

    public static bool ArrowKeyLeft()
    {
        return arrowkeyleft();
    }

    public static bool Arrowkeyleft()
    {
        return arrowkeyleft();
    }

    public static bool arrowKeyLeft()
    {
        return arrowkeyleft();
    }

    public static bool arrowkeyleft()
    {
        return Input.GetKey(KeyCode.LeftArrow);
    }

    public static bool ArrowKeyUp()
    {
        return arrowkeyup();
    }

    public static bool Arrowkeyup()
    {
        return arrowkeyup();
    }

    public static bool arrowKeyUp()
    {
        return arrowkeyup();
    }

    public static bool arrowkeyup()
    {
        return Input.GetKey(KeyCode.UpArrow);
    }

    public static bool ArrowKeyDown()
    {
        return arrowkeydown();
    }

    public static bool Arrowkeydown()
    {
        return arrowkeydown();
    }

    public static bool arrowKeyDown()
    {
        return arrowkeydown();
    }

    public static bool arrowkeydown()
    {
        return Input.GetKey(KeyCode.DownArrow);
    }



    /// <summary>
    /// Returns the closest object among all ray hits, or null when nothing is hit. RaycastAll
    /// results are not guaranteed to be in distance order, so the loop keeps the minimum.
    /// </summary>
    public static GameObject ClickedOnObject(Camera cam)
    {
        GameObject whereTo = null;

        RaycastHit[] raycastAllHits = Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition));
        float closestDist = Mathf.Infinity;
        if (raycastAllHits.Length > 0)
        {
            for (int i = 0; i < raycastAllHits.Length; i++)
            {
                if (raycastAllHits[i].distance < closestDist)
                {
                    closestDist = raycastAllHits[i].distance;
                    whereTo = raycastAllHits[i].transform.gameObject;
                }
            }
        }

        return whereTo;
    }

    public static GameObject ClickedOnObject(Camera cam, string tag)
    {
        GameObject whereTo = null;

        RaycastHit[] raycastAllHits = Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition));
        float closestDist = Mathf.Infinity;
        if (raycastAllHits.Length > 0)
        {
            for (int i = 0; i < raycastAllHits.Length; i++)
            {
                // The hit's tag only has to be a substring of the tag argument, so one string can
                // accept several tags, e.g. "Node File" accepts objects tagged Node or File.
                if (tag.Contains(raycastAllHits[i].transform.gameObject.tag) && raycastAllHits[i].distance < closestDist)
                {
                    closestDist = raycastAllHits[i].distance;
                    whereTo = raycastAllHits[i].transform.gameObject;
                }
            }
        }

        return whereTo;
    }

    /// <summary>
    /// Returns the world point of the nearest hit whose tag equals tag exactly. It returns the zero
    /// vector when there is none, so a caller can't tell no hit from a hit at the origin.
    /// </summary>
    public static Vector3 ClickedOnPoint(Camera cam, string tag)
    {
        Vector3 whereTo = new Vector3(0, 0, 0);

        RaycastHit[] raycastAllHits = Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition));
        float closestDist = Mathf.Infinity;
        if (raycastAllHits.Length > 0)
        {
            for (int i = 0; i < raycastAllHits.Length; i++)
            {
                if (raycastAllHits[i].transform.gameObject.tag == tag && raycastAllHits[i].distance < closestDist)
                {
                    closestDist = raycastAllHits[i].distance;
                    whereTo = raycastAllHits[i].point;
                }
            }
        }

        return whereTo;
    }


}
