using UnityEngine;
using UnityEngine.UI;

public class AutoVersion : MonoBehaviour
{
    Text thisSign;
    // Start is called before the first frame update
    void Start()
    {
        // Needs a Text on the same object; its label shows Application.version.
        thisSign = GetComponent<Text>();
        thisSign.text = "CodeWalker Build# " + Application.version;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
