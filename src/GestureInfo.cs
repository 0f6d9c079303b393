using UnityEngine;

/// <summary>
/// One finger's touch from the moment it began until it ended.
/// </summary>
public class GestureInfo
{
    // Pixels the finger may wander from where it began and still count as a tap.
    private const float moveThreshold = 10.0f;

    private Touch lastTouch;
    private Vector2 startPosition;
    private float startTime;

    /// <summary>
    /// True once the touch has moved more than a few pixels from where it began; it stays true.
    /// </summary>
    public bool isMoveGesture;

    public GestureInfo(Touch firstTouch)
    {
        lastTouch = firstTouch;
        startPosition = firstTouch.position;
        startTime = Time.realtimeSinceStartup;
        isMoveGesture = false;
    }

    /// <summary>
    /// The latest state of the touch.
    /// </summary>
    public Touch LastTouch
    {
        get { return lastTouch; }
    }

    /// <summary>
    /// Takes the touch's state of this frame.
    /// </summary>
    public void SetLastTouch(Touch touch)
    {
        lastTouch = touch;
        if ((touch.position - startPosition).magnitude > moveThreshold) {
            isMoveGesture = true;
        }
    }

    /// <summary>
    /// Seconds since the touch began.
    /// </summary>
    public float GetTotalDeltaTime()
    {
        return Time.realtimeSinceStartup - startTime;
    }
}
