// Stand-in for tk2d (2D Toolkit) UI buttons: tk2dUIItem (press, release and click events) and tk2dUITouch.
using System;
using UnityEngine;

public struct tk2dUITouch
{
    public Vector2 position;

    public tk2dUITouch(TouchPhase phase, int fingerId, Vector2 position, Vector2 deltaPosition, float deltaTime)
    {
        this.position = position;
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnRelease;
    public event Action OnClick;

    private bool pressed;
    private tk2dUITouch touch;

    // The touch of the last press.
    public tk2dUITouch Touch {
        get { return touch; }
    }

    public void Press(tk2dUITouch touch)
    {
        this.touch = touch;
        pressed = true;
        if (OnDown != null) {
            OnDown();
        }
    }

    public void Release()
    {
        bool wasPressed = pressed;
        pressed = false;
        if (OnRelease != null) {
            OnRelease();
        }
        if (wasPressed && OnClick != null) {
            OnClick();
        }
    }
}
