/*
 * Lives a random number of seconds, then removes itself; any trigger contact sends BombHit to the
 * main camera, spawns an explosion, plays a sound and destroys the other object.
 */
using UnityEngine;

[System.Serializable]

public class Bomb : MonoBehaviour 
{
	private float life;
	private float BirthTime;
	
	public GameObject bombAnimation;
	public AudioClip exploisionSound;

	public virtual void Start () 
	{
		// The integer overload of Random.Range excludes the maximum, so life is a whole number of
		// seconds from 2 to 7.
		life = Random.Range (2,8);
		BirthTime = Time.time;
	}

	public virtual void Update () 
	{
		if (Time.time - BirthTime > life)	Destroy (gameObject);
		//not hit the bottle, time finished, destroy
	}
	public virtual void OnTriggerEnter (Collider other)
	{
		Camera.mainCamera.SendMessage ("BombHit");

		Instantiate (bombAnimation, transform.position, Quaternion.identity);
		audio.PlayOneShot (exploisionSound);
		
		Destroy (other.gameObject);
	}


}
