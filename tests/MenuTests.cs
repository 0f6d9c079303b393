/*
 * Walks the game menu and its child windows: settings, control layout, game info, country choice
 * and Super Skill info. Input goes in as button messages, keys, clicks, drags and taps. The tests
 * then check the windows on Screen, URLs and sounds in Log, the saved prefs and
 * Engine.QuitRequested. Most steps wait 0.5 s after an input before asserting. A window replacing
 * another is checked by the old window's clone name vanishing from Screen.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Screen lists each open window as "window" plus its name, so this text marks the game menu as
    /// open.
    /// </summary>
    const string Menu = "window GameMenuWindow(Clone)";

    [Fact]
    public void GameMenuOpensItsWindowsLinksExitsAndContinues()
    {
        Start();
        Run("wait 1");
        // Each of the three keys must close the menu and bring the jump button back.
        foreach (string key in new[] { "Escape", "Space", "Return" }) {
            Run("key Escape", "wait 0.5");
            Assert.Contains(Menu, Screen);
            Assert.Null(GameObject.Find("ThrowButton"));
            Run("key " + key, "wait 0.5");
            Assert.DoesNotContain("window", Screen);
            Assert.NotNull(GameObject.Find("ThrowButton"));
            // Space or Return may also start a run, and Escape during a run restarts it rather
            // than opening the menu. The run is therefore reset to Waiting before the next pass.
            if (Phase != PlayerControl.PerformPhase.Waiting) {
                Run("click RestartButton", "wait 0.1");
            }
        }
        Run("click GameMenuButton", "wait 0.5", "send GameMenuWindow(Clone) SelsarenGames");
        Assert.Contains("OpenURL: market://search?q=pub:Selsaren", Log);
        Run("send GameMenuWindow(Clone) Settings", "wait 0.5");
        Assert.DoesNotContain(Menu, Screen);
        Assert.Contains("window SettingsWindow(Clone)", Screen);
        // After two Escapes the game menu must be open again, since the next message goes to it.
        Run("key Escape", "wait 0.5", "key Escape", "wait 0.5", "send GameMenuWindow(Clone) GameInfo", "wait 0.5");
        Assert.Contains("window GameInfoWindow(Clone)", Screen);
        Run("key Escape", "wait 0.5", "key Escape", "wait 0.5", "send GameMenuWindow(Clone) ExitGame");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void SettingsMuteSoundsAdjustControlsLogOutAndExit()
    {
        // Matches a sound log line whose volume is anything but exactly 0 at the line end. "volume
        // 0" fails and "volume 0.5" matches, as the lookahead only rejects a 0 followed by the end
        // of the line.
        Regex audible = new Regex(@"Sound: .* volume (?!0$)", RegexOptions.Multiline);
        Start();
        SignIn("{\"id\":\"42\",\"name\":\"Ann Example\",\"hometown\":{\"name\":\"Oulu, Finland\"}}");
        Run("key Escape", "wait 0.5", "send GameMenuWindow(Clone) Settings", "wait 0.5", "send SettingsWindow(Clone) ToggleSounds", "key Escape", "wait 0.5");
        // Only sounds logged after muting are checked. Return starts a run whose start sounds must
        // all be silent, and Escape ends it.
        int muted = Log.Length;
        Run("key Return", "wait 2.5", "key Escape", "wait 1");
        Assert.DoesNotMatch(audible, Log.Substring(muted));
        Run("key Escape", "wait 0.5", "send GameMenuWindow(Clone) Settings", "wait 0.5", "send SettingsWindow(Clone) ToggleSounds", "key Escape", "wait 0.5");
        int unmuted = Log.Length;
        Run("key Return", "wait 2.5", "key Escape", "wait 1");
        // After the second toggle, the same run must log at least one audible sound.
        Assert.Matches(audible, Log.Substring(unmuted));
        Run("key Escape", "wait 0.5", "send GameMenuWindow(Clone) Settings", "wait 0.5");
        Assert.NotNull(GameObject.Find("LogoutButton"));
        // Logging out must turn the player back into Me, both in the game and in the prefs.
        Run("send SettingsWindow(Clone) Logout");
        Assert.Null(GameObject.Find("LogoutButton"));
        Assert.Equal("Me", Game.PlayerName);
        Assert.Contains("PID\tMe", Prefs);
        // Adjusting controls replaces Settings rather than stacking on top of it.
        Run("send SettingsWindow(Clone) AdjustControls", "wait 0.5");
        Assert.Contains("window ControlsAdjustWindow(Clone)", Screen);
        Assert.DoesNotContain("window SettingsWindow(Clone)", Screen);
        Run("key Escape", "wait 0.5", "key Escape", "wait 0.5", "send GameMenuWindow(Clone) Settings", "wait 0.5", "send SettingsWindow(Clone) ExitGame");
        Assert.True(Engine.QuitRequested);
    }

    static void AssertAt(string button, int x, int y)
    {
        // Converts the button's world position to screen pixels and compares the rounded pair, so
        // a failure reports both coordinates. GameObject.Find returns null for a missing name,
        // which makes this throw.
        Vector3 point = Camera.main.WorldToScreenPoint(GameObject.Find(button).transform.position);
        Assert.Equal((x, y), (Mathf.RoundToInt(point.x), Mathf.RoundToInt(point.y)));
    }

    [Fact]
    public void AdjustedControlsAreSavedAndPlacedAgain()
    {
        Start();
        // The drags set pixel positions and Continue saves them, as the 900 and 250 entries in the
        // prefs show.
        Run("wait 1", "key Escape", "wait 0.5", "send GameMenuWindow(Clone) Settings", "wait 0.5", "send SettingsWindow(Clone) AdjustControls", "wait 0.5",
            "drag ThrowButton 900 300", "drag RunLeftFootButton 200 250", "drag RunRightFootButton 420 240", "send ControlsAdjustWindow(Clone) Continue", "wait 0.5");
        Assert.DoesNotContain("window", Screen);
        Assert.Contains("TB.x\t900\n", Prefs);
        Assert.Contains("LB.y\t250\n", Prefs);
        // Restarting the run must not move the dragged buttons.
        Run("key Return", "wait 0.5", "click RestartButton", "wait 0.5");
        AssertAt("ThrowButton", 900, 300);
        AssertAt("RunRightFootButton", 420, 240);
        // A fresh Start must place the buttons at the saved coordinates again.
        Start();
        Run("wait 0.5");
        AssertAt("ThrowButton", 900, 300);
        AssertAt("RunLeftFootButton", 200, 250);
    }

    [Fact]
    public void GameInfoShowsTheVersionAndThePrivacyPolicy()
    {
        Start();
        Run("wait 1", "key Escape", "wait 0.5", "send GameMenuWindow(Clone) GameInfo", "wait 0.5");
        Assert.Contains("Heading (640,504): Hurdles Masters 1.0.3", Screen);
        Run("send GameInfoWindow(Clone) PrivacyPolicy");
        Assert.Contains("OpenURL: http://hurdles.selsaren.com/privacypolicy.php", Log);
        Run("send GameInfoWindow(Clone) Continue", "wait 0.5");
        Assert.DoesNotContain("window", Screen);
    }

    [Fact]
    public void CountryIsPickedFromTheListWithItsFlag()
    {
        string workingDirectory = Directory.GetCurrentDirectory();
        // Resources is written relative to the working directory, so that directory is switched to
        // dataPath. The finally block restores it because the working directory is shared by the
        // whole process.
        Directory.SetCurrentDirectory(dataPath);
        try {
            Directory.CreateDirectory("Resources");
            // A blank 64 x 44 texture saved as PNG serves as the FI flag resource.
            File.WriteAllBytes("Resources/fi.bytes", new Texture2D(64, 44).EncodeToPNG());
            Start();
            // With this profile, sign-in opens the country list, which offers FI.
            SignIn("{\"id\":\"42\",\"name\":\"Ann Example\",\"location\":{\"name\":\"Atlantis\"}}");
            Assert.Contains("window CountrySelectionWindow(Clone)", Screen);
            Assert.Contains(": FI\n", Screen);
            Run("tap CountryFI", "wait 0.5");
            Assert.DoesNotContain("window", Screen);
            Assert.Equal("FI", Game.PlayerCountryCode);
            Assert.Contains("PCC\tFI\n", Prefs);
            // The chosen flag appears on the country button as a sprite named after the lowercase
            // code.
            Assert.Equal("CountryFlag-fi", GameObject.Find("CountryButton").GetComponentInChildren<SpriteRenderer>().sprite.name);
            Run("click CountryButton", "wait 0.5");
            Assert.Contains("window CountrySelectionWindow(Clone)", Screen);
        } finally {
            Directory.SetCurrentDirectory(workingDirectory);
        }
    }

    [Fact]
    public void SuperSkillInfoOpensAndContinues()
    {
        Start();
        Run("wait 1", "click SuperSkillInfoButton", "wait 0.5");
        Assert.Contains("window SuperSkillWindow(Clone)", Screen);
        // The info window hides the coach text and the jump button until Continue.
        Assert.DoesNotContain("Coach:", Screen);
        Assert.Null(GameObject.Find("ThrowButton"));
        Run("send SuperSkillWindow(Clone) Continue", "wait 0.5");
        Assert.DoesNotContain("window", Screen);
        Assert.NotNull(GameObject.Find("ThrowButton"));
        Assert.Equal(PlayerControl.PerformPhase.Waiting, Phase);
    }
}
