using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the touches each frame and tells the registered handlers when a finger goes down, moves
/// and lifts.
/// </summary>
public class TouchScreenGestureReader : MonoBehaviour
{
    public delegate void GestureHandler(int fingerId, GestureInfo gestureInfo);

    private GestureHandler pressHandlers;
    private GestureHandler moveHandlers;
    private GestureHandler releaseHandlers;

    // finger id -> the gesture of that finger, from its begin to its end
    private Dictionary<int, GestureInfo> gestures = new Dictionary<int, GestureInfo>();

    public void RegisterPressHandler(GestureHandler handler)
    {
        pressHandlers += handler;
    }

    public void RegisterMoveHandler(GestureHandler handler)
    {
        moveHandlers += handler;
    }

    public void RegisterReleaseHandler(GestureHandler handler)
    {
        releaseHandlers += handler;
    }

    void Update()
    {
        foreach (Touch touch in Input.touches) {
            GestureInfo gesture;
            if (touch.phase == TouchPhase.Began) {
                gesture = new GestureInfo(touch);
                gestures[touch.fingerId] = gesture;
                pressHandlers?.Invoke(touch.fingerId, gesture);
            } else if (gestures.TryGetValue(touch.fingerId, out gesture)) {
                gesture.SetLastTouch(touch);
                if (touch.phase == TouchPhase.Moved) {
                    moveHandlers?.Invoke(touch.fingerId, gesture);
                } else if (touch.phase == TouchPhase.Ended) {
                    gestures.Remove(touch.fingerId);
                    releaseHandlers?.Invoke(touch.fingerId, gesture);
                }
            }
        }
    }
}
