/*
 * After a 0.4 second delay, reads the file at filePath and passes its path and text to
 * microscopeParserInternal.ConstructFileObject, then does the same for filePath2 when it is not
 * empty.
 */
using UnityEngine;

public class XStartParsing : MonoBehaviour {
    public string filePath = "";
    public string filePath2 = "";
    public MicroscopeParserInternal microscopeParserInternal;

    // Use this for initialization
    void Start () {
        Invoke("Start2", 0.4f); //so that slow things can get set up
	}

    public void Start2() {
        string fileText = MicroscopeParser.tools.readafile(filePath);
        print("filePath loaded: "+filePath);
        microscopeParserInternal.ConstructFileObject(filePath, fileText);
        if (filePath2 != "") {
            fileText = MicroscopeParser.tools.readafile(filePath2);
            print("filePath2 loaded: " + filePath2);
            microscopeParserInternal.ConstructFileObject(filePath2, fileText);
        }
    }
}
