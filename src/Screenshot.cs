/*
 * Captures the screen into a JPEG once the current frame has rendered, saves it to the device
 * gallery through NativeGallery under a timestamped name, and keeps the bytes and name in public
 * fields. TakeScreenshot starts the coroutine. Listeners of ScreenshotTaken and the optional
 * callback run one frame after the save. ClearLastScreenshotTextureData drops the kept bytes and
 * name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Screenshot : MonoBehaviour
{
    public delegate void ScreenshotTakenHandler();

    public event ScreenshotTakenHandler ScreenshotTaken;

    public byte[] lastScreenshotTextureData;
    public string lastScreenshotFileName;

    static System.Action abl;

    public void TakeScreenshot(System.Action onCompleteAction = null)
    {
        // A do-nothing default lets the coroutine call the callback without a null check.
        if (onCompleteAction == null) onCompleteAction = () => { };

        StartCoroutine("CaptureScreenshot", onCompleteAction);
    }

    System.Collections.IEnumerator CaptureScreenshot(System.Action onCompleteAction)
    {
        // ReadPixels needs the finished frame, so the capture waits until rendering ends.
        yield return new WaitForEndOfFrame();

        string myFilename = "Screenshot " + DateTime.Now.ToString("dd-MM-yyyy_HH-mm-ss") + ".jpg";

        Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);

        screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply();

        lastScreenshotTextureData = screenTexture.EncodeToJPG();
        Destroy(screenTexture);

        NativeGallery.SaveToGallery(lastScreenshotTextureData, Application.productName, myFilename, true);
        lastScreenshotFileName = myFilename;
        
        yield return null;

        if (ScreenshotTaken != null) ScreenshotTaken();
        onCompleteAction();
    }

    public void ClearLastScreenshotTextureData()
    {
        lastScreenshotTextureData = null;
        lastScreenshotFileName = null;
    }
}
