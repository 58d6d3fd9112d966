/*
 * Carries the isHit flag that PlayerDestroy reads; getHit sets it and Start clears it.
 */
using System;
using UnityEngine;

[Serializable]
public class Player : MonoBehaviour
{
	public bool isHit;

	public virtual void Start()
	{
		isHit = false;
	}

	public virtual void getHit()
	{
		isHit = true;
	}

	public virtual void Main()
	{
	}
}
