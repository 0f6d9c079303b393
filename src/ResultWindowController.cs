using System;
using UnityEngine;

public class ResultWindowController : WindowController
{
	public tk2dTextMesh resultText;
	public tk2dTextMesh todaysBestText;
	public tk2dTextMesh alltimeBestText;

	private void OnEnable()
	{
		// Filled each time the window shows, after GameManager has updated the bests with this run.
		GameManager gameManager = GameManager.Instance;
		resultText.text = FormatTime(Score.Instance.score);
		todaysBestText.text = "Today's best: " + FormatTime(gameManager.todaysBestResult);
		alltimeBestText.text = "All-time best: " + FormatTime(gameManager.AlltimeBestResult);
	}

	private string FormatTime(float seconds)
	{
		// 0 means no result yet.
		if (seconds == 0f)
		{
			return "-";
		}
		return String.Format("{0:0.00}", seconds) + " s";
	}

	private void Update()
	{
		// Space, Return and Escape all continue.
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
		{
			Continue();
		}
	}

	private void Share()
	{
		// The watermark shows in the screenshot; ShareResultsCompleted hides it again.
		GameManager.Instance.watermarkText.SetActive(true);
		GameManager.Instance.ShareResultsScreenshot();
	}

	public void ShareResultsCompleted()
	{
		GameManager.Instance.watermarkText.SetActive(false);
	}

	private void Scores()
	{
		GameManager.Instance.EnableLeaderboardsWindow();
	}

	private void Continue()
	{
		GameManager.Instance.RestartNow();
	}
}
