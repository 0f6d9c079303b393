/*
 * Runs a scripted tutorial when enabled: it readies the player, waits for the start shot, then
 * presses the step and jump buttons itself until the player passes the finish line, changing the
 * help text as it goes. Hurdle distance and player speed pick each simulated press, and
 * SimulateButtonPress drives the tk2d buttons through their press and release calls.
 * SetSkipPressed ends both loops early and reloads the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpController : MonoBehaviour {

	tk2dUIItem throwButton;
	tk2dUIItem leftStepButton;
	tk2dUIItem rightStepButton;

	public tk2dTextMesh helpText;

	bool skipPressed = false;

	public void SetSkipPressed() {
		skipPressed = true;
	}

	void OnEnable() {
		StartCoroutine(HelpRoutine());
	}

	IEnumerator HelpRoutine() {
		yield return new WaitForSeconds(0.1f);

		GameManager gm = Singleton<GameManager>.Instance;
		PlayerControl pc = gm.player;
		rightStepButton = GameObject.Find("RunRightFootButton").GetComponent<tk2dUIItem>();
		leftStepButton = GameObject.Find("RunLeftFootButton").GetComponent<tk2dUIItem>();
		throwButton = GameObject.Find("ThrowButton").GetComponent<tk2dUIItem>();

		helpText.text = "1. Wait for the start shot";

		pc.OnReadyTapReceived();

		// The start shot time reads 0 until one is set, so the loop also waits while it is zero;
		// random sleeps make the polling uneven.
		while (!skipPressed && (Time.time < pc.GetStartShotTime() || pc.GetStartShotTime() == 0f)) {
			yield return new WaitForSeconds(Random.Range(0.1f, 1f));
		}

		helpText.text = "2. Swipe between step buttons fast";

		bool textChanged = false;
		float swipeStartTime = Time.time;
		bool lineVisualizationsEnabled = false;

		int buttonNum = 0;
		float lastJumpButtonPressTime = 0f;

		while(!skipPressed && pc.transform.position.x < gm.finishLine.transform.position.x) {
			yield return new WaitForSeconds(0.025f + Random.Range(0f, 0.03f));
			GameObject[] hurdles = GameObject.FindGameObjectsWithTag("Enemy");
			GameObject nextHurdle = null;
			// Picks the nearest hurdle ahead of the player by x, or null if none is ahead.
			foreach(GameObject hurdle in hurdles) {
				if(hurdle.transform.position.x > pc.transform.position.x) {
					if(nextHurdle == null || hurdle.transform.position.x < nextHurdle.transform.position.x) {
						nextHurdle = hurdle;
					}
				}
			}

			// Jumps when the gap is under a speed-scaled distance, e.g. speed 10 gives 10 / 2.65 ≈
			// 3.77 units.
			if(nextHurdle != null && (nextHurdle.transform.position.x - pc.transform.position.x) < pc.rigidbody2D.velocity.x / 2.65f) {
				// Allows at most one jump press per 0.3 seconds, measured from the end of the
				// previous press.
				if(Time.time - lastJumpButtonPressTime > 0.3f) {
					yield return StartCoroutine(SimulateButtonPress(pc.jumpButton, 0.1f + Random.Range(0f, 0.33f), true));
					lastJumpButtonPressTime = Time.time;
				}
			} else {
				// Alternates right then left step presses through buttonNum.
				tk2dUIItem button = pc.rightStepButton;
				if(buttonNum == 0) {
					buttonNum = 1;
				} else {
					button = pc.leftStepButton;
					buttonNum = 0;
				}

				yield return StartCoroutine(SimulateButtonPress(button, 0.03f + Random.Range(0f, 0.05f), true));

				// Once within 13 units of the finish line, shows the line visualization and final
				// text a single time.
				if(pc.transform.position.x > gm.finishLine.transform.position.x - 13f && !lineVisualizationsEnabled) {
					gm.finishLine.transform.FindChild("HelpVisualization").gameObject.SetActive(true);
					lineVisualizationsEnabled = true;
					helpText.text = "4. Be the first at 110m! ;)";
				}
			}

			// After 4.2 seconds of running, switches the text to the jumping hint a single time.
			if(Time.time - swipeStartTime > 4.2f && !textChanged) {
				helpText.text = "3. Jump at the right time. Long button\npress jumps higher but slows you down.";
				textChanged = true;
			}
		}

		// A skip reloads the game and leaves the visualization untouched.
		if (skipPressed) {
			gm.StartCoroutine(gm.ReloadGame(false));
			yield break;
		}

		yield return new WaitForSeconds(0.03f);

		gm.finishLine.transform.FindChild("HelpVisualization").gameObject.SetActive(false);
	}

	/// <summary>
	/// Presses the button with a touch at its on-screen position, holds it for pressTime seconds,
	/// and releases it only when asked.
	/// </summary>
	IEnumerator SimulateButtonPress(tk2dUIItem button, float pressTime, bool simulateRelease = true) {
		button.Press(new tk2dUITouch(TouchPhase.Began, -1, Camera.main.WorldToScreenPoint(button.transform.position), Vector2.zero, 0));
		yield return new WaitForSeconds(pressTime);
		if(simulateRelease) {
			button.Release();
		}
	}
}
