using UnityEngine;

/// <summary>
/// Fires a rocket from this object toward the side the root player faces.
/// </summary>
public class Gun : MonoBehaviour {

	// The rocket prefab used on Fire1 input.
	public Rigidbody2D rocket;
	private PlayerControl playerCtrl;
	private Animator anim;
	/// <summary>
	/// Applied as +speed when facing right and -speed when facing left.
	/// </summary>
	public float speed = 20f;

	void Awake() {
		// First get the animator component.
		anim = transform.root.gameObject.GetComponent<Animator>();
		// Then get the component from the root transform.
		playerCtrl = transform.root.GetComponent<PlayerControl>();
	}

	
	/// <summary>
	/// GetButtonDown is true only on the frame Fire1 goes down, so each press fires exactly one
	/// rocket.
	/// </summary>
	void Update () {
		// On mouse click (Fire1): 
		if (Input.GetButtonDown("Fire1")) {
			// Set the shoot parameter trigger in the animator.
			anim.SetTrigger("Shoot");
			// Play the audio clip component. This is 'like' a gunshot.
			audio.Play();
			// If the player is facing right...
			if (playerCtrl.facingRight) {
				// Create a new rocket with the rocket prefab at the position of the object in question. 
				Rigidbody2D rocketInstance = Instantiate(rocket, transform.position, Quaternion.Euler(new Vector3(0f,0f,0f))) as Rigidbody2D;
				// Set the right facing rocket to follow this path.
				rocketInstance.velocity = new Vector2 (speed, 0);
			} else {
				// Create a new rocket with the rocket prefab.
				Rigidbody2D rocketInstance = Instantiate(rocket, transform.position, Quaternion.Euler(new Vector3(0f,0f,180f))) as Rigidbody2D;
				// Set the left facing rocket to follow this path.
				rocketInstance.velocity = new Vector2 (-speed, 0);
			}
		}
	}
}
