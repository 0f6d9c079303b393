/*
 * Shows a coach character whose text, pose and sound react to the player's previous run each time
 * a level loads. A single persistent instance waits for the JavelinMan and CoachMessage objects in
 * the new scene. DecideAction then reads GameManager's previous performance record and picks a
 * message, one of three visualization objects and a matching sound set. Update handles visibility
 * on its own: the message is shown only while the player is in the Waiting phase, more than 0.7 s
 * after the level started, with no game menu on, and is cleared otherwise.
 */
using UnityEngine;
using System.Collections;

public class CoachController : Singleton<CoachController>
{
	public GameObject neutralVisualization;
	public GameObject instructVisualization;
	public GameObject happyVisualization;
	public PlayerControl player;
	public AudioClip[] happySounds;
	public AudioClip[] neutralSounds;
	public AudioClip[] unhappySounds;
	
	public tk2dTextMesh ourMessage;

	/// <summary>
	/// Time.time when the current level's setup began; Update uses it to hold the message back for
	/// 0.7 s.
	/// </summary>
	float levelStartTime;

	private enum Feeling
	{
		Happy,
		Neutral,
		Unhappy
	};
	
	private void Start()
	{
		// Any later copy destroys itself, so only the first instance survives scene loads.
		if (Instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
			// Unity sends OnLevelWasLoaded only for later scene loads, so the first scene's setup
			// is started by hand here.
			OnLevelWasLoaded();
		}
	}
	
	private void OnLevelWasLoaded()
	{
		StartCoroutine(InitializeSelf());
		
		levelStartTime = Time.time;
	}

	/// <summary>
	/// Polls once per frame until both scene objects exist. DecideAction starts only after both
	/// references are set, because Say and DisableMessage use ourMessage.
	/// </summary>
	private IEnumerator InitializeSelf()
	{
		while (GameObject.Find("JavelinMan") == null)
		{
			yield return true;
		}
		
		player = GameObject.Find("JavelinMan").GetComponent<PlayerControl>();

		while ((GameObject.Find("CoachMessage")) == null)
		{
			yield return true;
		}
		
		ourMessage = GameObject.Find("CoachMessage").GetComponent<tk2dTextMesh>();
	

		StartCoroutine(DecideAction());
	}

