// Stand-in for the Unity engine (UnityEngine): Input (keys and touches put by the driver), KeyCode, Touch, TouchPhase.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        S = 115,
        RightArrow = 275,
        LeftArrow = 276,
        LeftControl = 306
    }

    /// <summary>
    /// Unity's TouchPhase also has Canceled, which this stub lacks, so no touch is ever reported as
    /// canceled here.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public float deltaTime { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public class Input
    {
        private class Finger
        {
            public int id;
            public Vector2 position, previous;
            public bool began, moved, ended;
        }

        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
        private static readonly List<Finger> fingers = new List<Finger>();

        public static Touch[] touches { get; private set; } = new Touch[0];

        // True in the one frame after the key went down.
        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetButtonDown(string buttonName)
        {
            // Only Fire1 is known here, bound to LeftControl, and any other name gives false;
            // Unity reads its buttons from the Input Manager and throws for a name that is not
            // defined.
            return buttonName == "Fire1" && GetKeyDown(KeyCode.LeftControl);
        }

        internal static void Reset()
        {
            foreach (HashSet<KeyCode> set in new[] { down, up, pendingDown, pendingUp }) set.Clear();
            fingers.Clear();
            touches = new Touch[0];
        }

        internal static void KeyDown(KeyCode key)
        {
            pendingDown.Add(key);
        }

        internal static void KeyUp(KeyCode key)
        {
            pendingUp.Add(key);
        }

        internal static void TouchBegin(int fingerId, Vector2 position)
        {
            fingers.Add(new Finger { id = fingerId, position = position, previous = position, began = true });
        }

        internal static void TouchMove(int fingerId, Vector2 position)
        {
            Finger f = fingers.Find(x => x.id == fingerId && !x.ended);
            f.position = position;
            f.moved = true;
        }

        internal static void TouchEnd(int fingerId)
        {
            fingers.Find(x => x.id == fingerId && !x.ended).ended = true;
        }

        // The start of a frame: what the driver put since the last frame shows now. A touch shows Began,
        // then Moved or Stationary each frame, then Ended once.
        internal static void Advance()
        {
            down.Clear();
            up.Clear();
            down.UnionWith(pendingDown);
            up.UnionWith(pendingUp);
            pendingDown.Clear();
            pendingUp.Clear();

            List<Touch> now = new List<Touch>();
            foreach (Finger f in fingers.ToArray()) {
                Touch t = new Touch { fingerId = f.id, position = f.position, deltaTime = Time.frameLength };
                if (f.began) {
                    t.phase = TouchPhase.Began;
                    f.began = false;
                    f.moved = false;
                    f.previous = f.position;
                } else if (f.moved) {
                    t.phase = TouchPhase.Moved;
                    t.deltaPosition = new Vector2(f.position.x - f.previous.x, f.position.y - f.previous.y);
                    f.moved = false;
                    f.previous = f.position;
                } else if (f.ended) {
                    t.phase = TouchPhase.Ended;
                    fingers.Remove(f);
                } else {
                    t.phase = TouchPhase.Stationary;
                }
                now.Add(t);
            }
            touches = now.ToArray();
        }
    }
}
