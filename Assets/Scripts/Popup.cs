/*
 * Floating effect that rises 0.02 units and loses 0.02 alpha every frame, then destroys itself two
 * seconds after Start; because the steps are per frame, its speed depends on frame rate.
 */
using System;
using UnityEngine;

[Serializable]
public class Popup : MonoBehaviour
{
	private float life;

	private float BirthTime;

	public Popup()
	{
		life = 2f;
	}

	public virtual void Start()
	{
		BirthTime = Time.time;
	}

	public virtual void Update()
	{
		if (Time.time - BirthTime > life)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		Vector3 position = transform.position;
		position.y += 0.02f;
		transform.position = position;
		Color color = renderer.material.color;
		color.a -= 0.02f;
		renderer.material.color = color;
	}

	public virtual void Main()
	{
	}
}
