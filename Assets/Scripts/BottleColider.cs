/*
 * Reacts when the player clone enters an unbroken bottle's trigger. An off-centre hit plays a
 * wobble animation. A hit within 0.5 units of the bottle's x breaks it, flags the player, reports
 * the bottle's position to the main camera and adds the saved score increment.
 */
using UnityEngine;

[System.Serializable]

public class BottleColider : MonoBehaviour 
{
	public int myPosition;
	public bool isBroken;

	public AudioClip BreakSound;
	public AudioClip HitSound;
	
	public TextMesh scorePop;
	public TextMesh yesPop, bravoPop;
	
	public Transform yesPos, bravoPos;
	
	public virtual void Start ()
	{
		isBroken = false;
	}
	
	public virtual void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.name == "Player(Clone)" && !isBroken)										
		{
			// The player's side picks the animation: with the bottle at x 3.0, a player at 2.2 is
			// below 2.5 and plays RightAnimate.
			if (other.transform.position.x < transform.position.x - 0.5f)
			{
				audio.PlayOneShot (HitSound);
				animation.Play ("RightAnimate");
			}																			
			else if (other.transform.position.x > transform.position.x + 0.5f)
			{
				audio.PlayOneShot (HitSound);
				animation.Play ("LeftAnimate");
			}
			else																		//middle 
			{
				isBroken = true;
				audio.PlayOneShot (BreakSound);
				((Player)other.GetComponent(typeof(Player))).isHit = true;					//player isHit property set
					Camera.mainCamera.SendMessage ("GotHit", myPosition);
				
					var sc = PlayerPrefs.GetInt("IncrementScore", 1);
					// Setting text on scorePop before Instantiate makes the spawned copy show the
					// increment; increments below 4 also spawn yesPop, and larger ones spawn
					// bravoPop.
					scorePop.text = sc.ToString();
					var score = PlayerPrefs.GetInt("Score", 0) + sc;				//score++
					
	            	Instantiate(scorePop, transform.position, Quaternion.identity);

					PlayerPrefs.SetInt("Score", score);
										
										
					if (sc < 4)		
					{
						Instantiate (yesPop, yesPos.position, Quaternion.identity);
					}
					else
					{
						Instantiate (bravoPop, bravoPos.position, Quaternion.identity);
					}
			}
		}
	}
	
}
