using System.Runtime.InteropServices;
using UnityEngine;

public class TestPlugin : MonoBehaviour
{
    /// <summary>
    /// Parses one file with the scene's C-family parser and writes its JSON to finalPath; the
    /// pointer returned is null.
    /// </summary>
    public static System.IntPtr parseAllFiles(string input, string finalPath)
    {
        MicroscopeParser.tools.writeafile(finalPath, Marshal.PtrToStringAnsi(FindObjectOfType<MicroscopeParserInternal>().ParseCPP(input, "")), true);
        MicroscopeParserInternal.CleanupCPP();
        return System.IntPtr.Zero;
    }
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
