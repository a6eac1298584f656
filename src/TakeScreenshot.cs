/*
 * Saves PNG screenshots into a CodeWalkerFiles folder under the user's Documents folder, named by
 * seconds since startup. The button on the same GameObject calls Screenshot4. It renders myCamera
 * into a temporary render texture at twice the screen size, reads that into a Texture2D, writes
 * the file, then resets the camera and the active texture and destroys both temporaries.
 * Screenshot captures the screen through ScreenCapture. Screenshot2 renders into the assigned
 * renderTexture and restores the active texture that was there before. Screenshot3 works like
 * Screenshot4 but at screen size.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class TakeScreenshot : MonoBehaviour
{
    public RenderTexture renderTexture;
    public Camera myCamera; //Miniature viewing camera
    // Start is called before the first frame update
    void Start()
    {
        // A Button must be on this GameObject, since GetComponent's result is used directly.
        gameObject.GetComponent<Button>().onClick.AddListener(() => { Screenshot4(); });
    }

    void Screenshot()
    {
        
        string outerDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        string mid_dir = Path.DirectorySeparatorChar.ToString();
        string inner_dir = "CodeWalkerFiles";
        string theDirectory = outerDir + mid_dir + inner_dir + Path.DirectorySeparatorChar;
        // The file name comes from the float seconds since startup, such as '12.34567
        // screenshot.png'.
        ScreenCapture.CaptureScreenshot(theDirectory + Time.realtimeSinceStartup + " screenshot.png");
    }


    public void Screenshot2()
    {
         myCamera.targetTexture = renderTexture;
         myCamera.Render();
         RenderTexture previousActive = RenderTexture.active;
         // ReadPixels reads from RenderTexture.active, so the render texture has to be active
         // before the read. The previous active texture is put back at the end.
         RenderTexture.active = renderTexture;
         Texture2D virtualPhoto = new Texture2D(renderTexture.width, renderTexture.height);
         virtualPhoto.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
         virtualPhoto.Apply();

        string outerDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        string mid_dir = Path.DirectorySeparatorChar.ToString();
        string inner_dir = "CodeWalkerFiles";
        string theDirectory = outerDir + mid_dir + inner_dir + Path.DirectorySeparatorChar;

         System.IO.File.WriteAllBytes(theDirectory + Time.realtimeSinceStartup + " screenshot.png", virtualPhoto.EncodeToPNG());
        // Clearing targetTexture sends myCamera's output back to the screen.
        myCamera.targetTexture = null;
        RenderTexture.active = previousActive;
        Destroy(virtualPhoto);

        Debug.Log("Screenshot saved.");
    }

    public void Screenshot3()
    {
        int resWidth = Screen.width; int resHeight = Screen.height;

        RenderTexture thisWonderfulTexture = new RenderTexture(resWidth, resHeight, 24);

        myCamera.targetTexture = thisWonderfulTexture;
        Texture2D virtualPhoto = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

        myCamera.Render();
        RenderTexture.active = thisWonderfulTexture;

        virtualPhoto.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);

        string outerDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        string mid_dir = Path.DirectorySeparatorChar.ToString();
        string inner_dir = "CodeWalkerFiles";
        string theDirectory = outerDir + mid_dir + inner_dir + Path.DirectorySeparatorChar;
        System.IO.File.WriteAllBytes(theDirectory + Time.realtimeSinceStartup + " screenshot.png", virtualPhoto.EncodeToPNG());
        myCamera.targetTexture = null;
        RenderTexture.active = null;
       
        // The temporary render texture and photo are destroyed after each shot.
        Destroy(thisWonderfulTexture);
        Destroy(virtualPhoto);

    }

    public void Screenshot4()
    {
        // The size is doubled in each direction: a 1920x1080 screen gives a 3840x2160 image, four
        // times the pixels.
        int resWidth = Screen.width*2; int resHeight = Screen.height*2;

        // A 24-bit depth buffer lets the camera render with depth testing.
        RenderTexture thisWonderfulTexture = new RenderTexture(resWidth, resHeight, 24);

        myCamera.targetTexture = thisWonderfulTexture;
        Texture2D virtualPhoto = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);

        myCamera.Render();
        RenderTexture.active = thisWonderfulTexture;
        virtualPhoto.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);

        string outerDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        string mid_dir = Path.DirectorySeparatorChar.ToString();
        string inner_dir = "CodeWalkerFiles";
        string theDirectory = outerDir + mid_dir + inner_dir + Path.DirectorySeparatorChar;
        // CodeWalkerFiles must already exist; if it does not, WriteAllBytes throws
        // DirectoryNotFoundException.
        System.IO.File.WriteAllBytes(theDirectory + Time.realtimeSinceStartup + " screenshot.png", virtualPhoto.EncodeToPNG());
        myCamera.targetTexture = null;
        // The camera and the active slot are cleared before the destroy calls, so neither is left
        // pointing at a destroyed texture.
        RenderTexture.active = null;
       
        Destroy(thisWonderfulTexture);
        Destroy(virtualPhoto);

    }
}
