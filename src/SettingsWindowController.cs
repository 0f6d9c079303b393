/*
 * Settings window whose button handlers forward to GameManager. Every frame it shows the logout
 * button only for a player whose ID is not "Me" and maps Space, Return and Escape to Continue.
 */
using UnityEngine;

public class SettingsWindowController : WindowController
{
    #region Variables

    public GameObject logoutButton;

    public tk2dTextMesh soundButtonText;
    
    #endregion Variables


    #region User interactions

    private void ToggleSounds()
    {
        Singleton<GameManager>.Instance.ToggleSounds();
    }

    private void AdjustControls()
    {
        Singleton<GameManager>.Instance.StartAdjustControls();
    }

    private void ExitGame()
    {
        Singleton<GameManager>.Instance.QuitApp();
    }

    private void Logout()
    {
        Singleton<GameManager>.Instance.LogoutPlayer();
    }

    void Update()
    {
        // "Me" is the default PlayerId that SaveLoad uses when no ID is stored.
        if (Singleton<GameManager>.Instance.PlayerId == "Me")
        {
            logoutButton.SetActive(false);
        }
        else
        {
            logoutButton.SetActive(true);
        }

        // Take important button clicks
        if (Input.GetKeyDown(KeyCode.Space) || (Input.GetKeyDown(KeyCode.Return)))
        {
            Continue();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Continue();
        }
    }

    /// <summary>
    /// Continue play
    /// </summary>
    public void Continue()
    {
        // Invoke calls ContinueAfterMenu by name on the GameManager 0.2 seconds later, after the
        // window has been deactivated.
        DeactivateWindow();
        Singleton<GameManager>.Instance.Invoke ("ContinueAfterMenu", 0.2f);
    }

    #endregion User interactions
}
