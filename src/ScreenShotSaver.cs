/*
 * Captures the current screen as a JPEG and writes it to disk; Awake stores this component in a
 * static instance so other code can trigger TakeScreenshot through it.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ScreenShotSaver : MonoBehaviour
{
    public static ScreenShotSaver instance;
	void Awake()
	{
		instance = this;
	}
	public void TakeScreenshot()
	{
		Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
		screenTexture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);

		screenTexture.Apply();
		byte[] byteTexture = screenTexture.EncodeToJPG();
		Destroy(screenTexture);
	
		
		string Screenshot_name = DateTime.Now.ToString("yyyy_MMMMM_dd_HHmmss") + ".jpg";
		
		
        string SaveLoc = Application.persistentDataPath;

        // On Android this swaps the app's private data folder for the device camera folder; where
        // the substring is absent, the path is left unchanged.
        SaveLoc = SaveLoc.Replace("Android/data/com.testcompany.shiprepair/files", "DCIM/Camera");

        if (!Directory.Exists(SaveLoc))
		{
			Directory.CreateDirectory(SaveLoc);
			Debug.Log("Directory created @" + SaveLoc);
		}
		
		File.WriteAllBytes(SaveLoc + "/" + Screenshot_name, byteTexture);
		
		Debug.Log("Screenshot saved to " + SaveLoc);
	}	
}
