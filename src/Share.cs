/*
 * Captures the screen into a texture, optionally blends a watermark into its lower-left corner,
 * saves it as PNG and hands the file path to an Android share bridge. CaptureScreenshot waits up
 * to 5 seconds for a capture already in progress, then enables the component and sets
 * takeScreenshot. On the next LateUpdate the capture coroutine starts. On the LateUpdate after
 * that, the component disables itself and notifies GameManager. ShareScreenshot needs a stored
 * capture, and it destroys that capture after use.
 */
using System.Collections;
using UnityEngine;

public class Share : Singleton<Share> {

	public Texture2D watermark;
    public bool takeScreenshot;
    public int freezeFrame;
    public bool resumeGame;
    public bool makeWatermark = true;
    
    private Texture2D screenshotTexture;
    private bool screenshotStored = false;
    
    private bool screenshotInProgress;

    private int textureWidth;
    private int textureHeight;
    private byte[] jpgBytes;

    private void Awake() {
        if (makeWatermark && watermark == null) {
            Debug.LogError("Watermark not set.");
        }
        // The texture size is fixed at Awake from the screen size. Later captures use these
        // dimensions.
        textureWidth = Screen.width;
        textureHeight = Screen.height;
        screenshotStored = false;
    }
    
    public void ShareScreenshot(string shareTitle, string subject, string bodytext) {

        string screenshotName = "HurdlesResult.png";

        string dataPath = Application.persistentDataPath;
        string path = dataPath + "/" + screenshotName;

        Texture2D theTexture = null;
        if (screenshotTexture == null)
        {
            Debug.LogError("Screenshot texture is null");
            return;
        }
        else
        {
            theTexture = screenshotTexture;
        }

        if (makeWatermark && watermark != null)
        {
            int origWatermarkWidth = watermark.width;
            int origWatermarkHeight = watermark.height;

            // The watermark width is inversely proportional to the screen height, capped at the
            // watermark's own width, and kept square. For example, a height of 1080 gives 129600 /
            // 1080 = 120 pixels.
            int newWatermarkWidth = 129600 / textureHeight;
            if (newWatermarkWidth > origWatermarkWidth)
            {
                newWatermarkWidth = origWatermarkWidth;
            }
            int newWatermarkHeight = newWatermarkWidth;

            Texture2D scaledWatermark = watermark;
            if (newWatermarkWidth != origWatermarkWidth || newWatermarkHeight != origWatermarkHeight)
            {
                scaledWatermark = ScaleTexture(watermark, newWatermarkWidth, newWatermarkHeight);
            }

            Color[] watermarkPixels = scaledWatermark.GetPixels(0, 0, newWatermarkWidth, newWatermarkHeight);
            if (scaledWatermark != watermark)
            {
                // Only the scaled copy is destroyed. Its pixels have already been read, and the
                // original watermark asset is kept.
                Destroy(scaledWatermark);
            }
            int startX = 15;
            int startY = 15;
            Color[] origPixels = theTexture.GetPixels(startX, startY, newWatermarkWidth, newWatermarkHeight);

            // Both pixel arrays cover the same newWatermarkWidth by newWatermarkHeight block 15
            // pixels in from the corner. Each pixel is blended toward the watermark by the
            // watermark's alpha, so fully transparent pixels leave the screenshot unchanged.
            for (int i = 0; i < origPixels.Length; i++)
            {
                float targetA = watermarkPixels[i].a;
                origPixels[i] = Color.Lerp(origPixels[i], watermarkPixels[i], targetA);
            }
            theTexture.SetPixels(startX, startY, newWatermarkWidth, newWatermarkHeight, origPixels);
        }

        byte[] pngBytes = theTexture.EncodeToPNG();

        System.IO.File.WriteAllBytes(path, pngBytes);
        
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject bridge = new AndroidJavaObject("com.selsaren.share.Share", currentActivity);
        bridge.Call("LaunchShare", shareTitle, subject, path, bodytext);
        
        // The capture is destroyed after sharing, so each share needs a new CaptureScreenshot.
        Destroy(screenshotTexture);
        screenshotTexture = null;
    }

    private IEnumerator CaptureScreenshotRoutine()
    {
        // Allow UI updates etc complete
        yield return new WaitForEndOfFrame();

        if (screenshotTexture != null)
        {
            Destroy(screenshotTexture);
            screenshotTexture = null;
        }

        screenshotTexture = new Texture2D(textureWidth, textureHeight, TextureFormat.RGB24, false);
        screenshotTexture.name = "HurdlesResult";
        screenshotTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        yield return true;
        screenshotTexture.Apply();
    }

    private void LateUpdate()
    {
        if (takeScreenshot)
        {
            // Clearing takeScreenshot and setting resumeGame makes the next LateUpdate run the
            // completion branch.
            StartCoroutine(CaptureScreenshotRoutine());
            takeScreenshot = false;
            resumeGame = true;
        }
        else if (resumeGame)
        {
            resumeGame = false;
            enabled = false;
            screenshotInProgress = false;
            Singleton<GameManager>.Instance.ShareResultsScreenshotCompleted();
        }
    }

    public void CaptureScreenshot() {
        StartCoroutine(DoCaptureScreenshot());
    }

    
    private IEnumerator DoCaptureScreenshot() {
        // Allow until capture screenshot is done before starting a new one
        float maxWaitTime = 5; // secs
        float startTime = Time.realtimeSinceStartup;
        // The wait polls once per frame in real time, so it is not affected by time scale. After 5
        // seconds it goes ahead even if the earlier capture has not finished.
        while (screenshotInProgress)
        {
            yield return true;
            if (Time.realtimeSinceStartup - startTime > maxWaitTime)
            {
                Debug.LogError("Capture screenshot exceeds max waiting time, continuing anyway.");
                break;
            }
        }
        screenshotInProgress = true;
        enabled = true;

        takeScreenshot = true;
        resumeGame = false;
        freezeFrame = Time.frameCount;
    }

    public bool IsTakingScreenshot() {
        return takeScreenshot;
    }
    

    private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight, Texture2D result = null)
    {
        // A zero size returns the source unchanged. The caller then skips destroying it, because
        // the result equals the watermark.
        if (targetWidth == 0 || targetHeight == 0)
        {
            Debug.LogError("invalid scale size");
            return source;
        }
        if (result == null)
        {
            result = new Texture2D(targetWidth, targetHeight, source.format, true);
            result.name = "scaled-sharetexture";
        }

        Color[] rpixels = result.GetPixels(0);
        // The two factors simplify to 1 / targetWidth and 1 / targetHeight. Pixel index px maps to
        // column px % targetWidth and row px / targetWidth. For example, with a width of 120, px
        // 245 samples UV (5/120, 2/120).
        float incX = (1f / source.width) * ((float)source.width / targetWidth);
        float incY = (1f / source.height) * ((float)source.height / targetHeight);
        for (int px = 0; px < rpixels.Length; px++)
        {
            rpixels[px] = source.GetPixelBilinear(
                incX * ((float)px % targetWidth),
                incY * Mathf.Floor((float)(px / targetWidth))
            );
        }

        result.SetPixels(rpixels, 0);
        result.Apply();

        return result;
    }

    public void LaunchFacebook()
    {
        string fbId = "YOUR_FACEBOOK_PAGE_ID";
        string userName = "examplepage";

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject bridge = new AndroidJavaObject("com.selsaren.share.Share", currentActivity);
        // Calls the Android bridge's "LaunchFacebook" method with the page user name and ID set
        // just above.
        bridge.Call("LaunchFacebook", userName, fbId);
    }

    public bool SharingEnabled()
    {
        return true;
    }
}
