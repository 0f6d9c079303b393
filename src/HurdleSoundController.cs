/*
 * Plays a random crash clip when the hurdle hits the ground, louder for faster falls.
 */
using UnityEngine;

public class HurdleSoundController : MonoBehaviour {

	public Rigidbody2D hurdleRigidBody;
	public AudioClip[] hurdleCrashSounds;

	void OnCollisionEnter2D(Collision2D coll)
	{
		if(coll.gameObject.tag == "ground")
		{
			// Volume is vertical speed over 6, capped at 0.8: speed 3 gives 0.5; 4.8 or more gives
			// 0.8.
			AudioSource.PlayClipAtPoint(
				STools.RandomSelect<AudioClip>(hurdleCrashSounds),
				transform.position,
				Mathf.Min(0.8f, Mathf.Abs(hurdleRigidBody.velocity.y) / 6f)
			);
		}
	}
}
