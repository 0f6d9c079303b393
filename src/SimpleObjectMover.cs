using System;
using UnityEngine;

/// <summary>
/// While enabled, sways its object gently around where it started, to draw the eye to it (the help
/// button on the very first run).
/// </summary>
public class SimpleObjectMover : MonoBehaviour
{
    // Local units of the sway, sideways and up and down, and the seconds of one sideways swing.
    private const float amplitudeX = 0.1f;
    private const float amplitudeY = 0.05f;
    private const float period = 2.0f;

    private Vector3 startLocalPosition;
    private float swayTime;

    void Awake()
    {
        startLocalPosition = transform.localPosition;
    }

    void Update()
    {
        // Up and down twice per sideways swing: a small figure of eight.
        swayTime += Time.deltaTime;
        float angle = 2.0f * (float)Math.PI * swayTime / period;
        transform.localPosition = startLocalPosition
            + new Vector3(amplitudeX * (float)Math.Sin(angle), amplitudeY * (float)Math.Sin(2.0f * angle), 0.0f);
    }

    void OnDisable()
    {
        // Once disabled the object rests where it started.
        transform.localPosition = startLocalPosition;
        swayTime = 0.0f;
    }
}
