/*
 * Time-up banner that starts fully transparent. Each frame it moves 0.05 toward negative z and
 * gains 0.05 alpha, so alpha reaches 1 after 20 frames. It destroys itself two seconds after
 * Start.
 */
using System;
using UnityEngine;

[Serializable]
public class TimeUP : MonoBehaviour
{
	private float life;

	private float BirthTime;

	public TimeUP()
	{
		life = 2f;
	}

	public virtual void Start()
	{
		BirthTime = Time.time;
		Color color = renderer.material.color;
		color.a = 0f;
		renderer.material.color = color;
	}

	public virtual void Update()
	{
		if (Time.time - BirthTime > life)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		Vector3 position = transform.position;
		position.z -= 0.05f;
		transform.position = position;
		Color color = renderer.material.color;
		color.a += 0.05f;
		renderer.material.color = color;
	}

	public virtual void Main()
	{
	}
}
