/*
 * Shows the stored RegistrationParserMax preference, 10 if unset, in this object's Text each time
 * it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class FileParseLimit : MonoBehaviour
{
    void OnEnable()
    {
        int limit = PlayerPrefs.GetInt("RegistrationParserMax", 10);
        Text myText = GetComponent<Text>();
        myText.text = "Current File Parse Limit: " + limit;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
