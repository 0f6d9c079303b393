using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every window: it slides down into place when shown and back up off the screen before it
/// is hidden.
/// </summary>
public class WindowController : MonoBehaviour
{
	public enum Operation
	{
		None,
		Activating,
		Deactivating
	}

	public float moveAnimationTime = 0.3f;

	/// <summary>
	/// Local position where the window sits while shown.
	/// </summary>
	public Vector3 activatedTargetPosition;

	/// <summary>
	/// The slide in progress; None whenever no slide runs.
	/// </summary>
	public Operation currentOperation = Operation.None;

	// Counts the slides started, so that an older slide stops once a newer one has taken over.
	private int moveCount;

	/// <summary>
	/// Shows the window and slides it to activatedTargetPosition over moveAnimationTime. A hidden
	/// window comes in from above the screen; a window that is still sliding turns back from where
	/// it is.
	/// </summary>
	public void ActivateWindow()
	{
		Vector3 from = GetDeactivatedPosition();
		if (gameObject.activeSelf && currentOperation != Operation.None)
		{
			from = transform.localPosition;
		}
		transform.localPosition = from;

		// Activated first, as a coroutine only runs on an active object.
		gameObject.SetActive(true);
		StartCoroutine(MoveWindow(from, activatedTargetPosition, true, moveAnimationTime, true));
	}

	/// <summary>
	/// Slides the window up off the screen over moveAnimationTime, then deactivates it. Does
	/// nothing when the window is already inactive or already on its way out.
	/// </summary>
	public void DeactivateWindow()
	{
		if (!gameObject.activeInHierarchy)
		{
			currentOperation = Operation.None;
			return;
		}
		if (currentOperation == Operation.Deactivating)
		{
			return;
		}
		StartCoroutine(MoveWindow(transform.localPosition, GetDeactivatedPosition(), false, moveAnimationTime, false));
	}

	/// <summary>
	/// Moves the window in local space from one position to another over duration seconds, easing
	/// in and out. While it runs, currentOperation is Activating (activating true) or Deactivating;
	/// at the end it is None, and the window stays active only when stayActive is true.
	/// </summary>
	public IEnumerator MoveWindow(Vector3 from, Vector3 to, bool stayActive, float duration, bool activating)
	{
		int move = ++moveCount;
		currentOperation = activating ? Operation.Activating : Operation.Deactivating;
		transform.localPosition = from;

		float elapsed = 0f;
		while (elapsed < duration)
		{
			yield return null;
			if (move != moveCount)
			{
				// A newer slide moves the window now and keeps currentOperation up to date.
				yield break;
			}
			elapsed += Time.deltaTime;
			float t = Mathf.Min(1f, elapsed / duration);
			t = t * t * (3f - 2f * t);
			transform.localPosition = from + (to - from) * t;
		}

		transform.localPosition = to;
		currentOperation = Operation.None;
		if (!stayActive)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// One screen height above the shown position, so that a window smaller than the screen is
	/// wholly out of sight there.
	/// </summary>
	private Vector3 GetDeactivatedPosition()
	{
		float distance = 20f;
		Camera camera = Camera.main;
		if (camera != null && camera.orthographic)
		{
			distance = 2f * camera.orthographicSize;
			if (transform.parent != null && transform.parent.lossyScale.y != 0f)
			{
				distance = distance / Mathf.Abs(transform.parent.lossyScale.y);
			}
		}
		return activatedTargetPosition + new Vector3(0f, distance, 0f);
	}
}
