/*
 * Drives the on-screen race text and the `score` value each frame from the player's perform phase
 * and timing. InitSelf polls, one frame at a time, until the tagged player and the FinishLine
 * object exist. Until playerControl is set, Update does nothing. In help mode Update shows a fixed
 * label and plays the ready and set sounds once each. Otherwise it shows Ready!/Set! with sounds,
 * then "Go!!!", then the elapsed time, and resets the score on a fall or a false start.
 */
using UnityEngine;
using System.Collections;

public class Score : Singleton<Score>
{
    /// <summary>
    /// Holds the elapsed race time in seconds. It is zeroed in the Ragdoll and FalseStart phases,
    /// and it keeps its last value once the phase is Finished.
    /// </summary>
    public float score = 0;
    public GameObject finishLine;

    private PlayerControl playerControl;
    private float previousScore = 0;
    private bool overStepped = false;
    private bool readySoundPlayed = false;
    private bool setSoundPlayed = false;

    private tk2dTextMesh scoreGuiText;

    public void ClearText ()
    {
        scoreGuiText.text = string.Empty;
    }

    void Awake()
    {
        scoreGuiText = gameObject.GetComponent<tk2dTextMesh>();

        StartCoroutine(InitSelf());
    }

    IEnumerator InitSelf()
    {
        // Waits frame by frame until the tagged player with its PlayerControl exists; Update
        // waits for playerControl to be set.
        while (GameObject.FindGameObjectWithTag("Player") == null || GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerControl>() == null)
        {
            yield return true;
        }
        playerControl = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerControl>();

        while (GameObject.Find("FinishLine") == null)
        {
            yield return true;
        }
        finishLine = GameObject.Find("FinishLine");

        readySoundPlayed = false;
        setSoundPlayed = false;
    }

    private void Update()
    {
        if (playerControl == null)
        {
            return;
        }
        previousScore = score;
        if (Singleton<GameManager>.Instance.IsHelpOn())
        {
            scoreGuiText.text = "Hurdling Help";
            if (playerControl.GetCurrentPerformPhase() == PlayerControl.PerformPhase.Starting)
            {
                // The start sequence runs until the shot time is reached. A shot time of 0 is also
                // treated as still starting.
                if (Time.time < playerControl.GetStartShotTime() || playerControl.GetStartShotTime() == 0)
                {
                    // In help mode each sound plays once per InitSelf run.
                    if (Time.time - playerControl.GetStartTime() < playerControl.GetReadyDuration())
                    {
                        if (!readySoundPlayed)
                        {
                            AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(playerControl.readySounds), playerControl.transform.position);

                            readySoundPlayed = true;
                        }
                    }
                    else
                    {
                        if (!setSoundPlayed)
                        {
                            AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(playerControl.setSounds), playerControl.transform.position);

                            setSoundPlayed = true;
                        }
                    }
                }
            }
        }
        else if (playerControl.GetCurrentPerformPhase() == PlayerControl.PerformPhase.Ragdoll)
        {
            scoreGuiText.text = "Failed!";
            score = 0;
        }
        else if (playerControl.GetCurrentPerformPhase() == PlayerControl.PerformPhase.FalseStart)
        {
            scoreGuiText.text = "False start!";
            score = 0;
        }
        else
        {
            if (playerControl.GetCurrentPerformPhase() == PlayerControl.PerformPhase.Starting)
            {
                if (Time.time < playerControl.GetStartShotTime() || playerControl.GetStartShotTime() == 0)
                {
                    if (Time.time - playerControl.GetStartTime() < playerControl.GetReadyDuration())
                    {
                        // Comparing against the label already shown means each sound plays once
                        // per Ready/Set transition, without needing separate flags.
                        if (scoreGuiText.text != "Ready!")
                        {
                            scoreGuiText.text = "Ready!";
                            AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(playerControl.readySounds), playerControl.transform.position);
                            
                        }
                    }
                    else
                    {
                        if (scoreGuiText.text != "Set!")
                        {
                            scoreGuiText.text = "Set!";
                            AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(playerControl.setSounds), playerControl.transform.position);
                        }
                    }
                    // Returning here keeps the timer branch below from overwriting Ready!/Set!
                    // before the shot.
                    return;
                }
            }

            if ((playerControl.GetCurrentPerformPhase() != PlayerControl.PerformPhase.Waiting && playerControl.GetCurrentPerformPhase() != PlayerControl.PerformPhase.Finished))
            {
                // For the first 2 seconds after the shot the text reads "Go!!!". After that it
                // shows the elapsed time. For example, with the shot at 10.0 s and Time.time at
                // 13.456, the text is "3.46 s" and score is 3.456.
                if (Time.time - playerControl.GetStartShotTime() > 2.0f)
                {
                    var timeElapsed = Time.time - playerControl.GetStartShotTime();
                    scoreGuiText.text = string.Format("{0:0.00}", timeElapsed) + " s";
                    score = timeElapsed;
                }
                else
                {
                    scoreGuiText.text = "Go!!!";
                }
            }
        }
    }
}
