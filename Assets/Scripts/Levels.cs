/*
 * Shows the end-of-stage screen. Start reads the saved score and level and computes the stage
 * target. If the stage is cleared, it stores the level-end score, updates the high score and
 * advances level and target. It then sets the shield, bomb and bonus flags for the resulting
 * level. OnGUI draws either the cleared screen, whose next button saves the new level and target,
 * or the failed screen, whose retry restores the score from the start of the stage.
 */
using UnityEngine;


[System.Serializable]
public class Levels : MonoBehaviour 
{
	private int level, score;			//level control
	
	/// <summary>
	/// Decided once in Start; selects which screen OnGUI draws.
	/// </summary>
	private bool clear;
	
	private int lastLevelScore;
	
	public int shieldLevel;
	public int bombLevel;
	public int bonusLevelInterval;
	
	private int incFactor;
	
	public Texture2D background;
	public GUIStyle textStyle;
	public GUIStyle restartStyle;
	public GUIStyle retryStyle;
	public GUIStyle nextStyle;
	public GUIStyle quitStyle;
	public GUIStyle moreStyle;
	
	private int highScore;
	
	
	private int buttonHeight, buttonWidth;
	
	private int target;
	
	/// <summary>
	/// incFactor is the quadratic term of the target formula used in Start.
	/// </summary>
	public Levels ()
	{
		incFactor = 20;
	}
	
	public virtual void Update()
	{
		
		
	}
	
	public virtual void Start () 
	{
		Camera.mainCamera.SendMessage ("EnableBannerAds");
		
		score = PlayerPrefs.GetInt("Score", 0);
		lastLevelScore = PlayerPrefs.GetInt("LevelEndScore", 0);
		
		level = PlayerPrefs.GetInt ("Level", 1);
		
		print (level);

		// Target grows quadratically: level 2 gives 2 * (160 + 40) = 400, and level 3 gives 3 *
		// (160 + 60) = 660.
		if (level == 1) target = 50;
		else target = level * (160 + level*incFactor);
		print (target);
		
		// The score must exceed the target strictly, and every level that is a multiple of
		// bonusLevelInterval passes regardless of score; bonusLevelInterval must be nonzero. With
		// level 2 and score 450, the stage clears, level becomes 3 and target becomes 660.
		if (score > target || level % bonusLevelInterval == 0)										//next level
		{																			//level cleared
			clear = true;
			
			PlayerPrefs.SetInt ("LevelEndScore", score);
			
			
			var prevRecordScore =  PlayerPrefs.GetInt ("HighScore", 0);
			if (score > prevRecordScore)										//store hight score on goin to nxt level
				PlayerPrefs.SetInt("HighScore", score);	
			
			level++;																//level increment
			target = level * (160 + level*incFactor);
		}
		
		// These checks use the level after any increment, so they prepare flags for the coming
		// stage; here they only ever set flags to 1.
		if (level >= shieldLevel)
		{
			PlayerPrefs.SetInt("isShield", 1);
		}
		if (level >= bombLevel)
		{
			PlayerPrefs.SetInt("isBomb", 1);
		}
		if (level % bonusLevelInterval == 0)
		{
			PlayerPrefs.SetInt("isBonus", 1);
		}

		// Read after the possible update above, so it includes this stage's score.
		highScore = PlayerPrefs.GetInt("HighScore", 0);
		
		buttonHeight = Screen.height / 12;
		buttonWidth  = (int)(buttonHeight*3.54f);
	}
	
