/*
 * Temporary reflector that lives a random 4 to 7 whole seconds and reverses the z velocity of each
 * rigidbody entering its trigger while playing reflectSound.
 */
using System;
using UnityEngine;

[Serializable]
public class Shield : MonoBehaviour
{
	private float life;

	private float BirthTime;

	public AudioClip reflectSound;

	public virtual void Start()
	{
		life = UnityEngine.Random.Range(4, 8);
		BirthTime = Time.time;
	}

	public virtual void Update()
	{
		if (Time.time - BirthTime > life)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		Vector3 velocity = other.rigidbody.velocity;
		velocity.z *= -1f;
		other.rigidbody.velocity = velocity;
		audio.PlayOneShot(reflectSound);
	}

	public virtual void Main()
	{
	}
}