	private IEnumerator DecideAction()
	{
		PerformanceRecord lastPerformance = GameManager.Instance.GetPreviousPerformanceRecord();
		
		// A previous run with a score of exactly 0 and a non-negative reaction time gets no
		// message at all, only the neutral pose.
		if ((lastPerformance != null) && (lastPerformance.resultScore == 0f) && (lastPerformance.reactionTime >= 0f))
		{
			DisableMessage();
			SetActiveVisualization(neutralVisualization);
			yield break;
		}

		yield return new WaitForSeconds(0.3f);
		
		// With no performance yet, the very first game start (gameStartCount 0) gets the
		// instructions hint and any later start gets a shorter welcome.
		if ((GameManager.Instance.gameStartCount == 0) && (GameManager.Instance.GetPerformanceNumber() == 0))
		{
			Say("Welcome! Tap the question mark\nfor instructions!");
			SetActiveVisualization(neutralVisualization);
			yield break;
		}
		else if (GameManager.Instance.GetPerformanceNumber() == 0)
		{
			Say("Welcome.\nLet's do some hurdles!");
			SetActiveVisualization(neutralVisualization);
			yield break;
		}
		
		string message = string.Empty;
		Feeling feeling;

		// A negative reaction time is checked before the score, so it overrides every score band.
		// The bands are tested in ascending order, so each branch covers scores from the previous
		// limit up to its own; for example, 14.0 is not below 13.75 and lands in the below-14.5
		// band.
		if (lastPerformance.reactionTime < 0f)
		{
			message = message + STools.RandomSelect(new string[] {"A bit too fast on start!"});
			SetActiveVisualization(instructVisualization);

			feeling = Feeling.Unhappy;
		}
		else
		if (lastPerformance.resultScore < 13f)
		{
			message = message + STools.RandomSelect(new string[] {"Epic run!"});
			SetActiveVisualization(happyVisualization);
			
			feeling = Feeling.Happy;
		}
		else
		if (lastPerformance.resultScore < 13.25f)
		{
			message = message + STools.RandomSelect(new string[] {"UNBELIEVABLE RUN!!!!", "MONUMENTAL RUN!!!!"});
			SetActiveVisualization(happyVisualization);
			
			feeling = Feeling.Happy;
		}
		else
		if (lastPerformance.resultScore < 13.75f)
		{
			message = message + STools.RandomSelect(new string[] {"MAGICAL RUN!!!", "STUNNING RUN!!!"});
			SetActiveVisualization(happyVisualization);
			
			feeling = Feeling.Happy;
		}
		else
		if (lastPerformance.resultScore < 14.5f)
		{
			message = message + STools.RandomSelect(new string[] {"TERRIFIC RUN!!!", "SUPERIOR RUN!!!", "AWESOME RUN!!!"});
			SetActiveVisualization(happyVisualization);
			
			feeling = Feeling.Happy;
		}
		else
		if (lastPerformance.resultScore < 15.5f)
		{
			message = message + STools.RandomSelect(new string[] {"Great Run!!", "Very Good Run!!", "Beautiful Run!!"});
			feeling = Feeling.Happy;
			SetActiveVisualization(happyVisualization);
		}
		else if (lastPerformance.resultScore < 16.5f)
		{
			message = message + STools.RandomSelect(new string[] {"Good run!"});
			SetActiveVisualization(happyVisualization);
			
			feeling = Feeling.Happy;
		}
		else if (lastPerformance.resultScore < 19f)
		{
			// Scores from 18 up to 19 get the neutral pose but no text of their own; 19 or more
			// gets the instruct pose and unhappy sounds.
			if (lastPerformance.resultScore < 18f)
			{
				message = message + "Decent run.";
			}

			SetActiveVisualization(neutralVisualization);
			
			feeling = Feeling.Neutral;
		}
		else
		{
			SetActiveVisualization(instructVisualization);
			
			feeling = Feeling.Unhappy;
		}

		float reaction = lastPerformance.reactionTime;
		
		// Only positive reaction times are added. For example, 0.256 is formatted as 0.26 and,
		// being under 0.3, ends with an exclamation mark: "0.26 s reaction!".
		if (reaction > 0f)
		{
			if (!string.IsNullOrEmpty(message))
			{
				message = message + " ";
			}

			message = message + string.Format("{0:0.00}", lastPerformance.reactionTime) + " s reaction";

			if (reaction < 0.3f)
			{
				message = message + "!";
			}
			else
			{
				message = message + ".";
			}
		}

		message = message + "\n";

		// Crash analysis needs at least two crashed hurdles. Phase 0 is skipped, below 0.555
		// counts as late, above 0.75 counts as early, and phases in between count as neither.
		if (lastPerformance.crashedHurdles.Count >= 2)
		{
			int earlyJumps = 0;
			int lateJumps = 0;
			int illTimedJumps = 0;
			
			foreach (float jumpPhase in lastPerformance.crashedHurdles.Values)
			{
				if (jumpPhase == 0f)
				{
					continue;
				}
				
				if (jumpPhase < 0.555f)
				{
					lateJumps++;
					illTimedJumps++;
				}
				else if (jumpPhase > 0.75f)
				{
					earlyJumps++;
					illTimedJumps++;
				}
			}

			// A side is named only with at least twice the other's count. For phases 0.5, 0.5 and
			// 0.8, late is 2 and early is 1, giving "Crashed 2 hurdles because of late jumps.";
			// with one of each, neither side wins and illTimedJumps of 2 gives the timing advice.
			if ((lateJumps > 0) && (lateJumps >= (2 * earlyJumps)))
			{
				message = message + "Crashed " + lateJumps + " hurdle" + ((lateJumps > 1) ? "s" : string.Empty) + " because of late jump" + ((lateJumps > 1) ? "s" : string.Empty) + ".";
			}
			else if ((earlyJumps > 0) && (earlyJumps >= (2 * lateJumps)))
			{
				message = message + "Crashed " + earlyJumps + " hurdle" + ((earlyJumps > 1) ? "s" : string.Empty) + " because of early jump" + ((earlyJumps > 1) ? "s" : string.Empty) + ".";
			}
			else if (illTimedJumps >= 2)
			{
				message = message + "Work on consistent timing of jumps.";
			}
			else if (lastPerformance.resultScore > 15f)
			{
				message = message + "Run faster and jump higher to avoid hurdles.";
			}
		}
		else if (lastPerformance.resultScore > 16f)
		{
			message = message + STools.RandomSelect(new string[] {"Work on running faster.", "Try to run faster.", "Run as fast as you can."});
		}

		// While either info window is open the coach stays silent, and the pose already set is not
		// reset to neutral.
		if ((GameManager.Instance.superSkillInfoWindow != null) && (GameManager.Instance.superSkillInfoWindow.gameObject.activeInHierarchy))
		{
			yield break;
		}

		if ((GameManager.Instance.countrySelectionWindow != null) && (GameManager.Instance.countrySelectionWindow.gameObject.activeInHierarchy))
		{
			yield break;
		}

		Say(message);
		
		// happySounds is only a default, since the switch replaces it for every Feeling value.
		AudioClip[] audioClips = happySounds;
		
		switch (feeling)
		{
		case Feeling.Happy:
			audioClips = happySounds;
			break;
		case Feeling.Neutral:
			audioClips = neutralSounds;
			break;
		case Feeling.Unhappy:
			audioClips = unhappySounds;
			break;
		}
		
		// The sound is skipped while the game menu is on, but the message has still been set.
		if (!GameManager.Instance.IsGameMenuOn())
		{
			AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(audioClips), transform.position);
		}
		
		// After two seconds the happy or instruct pose reverts to neutral while the text stays.
		yield return new WaitForSeconds(2f);

		SetActiveVisualization(neutralVisualization);
	}

	public void DisableMessage()
	{
		ourMessage.text = string.Empty;
		ourMessage.gameObject.SetActive(false);
	}

	public void DisableVisualization()
	{
		SetActiveVisualization(null);
	}
	
	/// <summary>
	/// Turns all three poses off, then enables the given one; null, as passed by
	/// DisableVisualization, leaves none shown.
	/// </summary>
	private void SetActiveVisualization(GameObject visualization)
	{
		neutralVisualization.SetActive(false);
		instructVisualization.SetActive(false);
		happyVisualization.SetActive(false);

		if (visualization != null)
		{
			visualization.SetActive(true);
		}
	}

	private void Say(string message)
	{
		ourMessage.text = "Coach: " + message;
	}

	private void Update()
	{
		if (player.GetCurrentPerformPhase() == PlayerControl.PerformPhase.Waiting)
		{
			if ((Time.time - levelStartTime) > 0.7f)
			{
				if ((!ourMessage.gameObject.activeInHierarchy) && (!GameManager.Instance.IsGameMenuOn()))
				{
					ourMessage.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			// The text is cleared as well as hidden, so it gets new content only from a later Say
			// call in DecideAction.
			if (ourMessage.gameObject.activeInHierarchy)
			{
				ourMessage.text = string.Empty;
				ourMessage.gameObject.SetActive(false);
			}
		}
	}
}
