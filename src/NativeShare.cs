/*
 * Shares a screenshot of the game through the Android share sheet. Share() fills messageFormat
 * with the product name and passes it to Share(string). That method starts a coroutine that
 * requests a screenshot file and waits for the end of the frame. It then calls the five-argument
 * Share, which builds an ACTION_SEND intent through JNI and opens a chooser from Unity's current
 * activity.
 */
using UnityEngine;
using System.Collections;
using OG;

public class NativeShare : MonoBehaviour
{
    const string SCREENSHOT_FILE_NAME = "screenshot.png";

    /// <summary>
    /// {0} is replaced with Application.productName. For a product named "Racer", the message is
    /// "Download now! Mobile game Racer".
    /// </summary>
    public string messageFormat = "Download now! Mobile game {0}";
    [Space]
    public string chooserTitle = "Share with...";

    public void Share(string shareText)
    {
        // On mobile, CaptureScreenshot writes a bare file name under persistentDataPath, so this
        // path points at the file the coroutine produces.
        string imageFilePath = Application.persistentDataPath + "/" + SCREENSHOT_FILE_NAME;
        StartCoroutine(MakeScreenShot(SCREENSHOT_FILE_NAME, () =>
            Share(shareText, imageFilePath, AdsSettingsV2.Instance.AppMarketURL, Application.productName, chooserTitle)));
    }

    /// <summary>
    /// Attaches the image as EXTRA_STREAM with the image/png type. The text extra is shareText and
    /// url joined by a newline.
    /// </summary>
    public void Share(string shareText, string imagePath, string url, string subject = "", string chooserTitle = "Share")
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
        intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uri = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);

        intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uri);
        intent.Call<AndroidJavaObject>("setType", "image/png");
        intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);

        string message = shareText + "\n" + url;
        intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        // Wrapping the intent in a chooser makes the user pick the target app, with chooserTitle
        // as the heading.
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, chooserTitle);
        currentActivity.Call("startActivity", chooser);
    }

    public void Share()
    {
        Share(string.Format(messageFormat, Application.productName));
    }

    delegate void ScreenShotCaptureDelegate();

    /// <summary>
    /// Waits until the end of the frame in which the capture was requested before invoking the
    /// callback. The callback may be null, in which case only the capture happens.
    /// </summary>
    IEnumerator MakeScreenShot(string fileName, ScreenShotCaptureDelegate onScreenShotCaptured)
    {
        Application.CaptureScreenshot(fileName);
        yield return new WaitForEndOfFrame();
        if (onScreenShotCaptured != null)
        {
            onScreenShotCaptured();
        }
    }
}
