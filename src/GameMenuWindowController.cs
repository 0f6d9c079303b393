/*
 * Pause-menu window whose handlers forward Settings, Game Info, Exit and the link button to the
 * GameManager singleton, and whose Continue closes the window before the game resumes.
 */
using UnityEngine;

public class GameMenuWindowController : WindowController {

	public GameObject logoutButton;

	void OnEnable() {
	}

	void Settings() {
		Singleton<GameManager>.Instance.EnableSettingsWindow();
	}

	void GameInfo() {
		Singleton<GameManager>.Instance.EnableGameInfoWindow();
	}

	void ExitGame() {
		Singleton<GameManager>.Instance.QuitApp();
	}

	void SelsarenGames() {
		Singleton<GameManager>.Instance.OpenSelsarenGames();
	}
	
	/// <summary>
	/// Space, Return and Escape are all polled each frame while the window is active, and any of
	/// them resumes the game.
	/// </summary>
	void Update() {
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return)) {
			Continue();
		}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Continue();
		}
	}

	public void Continue() {
		DeactivateWindow();
		// Resumes by method name after 0.2 seconds, so renaming ContinueAfterMenu on GameManager
		// breaks this silently.
		Singleton<GameManager>.Instance.Invoke("ContinueAfterMenu", 0.2f);
	}
}
