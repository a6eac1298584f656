/*
 * Opens a file panel from a UI button and writes the chosen path back into an input field. The
 * panel starts at the field's text, or at the desktop when the field is empty. Start wires the
 * button to click, and the O key also opens the panel when alsoUseShortcut is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using PygmyMonkey.FileBrowser;

public class ChooseFile : MonoBehaviour{
    public string fileType = "";
    public string fileData = "";

    public string startPath = "";

    public string filePath = "";

    public InputField input;

    public bool alsoUseShortcut = false;

    public void click()
    {
        fileData = input.text;

        if (fileData == "") { 
            startPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }
        else{
            startPath = fileData;
        }

        // A cancel leaves the field unchanged; otherwise the selected path replaces its text.
        FileBrowser.OpenFilePanel("Open file Title", startPath, null, "Open", (bool canceled, string data) => {
            
            if (canceled) return;
            input.text = data;

        });
    }


    void Update(){
        if(alsoUseShortcut && Input.GetKeyDown(KeyCode.O)){
            click();
        }
    }

    void Start(){
        // Deactivating the object on the Linux player also stops Update, so the O shortcut is off
        // there too.
        if (Application.platform == RuntimePlatform.LinuxPlayer)
        {
            this.gameObject.SetActive(false);            
        }

        this.gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            this.click();
        });
    }
}
