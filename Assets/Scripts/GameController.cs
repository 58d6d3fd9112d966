/*
 * Runs one timed round of a bottle-throwing game. Start gives each of maxBottle bottle planes a
 * random texture, spawns the first Player at SpwanPoint, and reads the level, target and one-shot
 * power-up flags from PlayerPrefs. Update turns a press on a "Player(Clone)" and its release into
 * a throw: DoInput pushes that object along the drag, and LateUpdate then spawns the next one. The
 * first release starts the countdown. GotHit marks a bottle broken; outside a bonus stage,
 * AllNewBottle refills the set once HitCount reaches maxBottle. OnGUI runs the clock on real time,
 * so a pause can shift endTime.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class GameController : MonoBehaviour
{
	public Texture2D[] Bottels;

	public Texture2D[] BrokenBottels;

	public Material[] BrokenBottelsAnimation;

	public GameObject BrokeAnimation;

	public GameObject Player;

	/// <summary>
	/// Index into Bottels, BrokenBottels and BrokenBottelsAnimation for each bottle, so those three
	/// arrays must line up entry by entry.
	/// </summary>
	private int[] BottlePattern;

	public bool[] BootleHits;

	/// <summary>
	/// Sizes BottlePattern and BootleHits. BottlePlane needs at least this many entries, and
	/// AllNewBottle also reads BottlePlane[2].
	/// </summary>
	public int maxBottle;

	public GameObject[] BottlePlane;

	public Transform SpwanPoint;

	/// <summary>
	/// Set by CreatePlayer and consumed in LateUpdate, so the replacement Player appears after this
	/// frame's Update has run.
	/// </summary>
	public bool ForceAdded;

	/// <summary>
	/// Counts GotHit calls since the last refill and is compared with maxBottle for equality.
	/// </summary>
	private int HitCount;

	private Vector3 touchStart;

	private Vector3 touchEnd;

	/// <summary>
	/// True only when the press began on a Player clone; DoInput clears it after the throw.
	/// </summary>
	private bool touched;

	private RaycastHit hit;

	private GameObject CurrentPlayer;

	/// <summary>
	/// Streak value mirrored to the "IncrementScore" key: ContinueHit raises it and MissHit resets
	/// it to 1.
	/// </summary>
	public int IncrementScore;

	public GameObject shield;

	public GameObject stars;

	/// <summary>
	/// Shield and bomb timers compare against Time.time, which stops advancing while timeScale is
	/// 0.
	/// </summary>
	private float shieldInterval;

	private float lastShieldTime;

	private float BombInterval;

	private float lastBombTime;

	public GameObject bombObj;

	public TextMesh scoreTxt;

	public TextMesh timeTxt;

	public TextMesh targetTxt;

	public TextMesh levelTxt;

	public GUIStyle resumeStyle;

	public GUIStyle quitStyle;

	public GUIStyle moreStyle;

	public int level;

	public int timelimit;

	/// <summary>
	/// The realtimeSinceStartup value at which the round ends; set on the first release and pushed
	/// back by resumeGame.
	/// </summary>
	public float endTime;

	public bool gameStart;

	private int timeLeft;

	public bool ispause;

	public float pauseTime;

	/// <summary>
	/// Once set, it blocks new throws, shield and bomb spawns, and a second timeUP.
	/// </summary>
	private bool istimeup;

	private bool isShield;

	private bool isBomb;

	private bool isBonus;

	public Transform timeupPos;

	public GameObject TimeupObj;

	public AudioClip timeAudio;

	private int buttonHeight;

	private int buttonWidth;

	public AudioClip starSound;

	public virtual void Start()
	{
		Camera.mainCamera.SendMessage("DisableAds");
		Camera.mainCamera.SendMessage("DisableBannerAds");
		IncrementScore = 1;
		BottlePattern = new int[maxBottle];
		BootleHits = new bool[maxBottle];
		for (int i = 0; i < maxBottle; i++)
		{
			// With int arguments Random.Range excludes the upper bound, so this yields 0 to
			// Bottels.Length - 1.
			BottlePattern[i] = UnityEngine.Random.Range(0, Bottels.Length);
			BootleHits[i] = false;
			BottlePlane[i].renderer.material.mainTexture = Bottels[BottlePattern[i]];
			((BottleColider)BottlePlane[i].GetComponent(typeof(BottleColider))).isBroken = false;
		}
		UnityEngine.Object.Instantiate(Player, SpwanPoint.position, Quaternion.identity);
		PlayerPrefs.SetInt("IncrementScore", 1);
		targetTxt.text = "Target : " + PlayerPrefs.GetInt("Target", 0);
		if (PlayerPrefs.GetInt("isShield", 0) == 0)
		{
			isShield = false;
		}
		else
		{
			isShield = true;
			// Random.Range(5, 10) yields 5 to 9, and integer division truncates; for example,
			// Level 3 with 7 gives (60 - 10) / 2 = 25 seconds until the first shield. Clearing the
			// flag afterwards limits the shield to this round.
			shieldInterval = (60 - (PlayerPrefs.GetInt("Level", 1) + UnityEngine.Random.Range(5, 10))) / 2;
			print("Shield : " + shieldInterval);
			lastShieldTime = Time.time;
			PlayerPrefs.SetInt("isShield", 0);
		}
		if (PlayerPrefs.GetInt("isBomb", 0) == 0)
		{
			isBomb = false;
		}
		else
		{
			isBomb = true;
			// Level 2 with a roll of 4 (from 3 to 7) gives 54 seconds until the first bomb.
			BombInterval = 60 - (PlayerPrefs.GetInt("Level", 1) + UnityEngine.Random.Range(3, 8));
			lastBombTime = Time.time;
			PlayerPrefs.SetInt("isBomb", 0);
		}
		if (PlayerPrefs.GetInt("isBonus", 0) == 0)
		{
			isBonus = false;
			// timelimit is set in both branches, so any earlier value is replaced.
			timelimit = 60;
			timeLeft = timelimit;
		}
		else
		{
			// A bonus stage turns off bomb and shield even when their flags were set above.
			targetTxt.text = "Bonus Stage";
			timelimit = 30;
			timeLeft = timelimit;
			isBonus = true;
			isBomb = false;
			isShield = false;
			PlayerPrefs.SetInt("isBonus", 0);
		}
		// For example, a 960-pixel-high screen gives buttons 80 high and (int)(80 * 3.54) = 283
		// wide.
		buttonHeight = Screen.height / 12;
		buttonWidth = (int)(buttonHeight * 3.54f);
		levelTxt.text = "Level : " + PlayerPrefs.GetInt("Level", 1);
	}

	public virtual void saveGameState()
	{
		PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score", 0));
	}

	public virtual IEnumerator BombHit()
	{
		// Setting istimeup stops throws and spawns during the one-second wait.
		istimeup = true;
		yield return new WaitForSeconds(1f);
		Application.LoadLevel("BombHit");
	}

	public virtual IEnumerator timeUP()
	{
		audio.PlayOneShot(timeAudio);
		istimeup = true;
		saveGameState();
		UnityEngine.Object.Instantiate(TimeupObj, timeupPos.position, Quaternion.identity);
		yield return new WaitForSeconds(1.5f);
		Application.LoadLevel("Levels");
	}

	public virtual void pauseGame()
	{
		Camera.mainCamera.SendMessage("EnableBannerAds");
		// timeScale 0 freezes Time.time and WaitForSeconds. The countdown runs on real time,
		// though, so the pause start is recorded here.
		pauseTime = Time.realtimeSinceStartup;
		Time.timeScale = 0f;
		ispause = true;
	}

	public virtual void resumeGame()
	{
		Camera.mainCamera.SendMessage("DisableBannerAds");
		// For example, pausing at 40.0 and resuming at 52.5 moves endTime 12.5 seconds later.
		endTime += Time.realtimeSinceStartup - pauseTime;
		ispause = false;
		Time.timeScale = 1f;
	}

	public virtual void OnGUI()
	{
		scoreTxt.text = "Score : " + PlayerPrefs.GetInt("Score", 0);
		if (gameStart && !ispause)
		{
			// Before the first throw timeLeft stays at timelimit. The int cast truncates toward
			// zero: -0.5 becomes 0, so timeLeft goes negative only one full second after endTime.
			timeLeft = (int)(endTime - Time.realtimeSinceStartup);
		}
		// OnGUI can run several times per frame; setting istimeup first keeps timeUP from starting
		// twice.
		if (timeLeft < 0 && !istimeup)
		{
			istimeup = true;
			StartCoroutine(timeUP());
		}
		else
		{
			timeTxt.text = ((timeLeft > 0) ? ("Time : " + timeLeft) : "Time : 0");
		}
		if (ispause)
		{
			// Resume sits one button height above the screen centre and quit one button height
			// below it.
			if (GUI.Button(new Rect(Screen.width / 2 - buttonWidth / 2, Screen.height / 2 - buttonHeight, buttonWidth, buttonHeight), string.Empty, resumeStyle))
			{
				resumeGame();
			}
			if (GUI.Button(new Rect(Screen.width / 2 - buttonWidth / 2, Screen.height / 2 + buttonHeight, buttonWidth, buttonHeight), string.Empty, quitStyle))
			{
				int savedLevel = PlayerPrefs.GetInt("Level", 1);
				int savedLevelEndScore = PlayerPrefs.GetInt("LevelEndScore", 0);
				int savedHighScore = PlayerPrefs.GetInt("HighScore", 0);
				int savedTarget = PlayerPrefs.GetInt("Target", 0);
				// Every key is wiped except these four progress values, which are read first and
				// written back.
				PlayerPrefs.DeleteAll();
				PlayerPrefs.SetInt("Level", savedLevel);
				PlayerPrefs.SetInt("LevelEndScore", savedLevelEndScore);
				PlayerPrefs.SetInt("HighScore", savedHighScore);
				PlayerPrefs.SetInt("Target", savedTarget);
				Application.Quit();
			}
		}
	}

	public virtual void CreateShield()
	{
		int bottle = UnityEngine.Random.Range(0, maxBottle);
		Vector3 position = BottlePlane[bottle].transform.position;
		UnityEngine.Object.Instantiate(shield, position, Quaternion.Euler(0f, 180f, 180f));
	}

	public virtual void CreateBomb()
	{
		int bottle = UnityEngine.Random.Range(0, maxBottle);
		Vector3 position = BottlePlane[bottle].transform.position;
		// The bomb is offset one unit down and half a unit toward negative z from the chosen
		// bottle.
		position.y--;
		position.z -= 0.5f;
		UnityEngine.Object.Instantiate(bombObj, position, Quaternion.Euler(90f, 180f, 0f));
	}

	public virtual IEnumerator GotHit(int pos)
	{
		BootleHits[pos] = true;
		BottlePlane[pos].renderer.material.mainTexture = BrokenBottels[BottlePattern[pos]];
		// The material is set on BrokeAnimation before Instantiate, so the clone shows this
		// bottle's animation.
		BrokeAnimation.renderer.material = BrokenBottelsAnimation[BottlePattern[pos]];
		HitCount++;
		UnityEngine.Object.Instantiate(BrokeAnimation, BottlePlane[pos].transform.position, Quaternion.identity);
		// In a bonus stage each bottle restores itself after 0.5 s, since the full-set refill in
		// Update is skipped.
		if (isBonus)
		{
			yield return new WaitForSeconds(0.5f);
			BottlePattern[pos] = UnityEngine.Random.Range(0, Bottels.Length);
			BootleHits[pos] = false;
			BottlePlane[pos].renderer.material.mainTexture = Bottels[BottlePattern[pos]];
			((BottleColider)BottlePlane[pos].GetComponent(typeof(BottleColider))).isBroken = false;
		}
	}

	public virtual void ContinueHit()
	{
		// Pre-increment: the first consecutive hit stores 2.
		PlayerPrefs.SetInt("IncrementScore", ++IncrementScore);
	}

	public virtual void MissHit()
	{
		IncrementScore = 1;
		PlayerPrefs.SetInt("IncrementScore", IncrementScore);
	}

	public virtual void Update()
	{
		if (Input.GetKey(KeyCode.Escape))
		{
			pauseGame();
		}
		if (Input.GetButtonDown("Fire1"))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Instantiated clones are named after their original with "(Clone)", so only spawned
			// Player copies can be picked.
			if (Physics.Raycast(ray, out hit, float.PositiveInfinity) && hit.collider.gameObject.name == "Player(Clone)")
			{
				CurrentPlayer = hit.collider.gameObject;
				touched = true;
			}
			touchStart = Input.mousePosition;
		}
		// Releases after time-up are ignored.
		if (Input.GetButtonUp("Fire1") && !istimeup)
		{
			touchEnd = Input.mousePosition;
			DoInput();
		}
		if (HitCount == maxBottle && !isBonus)
		{
			// HitCount is reset before the coroutine starts, so the refill begins only once.
			HitCount = 0;
			StartCoroutine(AllNewBottle());
		}
		if (HitCount == maxBottle && !isBonus)
		{
			GameObject shieldObject = GameObject.Find("Shield(Clone)");
			if (shieldObject != null)
			{
				UnityEngine.Object.Destroy(shieldObject);
			}
		}
		if (isShield && Time.time - lastShieldTime > shieldInterval && !istimeup)
		{
			// After the first spawn, the interval is rerolled to 15 to 29 seconds.
			shieldInterval = UnityEngine.Random.Range(15, 30);
			CreateShield();
			lastShieldTime = Time.time;
		}
		if (isBomb && Time.time - lastBombTime > BombInterval && !istimeup)
		{
			BombInterval = UnityEngine.Random.Range(15, 30);
			CreateBomb();
			lastBombTime = Time.time;
		}
	}

	public virtual IEnumerator AllNewBottle()
	{
		UnityEngine.Object.Instantiate(stars, BottlePlane[2].transform.position, Quaternion.identity);
		audio.PlayOneShot(starSound);
		// The refill waits one scaled second after the stars and sound.
		yield return new WaitForSeconds(1f);
		for (int i = 0; i < maxBottle; i++)
		{
			BottlePattern[i] = UnityEngine.Random.Range(0, Bottels.Length);
		}
		for (int i = 0; i < maxBottle; i++)
		{
			BootleHits[i] = false;
			BottlePlane[i].renderer.material.mainTexture = Bottels[BottlePattern[i]];
			((BottleColider)BottlePlane[i].GetComponent(typeof(BottleColider))).isBroken = false;
		}
	}

	public virtual void DoInput()
	{
		if (touched)
		{
			touched = false;
			touchStart.z = Camera.main.nearClipPlane - 0.1f;
			touchEnd.z = Camera.main.nearClipPlane - 0.08f;
			Vector3 startPoint = Camera.main.ScreenToWorldPoint(touchStart);
			Vector3 endPoint = Camera.main.ScreenToWorldPoint(touchEnd);
			// Only the x difference of the drag survives: y is dropped and z is fixed at 0.2. A
			// 0.5-unit sideways drag gives the impulse (15, 0, 6).
			Vector3 direction = endPoint - startPoint;
			direction.y = 0f;
			direction.z = 0.2f;
			CurrentPlayer.rigidbody.AddForce(direction * 30f, ForceMode.Impulse);
			CurrentPlayer.rigidbody.AddTorque(10000f, 0f, 0f);
			CreatePlayer();
		}
		// The first release starts the timer even when the press missed every Player.
		if (!gameStart)
		{
			gameStart = true;
			endTime = Time.realtimeSinceStartup + timelimit;
		}
	}

	public virtual void CreatePlayer()
	{
		ForceAdded = true;
	}

	public virtual void LateUpdate()
	{
		if (ForceAdded)
		{
			ForceAdded = false;
			UnityEngine.Object.Instantiate(Player, SpwanPoint.position, Quaternion.identity);
		}
	}

	public virtual void Main()
	{
	}
}
