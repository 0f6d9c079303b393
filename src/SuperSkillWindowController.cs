/*
 * A window that Space, Return, Escape or Continue slides away before calling GameManager's
 * ContinueAfterMenu.
 */
using UnityEngine;

public class SuperSkillWindowController : WindowController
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
		DeactivateWindow();
		GameManager.Instance.ContinueAfterMenu();
	}
}
