/*
 * Stands in for PickHimInstead when clicked. xMouseDown moves the "SelectionCursor" object one
 * unit along z from here, locks its Selection onto this transform, and selects the SimpleNode
 * instead.
 */
using UnityEngine;

public class ClickMePickHimTho : MonoBehaviour
{
    public SimpleNode PickHimInstead;

    void Start()
    {
    }

    void xMouseDown()
    {
        GameObject cursor = GameObject.FindWithTag("SelectionCursor");
        if (cursor == null) return;
        cursor.transform.position = transform.position + new Vector3(0f, 0f, 1f);
        Selection selection = cursor.GetComponent<Selection>();
        if (selection != null)
        {
            selection.lockOntoObject(transform);
            selection.setSelection3D(PickHimInstead);
        }
    }
}
