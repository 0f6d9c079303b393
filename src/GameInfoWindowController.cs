/*
 * Info window titled with the game name and GameManager's version string; it closes on Continue or
 * on Space, Return or Escape, and can open the privacy policy through GameManager.
 */
using UnityEngine;

public class GameInfoWindowController : WindowController
{
	public tk2dTextMesh heading;

	private void Start()
	{
		heading.text = "Hurdles Masters " + GameManager.Instance.GetVersion();
	}
	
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
	
	public void PrivacyPolicy()
	{
		GameManager.Instance.OpenPrivacyPolicy();
	}
}
