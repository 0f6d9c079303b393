using UnityEngine;

/// <summary>
/// The falling runner: PlayerControl activates it in the runner's place and hands the runner's
/// velocity to these parts.
/// </summary>
public class RagdollController : MonoBehaviour {
	public Rigidbody2D body;		// Torso, takes the runner's velocity
	public Rigidbody2D head;		// Head, thrown a little faster than the body
	public Rigidbody2D frontHand;	// Front arm, spun further to flail
}
