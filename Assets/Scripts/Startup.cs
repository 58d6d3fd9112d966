/*
 * Main menu that loads Level, LevelEndScore, HighScore and Target from PlayerPrefs and draws a
 * centred column of buttons. Continue appears only when LevelEndScore is above zero. It sets the
 * one-shot shield, bomb and bonus flags and the target for the saved level, then loads "Main". The
 * new-game buttons reset progress to level 1 with a target of 50. Quitting, by button or Escape,
 * wipes PlayerPrefs and writes back the four values read in Start.
 */
using System;
using UnityEngine;

[Serializable]
public class Startup : MonoBehaviour
{
	public GUIStyle startgameStyle;

	public GUIStyle startgame1Style;

	public GUIStyle quitStyle;

	public GUIStyle textStyle;

	public GUIStyle continueStyle;

	public GUIStyle moreStyle;

	public Texture2D background;

	private int level;

	private int target;

	/// <summary>
	/// shieldLevel and bombLevel are the first levels at which Continue turns on each power-up.
	/// </summary>
	public int shieldLevel;

	public int bombLevel;

	/// <summary>
	/// Used as a divisor in OnGUI, so it must not be zero.
	/// </summary>
	public int bonusLevelInterval;

	private int levelEndScore;

	private int highScore;

	private int buttonHeight;

	private int buttonWidth;

	/// <summary>
	/// Growth term in the level target formula.
	/// </summary>
	private int incFactor;

	public Startup()
	{
		incFactor = 20;
	}

	public virtual void Start()
	{
		Camera.mainCamera.SendMessage("EnableBannerAds");
		highScore = PlayerPrefs.GetInt("HighScore", 0);
		buttonHeight = Screen.height / 12;
		buttonWidth = (int)(buttonHeight * 3.54f);
		level = PlayerPrefs.GetInt("Level", 1);
		levelEndScore = PlayerPrefs.GetInt("LevelEndScore", 0);
		target = PlayerPrefs.GetInt("Target", 0);
	}

	public virtual void Update()
	{
		if (Input.GetKey(KeyCode.Escape))
		{
			print("Quit");
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("Level", level);
			PlayerPrefs.SetInt("LevelEndScore", levelEndScore);
			PlayerPrefs.SetInt("HighScore", highScore);
			PlayerPrefs.SetInt("Target", target);
			Application.Quit();
		}
	}

	public virtual void OnGUI()
	{
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), background);
		// The group starts 1/5.5 of the way down the screen; all button rectangles below are
		// relative to it.
		GUI.BeginGroup(new Rect(Screen.width / 2 - buttonWidth / 2, Screen.height / 5.5f, buttonWidth, Screen.height - Screen.height / 5.5f));
		GUI.Label(new Rect(0f, 0f, buttonWidth, 40f), "Stage 1", textStyle);
		// These labels show fixed text whatever the saved level.
		GUI.Label(new Rect(0f, 40f, buttonWidth, 40f), "Target : 50", textStyle);
		if (levelEndScore > 0)
		{
			if (GUI.Button(new Rect(0f, 80f, buttonWidth, buttonHeight), string.Empty, continueStyle))
			{
				if (level >= shieldLevel)
				{
					PlayerPrefs.SetInt("isShield", 1);
				}
				if (level >= bombLevel)
				{
					PlayerPrefs.SetInt("isBomb", 1);
				}
				// For example, with an interval of 5, levels 5, 10 and 15 become bonus stages.
				if (level > 0 && level % bonusLevelInterval == 0)
				{
					PlayerPrefs.SetInt("isBonus", 1);
				}
				// Level 3 gives 3 * (160 + 3 * 20) = 660, and level 1 gives 180.
				int levelTarget = level * (160 + level * incFactor);
				PlayerPrefs.SetInt("Target", levelTarget);
				PlayerPrefs.SetInt("Score", levelEndScore);
				Application.LoadLevel("Main");
			}
			// This button takes the same slot as the single start button drawn when there is no
			// saved progress.
			if (GUI.Button(new Rect(0f, buttonHeight + 95, buttonWidth, buttonHeight), string.Empty, startgameStyle))
			{
				PlayerPrefs.SetInt("Score", 0);
				PlayerPrefs.SetInt("Level", 1);
				PlayerPrefs.SetInt("LevelEndScore", 0);
				PlayerPrefs.SetInt("Target", 50);
				PlayerPrefs.SetInt("TimeLimit", 60);
				PlayerPrefs.GetInt("isBomb", 0);
				PlayerPrefs.GetInt("isShield", 0);
				PlayerPrefs.GetInt("isBonus", 0);
				Application.LoadLevel("Main");
			}
		}
		else if (GUI.Button(new Rect(0f, buttonHeight + 95, buttonWidth, buttonHeight), string.Empty, startgame1Style))
		{
			PlayerPrefs.SetInt("Score", 0);
			PlayerPrefs.SetInt("Level", 1);
			PlayerPrefs.SetInt("LevelEndScore", 0);
			PlayerPrefs.SetInt("Target", 50);
			PlayerPrefs.SetInt("TimeLimit", 60);
			PlayerPrefs.GetInt("isBomb", 0);
			PlayerPrefs.GetInt("isShield", 0);
			PlayerPrefs.GetInt("isBonus", 0);
			Application.LoadLevel("Main");
		}
		if (GUI.Button(new Rect(0f, 2 * buttonHeight + 110, buttonWidth, buttonHeight), string.Empty, moreStyle))
		{
			Application.LoadLevel("MoreApp");
		}
		if (GUI.Button(new Rect(0f, 3 * buttonHeight + 125, buttonWidth, buttonHeight), string.Empty, quitStyle))
		{
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("Level", level);
			PlayerPrefs.SetInt("LevelEndScore", levelEndScore);
			PlayerPrefs.SetInt("HighScore", highScore);
			PlayerPrefs.SetInt("Target", target);
			Application.Quit();
		}
		GUI.EndGroup();
	}

	public virtual void Main()
	{
	}
}
