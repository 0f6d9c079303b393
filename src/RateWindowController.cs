using UnityEngine;

public class RateWindowController : WindowController
{
	private void Update()
	{
		// Space, Return and Escape all continue without rating.
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
		{
			Continue();
		}
	}

	private void Rate()
	{
		GameManager.Instance.OpenRating();
		Continue();
	}

	private void Continue()
	{
		// Rating is asked only once, so this restart loads the level again.
		DeactivateWindow();
		GameManager.Instance.RestartNow();
	}
}
