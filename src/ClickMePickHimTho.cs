using UnityEngine;

public class ClickMePickHimTho : MonoBehaviour
{
    public SimpleNode PickHimInstead;

    void Start()
    {
    }

    /// <summary>
    /// Moves the selection cursor 1 unit along z from this object and selects PickHimInstead rather
    /// than this object. Does nothing without an object tagged SelectionCursor.
    /// </summary>
    void xMouseDown()
    {
        GameObject cursor2 = GameObject.FindWithTag("SelectionCursor");
        if (cursor2 == null) return;
        cursor2.transform.position = transform.position + new Vector3(0f, 0f, 1f);
        Selection selection = cursor2.GetComponent<Selection>();
        if (selection != null)
        {
            selection.lockOntoObject(transform);
            selection.setSelection3D(PickHimInstead);
        }
    }
}
