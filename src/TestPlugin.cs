using System.Runtime.InteropServices;
using UnityEngine;

public class TestPlugin : MonoBehaviour
{
    /// <summary>
    /// Native CodeWalkerParser entry point, called with the cdecl convention; both paths are passed
    /// as strings.
    /// </summary>
    [DllImport ("CodeWalkerParser", CallingConvention = CallingConvention.Cdecl)]
    public extern static System.IntPtr parseAllFiles(string input, string finalPath);
    // Start is called before the first frame update
    void Start()
    {
        string fileOne = "/Users/cylemex/Desktop/TestFiles/Simplest.cs";
        string fileTwo = "/Users/cylemex/Desktop/TestFiles/results.txt";
        // The returned pointer is discarded, so nothing it points to is read or released here.
        parseAllFiles(fileOne, fileTwo);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
