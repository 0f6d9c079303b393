/*
 * Stores one run's reaction time and score, with its successful taps and crashed hurdles.
 */
using System.Collections.Generic;
using UnityEngine;

public class PerformanceRecord {
	public float reactionTime;
	public float resultScore;
	
	public Dictionary<float, Vector2> runSuccessTaps = new Dictionary<float, Vector2>();
	public Dictionary<Vector2, float> crashedHurdles = new Dictionary<Vector2, float>();
}
