/*
 * Shows only a "Loading.." label across the top of the screen, sends ad-related messages to the
 * main camera on Start, and loads the "startup" scene asynchronously when Escape is held.
 */
using System;
using UnityEngine;

[Serializable]
public class MoreApp : MonoBehaviour
{
	public Texture2D saibabaIMG;

	public Texture2D ShreenathjiIMG;

	public Texture2D SwamiNarayanIMG;

	public Texture2D TirupatiBalajiIMG;

	public Texture2D ValentineIMG;

	public Vector2 scrollPosition;

	public GUISkin skin;

	public Texture2D background;

	public Texture2D listBackground;

	public GUIStyle textStyle;

	public MoreApp()
	{
		scrollPosition = Vector2.zero;
	}

	public virtual void Start()
	{
		Camera.mainCamera.SendMessage("DisableBannerAds");
		Camera.mainCamera.SendMessage("EnableAds");
	}

	public virtual void LateUpdate()
	{
		if (Input.GetKey(KeyCode.Escape))
		{
			Camera.mainCamera.SendMessage("DisableAds");
			// GetKey is true on every frame the key stays down, so this runs each of those frames
			// until the scene changes.
			Application.LoadLevelAsync("startup");
		}
	}

	public virtual void OnGUI()
	{
		GUI.Label(new Rect(0f, 0f, Screen.width, 40f), "Loading..");
	}

	public virtual void Main()
	{
	}
}
