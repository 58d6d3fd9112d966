/*
 * Shows the screen after a bomb hit: Start caches saved progress from PlayerPrefs and sizes the
 * buttons, and OnGUI draws the score over a full-screen background with four image buttons. Retry
 * restores the score saved at the end of the last cleared level and reloads Main. New game wipes
 * every saved key except the high score. Quit wipes them too but keeps the level, level-end score,
 * high score and target before exiting.
 */
using UnityEngine;

[System.Serializable]

public class BombHit : MonoBehaviour 
{
	private int score;
	public Texture2D background;
	public GUIStyle textStyle;
	public int lastLevelScore;	
	public GUIStyle restartStyle;
	public GUIStyle retryStyle;
	public GUIStyle quitStyle;
	public GUIStyle newgameStyle;
	public GUIStyle moreStyle;
	
	private int highScore;
	
	private int buttonHeight, buttonWidth;
	private int target;
	
	public int shieldLevel;
	public int bombLevel;
	
	public int bonusLevelInterval;
	
	public virtual void Start () 
	{
		Camera.mainCamera.SendMessage ("EnableBannerAds");
		lastLevelScore = PlayerPrefs.GetInt("LevelEndScore", 0);
		score = PlayerPrefs.GetInt("Score", 0);
		highScore = PlayerPrefs.GetInt ("HighScore", 0);
		target = PlayerPrefs.GetInt ("Target", 0);
		
		// Buttons scale with screen height: at 720 px high, buttonHeight is 60 and buttonWidth is
		// (int)212.4 = 212.
		buttonHeight = Screen.height / 12;
		buttonWidth  = (int)(buttonHeight*3.54f);
	}
	
	public virtual void OnGUI()
	{
		
		//MAIN GUI in CENTER
		
		GUI.DrawTexture (new Rect(0, 0, Screen.width, Screen.height), background);
		
		GUI.BeginGroup (new Rect(Screen.width/2 - buttonWidth/2, Screen.height/5.5f, 
			buttonWidth, Screen.height-Screen.height/5.5f));
			
		
		
		GUI.Label (new Rect (0, 0, buttonWidth, 40),"Booom !!!", textStyle);
		GUI.Label (new Rect (0, 40, buttonWidth, 40),"Score "+score, textStyle);		
		
		
		// Each button starts buttonHeight + 15 px below the previous one, so with buttonHeight 60
		// they sit at y 100, 175, 250 and 325 inside the centred group.
		if (GUI.Button (new Rect (0, 100, buttonWidth, buttonHeight), "", retryStyle)) 
		{
			PlayerPrefs.SetInt("Score", lastLevelScore);
			int level = PlayerPrefs.GetInt ("Level", 1);
			
			if (level >= shieldLevel)
				{
					PlayerPrefs.SetInt("isShield", 1);
				}
				if (level >= bombLevel)
				{
					PlayerPrefs.SetInt("isBomb", 1);
				}
				// bonusLevelInterval must be nonzero, or the modulo throws DivideByZeroException.
				if (level % bonusLevelInterval == 0)
				{
					PlayerPrefs.SetInt("isBonus", 1);
				}
			
			Application.LoadLevel ("Main");
			
		}
		
		if (GUI.Button (new Rect (0, buttonHeight + 115, buttonWidth, buttonHeight), "", newgameStyle))
		{															// REALLY RESTRATING 
			PlayerPrefs.DeleteAll();									// Start from level 1
			PlayerPrefs.SetInt ("HighScore", highScore);
			Application.LoadLevel ("Startup");
		}

		if (GUI.Button (new Rect (0, 2*buttonHeight + 130, buttonWidth, buttonHeight), "", moreStyle))
		{
			Application.LoadLevel("MoreApp");
		}

		if (GUI.Button (new Rect (0, 3*buttonHeight + 145, buttonWidth, buttonHeight), "", quitStyle))
		{
			// Level and LevelEndScore are read before DeleteAll, which would otherwise erase them.
			int savedLevel = PlayerPrefs.GetInt ("Level",1);
			int savedLevelEndScore = PlayerPrefs.GetInt("LevelEndScore", 0);
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt ("Level", savedLevel);
			PlayerPrefs.SetInt("LevelEndScore", savedLevelEndScore);
			PlayerPrefs.SetInt ("HighScore", highScore);
			PlayerPrefs.SetInt ("Target", target);
			Application.Quit();
		}
		
		GUI.EndGroup ();
	}


}
