/*
 * Trigger that destroys each entering object after sending ContinueHit or MissHit to the main
 * camera, chosen by that object's Player.isHit.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerDestroy : MonoBehaviour
{
	public virtual void Update()
	{
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		// The entering collider must carry a Player component.
		if (((Player)other.GetComponent(typeof(Player))).isHit)
		{
			Camera.mainCamera.SendMessage("ContinueHit");
		}
		else
		{
			Camera.mainCamera.SendMessage("MissHit");
		}
		UnityEngine.Object.Destroy(other.gameObject);
	}

	public virtual void Main()
	{
	}
}
