/*
 * Shows a label on a TextMesh and stores the full path it stands for. It hides its line mesh when
 * it has no parent, and updateLines forwards to that mesh.
 */
using UnityEngine;

public class PositionDisplay : MonoBehaviour
{
    public TextMesh theText;
    public CWLineMesh meLines;

    public string filePath;

    public void SetText(string whatNow, string fullPath){
        filePath = fullPath;
        theText.text = whatNow;
        if(transform.parent == null)
            meLines.gameObject.SetActive(false);

    }

    public void updateLines(){
        meLines.updateLineUpFromGoals();
    }
}
