/*
 * Captures the screen to a file when this object's BoundingBoxButton is touched, then briefly
 * shows a flash object. Start hides the flash and subscribes to onTouch. The handler starts a
 * coroutine that waits for the frame to finish, writes the screen under the persistent data path,
 * and increments a saved counter used in file names.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;


public class ScreenShotManager : MonoBehaviour
{

	private static ScreenShotManager instance;

	public static ScreenShotManager Instance
	{
		get
		{
			// Looks up the object named "ScreenShot" only on first access and caches it.
			if (instance == null)
			{
				instance = GameObject.Find("ScreenShot").GetComponent<ScreenShotManager>();
			}
            
			return instance;
		}
	}

	public void Init()
	{
	}

	public GameObject photoFlash;
	public BoundingBoxButton button;
	
    protected string mail = "yourfriendsmail@mail.com";
	
    void Start()
    {
		if (photoFlash == null)
		{
			photoFlash = GameObject.Find("PhotoFlash");
		}

		photoFlash.GetComponent<Renderer>().enabled = false;
		button = GetComponent<BoundingBoxButton>();
		
		button.onTouch += HandleButtononTouch;
    }
	
	void HandleButtononTouch (BoundingBoxButton _button)
	{
		SaveScreenShot();
	}
	
	public void SaveScreenShot()
    {
	    StartCoroutine(takeScreenShot());
    }
 
    protected IEnumerator takeScreenShot()
    {
        Debug.Log("SCREENSHOT");
        string myimgRoot = "Pony" + PlayerPrefs.GetInt("SavedScreenId", 0) + System.DateTime.Now.ToShortTimeString() + ".jpg";

        // Waits until rendering finishes, so ReadPixels reads the completed frame.
        yield return new WaitForEndOfFrame();
        string path = saveScreenshotToSDCard();

        photoFlash.GetComponent<Renderer>().enabled = true;
        // The file was named with the counter value from before this increment.
        PlayerPrefs.SetInt("SavedScreenId", PlayerPrefs.GetInt("SavedScreenId", 0) + 1);
        yield return new WaitForSeconds(0.2f);

        photoFlash.GetComponent<Renderer>().enabled = false;
	
    }
	
	
    private string saveScreenshotToSDCard()
    {

        // The texture only carries the pixels to encoding, so it is destroyed right after.
        Texture2D screenShotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenShotTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        var bytes = screenShotTexture.EncodeToPNG();
        Destroy(screenShotTexture);
        string filePath;

        filePath = Path.Combine(Application.persistentDataPath, "Pony" + PlayerPrefs.GetInt("SavedScreenId", 0) + System.DateTime.Now.ToShortTimeString() + ".jpg");
	
		File.WriteAllBytes(filePath, bytes);
		

		return filePath;
    }
	
	
    protected void SendFullScreen()
    {
    }
    
    protected string GetiOSDocumentsPath()
    {

        // Dropping five characters removes a trailing "/Data", for example turning
        // "/a/b/App.app/Data" into "/a/b/App.app". Cutting at the last slash then gives "/a/b", so
        // the result is "/a/b/Documents/".
        string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
        // Strip "/Data" from path
        path = path.Substring(0, path.LastIndexOf('/'));
        return path + "/Documents/";
    }


   protected string GetAndroidDocumentsPath()
    {
        return Application.persistentDataPath + "/Screenshots/";
    }
}
