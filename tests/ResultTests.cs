/*
 * Checks what happens around a finished or running race. Sharing writes a PNG of the watermarked
 * screen and logs the share call. A returning player is asked to rate the game, a restart resets
 * the runner, and the S key saves a screenshot.
 */
using System.IO;
using System.Linq;
using BigGustave;
using UnityEngine;
using Xunit;

/// <summary>
/// Sharing the result, the rating prompt, a restart during a run and the screenshot key.
/// </summary>
public class ResultTests : GameTest
{
    [Fact]
    public void ShareWritesTheWatermarkedScreenAsPngAndHandsItToTheShareBridge()
    {
        Start();
        Texture2D mark = Singleton<Share>.Instance.watermark;
        // A solid red watermark makes its pixels easy to pick out in the saved PNG by their red
        // channel.
        mark.SetPixels(Enumerable.Repeat(new Color(1, 0, 0, 1), mark.width * mark.height).ToArray());
        Race();
        string time = Text("ResultText");
        Run("send ResultWindow(Clone) Share", "wait 0.5");
        string png = DataFile("HurdlesResult.png");
        // The share text spells out the unit, turning "12.34 s" into "12.34 seconds".
        Assert.Contains("Share.LaunchShare(Share Result, I achieved " + time.Replace(" s", " seconds") + " in Hurdles Masters., " + png, Log);
        Png image = Png.Open(File.ReadAllBytes(png));
        Assert.Equal((1280, 720), (image.Width, image.Height));
        Assert.Equal(255, image.GetPixel(20, 700).R);   // 15 px in from the bottom-left corner
        Assert.Equal(0, image.GetPixel(100, 700).R);
        // The watermark text object is gone again once the share is done.
        Assert.Null(GameObject.Find("WatermarkText"));
    }

    [Fact]
    public void FifthRunOfAReturningPlayerAsksForRatingThenRestarts()
    {
        // Seeds a version 1 save so the player counts as returning. Five starts, each ended with
        // Escape, come before the raced run.
        Prefs = "s\tPrefsVersion\t1\ni\tGSC\t3\n";
        Start();
        for (int i = 0; i < 5; i++) {
            Run("key Return", "wait 0.5", "key Escape", "wait 0.1");
        }
        Race();
        Run("send ResultWindow(Clone) Continue", "wait 0.5");
        Assert.Contains("window RateWindow(Clone)", Screen);
        Run("send RateWindow(Clone) Rate", "wait 0.1");
        Assert.Contains("OpenURL: market://details?id=com.selsaren.hurdles", Log);
        Assert.DoesNotContain("RateWindow", Screen);
        Assert.Contains("phase Waiting", Screen);
    }

    [Fact]
    public void RestartButtonAndEscapeRestartARun()
    {
        Start();
        foreach (string restart in new[] { "click RestartButton", "key Escape" }) {
            Run("key Return", "wait 2.6", "key LeftArrow", "wait 0.02", "key RightArrow", "wait 1");
            Assert.Contains("phase Performing", Screen);
            Run(restart, "wait 0.1");
            // Either way of restarting puts the runner back at 0.
            Assert.Contains("runner x 0.00 ", Screen);
            Assert.Contains("phase Waiting", Screen);
        }
    }

    [Fact]
    public void KeySSavesAScreenshot()
    {
        Start();
        Run("wait 0.1", "key S");
        Assert.True(File.Exists(DataFile("screenshot.png")));
    }
}
