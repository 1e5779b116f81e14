/*
 * Shares an image through an Android send intent. Share starts a coroutine that waits for the end
 * of the frame, writes the bytes of the Resources text asset named test to a timestamped .png file
 * in persistent storage, and, outside the editor, builds an ACTION_SEND intent through the Java
 * bridge and starts it from Unity's current activity.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShareImage : MonoBehaviour
{
    public void Share()
    {
        StartCoroutine(ShareScreenshot());
    }

    IEnumerator ShareScreenshot()
    {
        // Waiting for the end of the frame lets rendering finish before the work below runs.
        yield return new WaitForEndOfFrame();               
        Texture2D screenTexture = new Texture2D(1080, 1080, TextureFormat.RGB24, true);  //1080x1080!
        screenTexture.Apply();
        Destroy(screenTexture);

        byte[] dataToSave = Resources.Load<TextAsset>("test").bytes;
        // The file is named by the time down to the second, so two shares in the same second use
        // the same path and the later write overwrites the earlier one.
        string destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");

        Debug.Log(destination);
        File.WriteAllBytes(destination, dataToSave);

        if (!Application.isEditor)
        {
            string shareText = ":)\n";
            string gameLink = "Download the game on play store at \nhttps://play.google.com/store/apps/details?id=com.renvefen.catapult&hl=en";
            string subject = "Cat-A-Pult";
    
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            // setAction and putExtra return the intent itself, hence Call<AndroidJavaObject>; the
            // returned objects are discarded.
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            // The saved path becomes a file URI that is attached as the intent's stream extra.
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText + gameLink);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            // The intent is started from Unity's current activity, read as a static field of
            // UnityPlayer.
            currentActivity.Call("startActivity", intentObject);
        }
    }
}
