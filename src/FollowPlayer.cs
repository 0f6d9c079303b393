/*
 * Keeps this object at a fixed offset from the object tagged Player, which is found once in Awake
 * and followed every frame.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
	public Vector3 offset;

	private Transform player;

	private void Awake()
	{
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	private void Update()
	{
		transform.position = player.position + offset;
	}
}