	public virtual void OnGUI()
	{
		GUI.DrawTexture (new Rect(0, 0, Screen.width, Screen.height), background);
		
		GUI.BeginGroup (new Rect(Screen.width/2 - buttonWidth/2, Screen.height/5.5f, 
			buttonWidth, Screen.height-Screen.height/5.5f));
		
		if (clear)			//MAIN GUI in CENTER
		{
			// level was already incremented in Start, so level - 1 is the stage just cleared.
			GUI.Label (new Rect (0, 0, buttonWidth, 40), "Stage "+(level-1)+" Clear", textStyle);

			GUI.Label (new Rect (0, 40, buttonWidth, 40), "Your Score "+score, textStyle);
			GUI.Label (new Rect (0, 80, buttonWidth, 40), "High Score : "+PlayerPrefs.GetInt("HighScore", 0), textStyle);
			if (level > 0 && level % bonusLevelInterval == 0)
				GUI.Label (new Rect (0, 120, buttonWidth, 40), "Bonus Stage", textStyle);
			else
				GUI.Label (new Rect (0, 120, buttonWidth, 40), "Next Target : "+target, textStyle);
				
			
			if (GUI.Button (new Rect (0, 170, buttonWidth, buttonHeight), "", nextStyle))		   // next level
			{
				// Only this button writes the incremented level, so the advance decided in Start
				// takes effect when next is pressed.
				PlayerPrefs.SetInt("Level", level);					
				PlayerPrefs.SetInt("Target", target);	
				Application.LoadLevel ("main");
			}
			if (GUI.Button (new Rect (0, buttonHeight+190, buttonWidth, buttonHeight), "", restartStyle))
			{												//restart whole game
				PlayerPrefs.DeleteAll();						// remove every info
				
				Application.LoadLevel("Startup");
				PlayerPrefs.SetInt ("HighScore", highScore);					
			}
			    if (GUI.Button (new Rect (0, 2*buttonHeight + 200, buttonWidth, buttonHeight), "", moreStyle))
			    {
			    Application.LoadLevel("MoreApp");
			    }
			   
			if (GUI.Button (new Rect (0, 3*buttonHeight + 215, buttonWidth, buttonHeight), "", quitStyle))
			{
				var savedLevel = PlayerPrefs.GetInt ("Level", 1);
				PlayerPrefs.DeleteAll();
				PlayerPrefs.SetInt ("Level", savedLevel);
				PlayerPrefs.SetInt("LevelEndScore", score);
				PlayerPrefs.SetInt ("HighScore", highScore);
				PlayerPrefs.SetInt ("Target", target);
				Application.Quit();
			}
			
		}
		else
		{
			GUI.Label (new Rect (0, 0, buttonWidth, 40), "Stage Failed", textStyle);
			GUI.Label (new Rect (0, 40, buttonWidth, 40), "Score "+score, textStyle);
			if (GUI.Button (new Rect (0, 100, buttonWidth, buttonHeight), "", retryStyle))			//restart level
			{
				// LevelEndScore holds the score at the end of the last cleared stage, so retry
				// discards points earned in the failed stage.
				PlayerPrefs.SetInt("Score", lastLevelScore);										
				Application.LoadLevel("Main");	// score remains
			}
			if (GUI.Button (new Rect (0, buttonHeight+110, buttonWidth, buttonHeight), "", restartStyle))
			{														//restart whole game
				PlayerPrefs.DeleteAll();						// remove every info
				
				PlayerPrefs.SetInt ("HighScore", highScore);					
				Application.LoadLevel ("Startup");
			}
			
			    if (GUI.Button (new Rect (0, 2*buttonHeight + 120, buttonWidth, buttonHeight), "", moreStyle))
			    {
			    Application.LoadLevel("MoreApp");
			    }   
			if (GUI.Button (new Rect (0, 3*buttonHeight + 130, buttonWidth, buttonHeight), "", quitStyle))
			{
				var savedLevel = PlayerPrefs.GetInt ("Level", 1);
				var savedLevelEndScore = PlayerPrefs.GetInt("LevelEndScore", 0);
				PlayerPrefs.DeleteAll();
				
				PlayerPrefs.SetInt("Level", savedLevel);
				PlayerPrefs.SetInt("LevelEndScore", savedLevelEndScore);
				PlayerPrefs.SetInt ("HighScore", highScore);
				PlayerPrefs.SetInt ("Target", target);
				Application.Quit();
			}
		}
		
		GUI.EndGroup ();
	}
	

}
