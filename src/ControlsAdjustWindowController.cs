/*
 * Closes the controls-adjustment window on Continue or on Space, Return or Escape, leaving adjust
 * mode, reading the new button positions and saving before the game resumes.
 */
using UnityEngine;

public class ControlsAdjustWindowController : WindowController
{
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
		{
			Continue();
		}
	}
	
	public void Continue()
	{
		GameManager.Instance.adjustingControls = false;
		DeactivateWindow();
		GameManager.Instance.ReadButtonPositions();
		SaveLoad.Save();
		GameManager.Instance.ContinueAfterMenu();
	}
}
