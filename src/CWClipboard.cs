using UnityEngine;

public class CWClipboard
{
    //return or set the System Clipboard
    public static string clipBoard
    {
        // Reads and writes the OS clipboard text through GUIUtility.systemCopyBuffer.
        get { return (GUIUtility.systemCopyBuffer); }
        set { GUIUtility.systemCopyBuffer = value; }
    }
}
