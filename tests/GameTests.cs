/*
 * Drives the game end to end through text commands such as click, swipe, wait and back, sent to
 * Game.Command. The tests check the screen text it returns or the engine log gathered in a
 * StringWriter. Engine, PlayerPrefs, Random and AdmobActivity keep static state, so parallel runs
 * are switched off and each test depends on its constructor to clear saved keys and start the game
 * afresh. Saved and Stage imitate an earlier run by writing Level and LevelEndScore before
 * starting again. WaitFor reads spawn positions back out of the instantiated log lines so a throw
 * can be aimed at them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Collects every engine line for the whole test. Counts over log.ToString() therefore include
	/// everything since the constructor, and WaitFor matches the earliest line unless the builder
	/// is cleared.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	public GameTests()
	{
		// Redirected before Game.Start so that lines written while the game starts are captured
		// too.
		Engine.output = log;
		// PlayerPrefs is static and outlives each test instance, so keys saved by the previous
		// test are wiped here.
		PlayerPrefs.DeleteAll();
		Game.Start(null);
	}

	static string Run(params string[] commands)
	{
		// Only the last command's screen comes back; Run("back", "wait 10") returns the screen
		// after the wait, and earlier commands count only through their effects and the log.
		string screen = null;
		foreach (var command in commands) screen = Game.Command(command);
		return screen;
	}

	// A throw from the ball that reaches the bottle row at world x (2 units between bottles).
	static string Throw(float x) => Run(FormattableString.Invariant($"swipe 240 169 {240 + 32 * x} 400"));

	// What an earlier run's quit leaves; the program starts again at the title.
	static void Saved(int level, int levelEndScore)
	{
		// Only these two keys are written; any other key keeps what the test set beforehand, as
		// ClearedStageGoesOnAndSavesABetterHighScore does with HighScore.
		PlayerPrefs.SetInt("Level", level);
		PlayerPrefs.SetInt("LevelEndScore", levelEndScore);
		Game.Start(null);
	}

	// Continues the saved game, starts the clock without a throw and lets the stage run out.
	static string Stage(int level, int score)
	{
		Saved(level, score);
		// A swipe from 10,10 to 10,10 misses the ball, which still starts the clock, as
		// SwipeOffTheBallThrowsNothingButStartsTheClock shows. In
		// ClockStartsWithTheFirstThrowAndTimeUpLeadsToLevels, Time Up shows by 61 seconds and
		// Levels within two more, so 64 leaves a margin.
		return Run("click continue", "swipe 10 10 10 10", "wait 64");
	}

	// Waits until the game instantiates NAME and gives its x.
	float WaitFor(string name)
	{
		// Captures x from the first "instantiated NAME(Clone) at (x, ..." line. Vector3 prints one
		// decimal, so "(-2.0, -1.0, 23.0)" gives -2.
		var placed = new Regex("instantiated " + Regex.Escape(name) + @"\(Clone\) at \((-?[\d.]+)");
		// Up to 140 half-second waits, or 70 seconds of game time, checking the whole log after
		// each. If nothing matches, the empty group makes float.Parse throw and the test fails.
		for (int i = 0; i < 140 && !placed.IsMatch(log.ToString()); i++) Run("wait 0.5");
		return float.Parse(placed.Match(log.ToString()).Groups[1].Value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The pattern is a regex, so callers escape literal parentheses in clone names.
	/// </summary>
	static int Count(string screen, string pattern) => Regex.Matches(screen, pattern).Count;

	[Fact]
	public void TitleShowsStageTargetAndBanner()
	{
		var screen = Run("wait 0");
		Assert.Contains("== Startup | banner shown", screen);
		Assert.Contains("label: Stage 1\nlabel: Target : 50\nbuttons: startgame1 more quit\n", screen);
	}

	[Fact]
	public void NewGameStartsLevelOneWithFiveBottles()
	{
		var screen = Run("click startgame1");
		Assert.Contains("== Main | banner hidden", screen);
		Assert.Contains("Score: Score : 0\nTime: Time : 60\nTarget: Target : 50\nLevel: Level : 1\n", screen);
		// One line of the form BottleN: bottleN for each unbroken bottle.
		Assert.Equal(5, Count(screen, @"Bottle\d: bottle\d"));
		// The default of -1 tells a missing key apart from a stored 0, so Score must really be
		// stored as 0.
		Assert.Equal((0, 1, 50), (PlayerPrefs.GetInt("Score", -1), PlayerPrefs.GetInt("Level", 0), PlayerPrefs.GetInt("Target", 0)));
	}

	[Fact]
	public void ThrowBreaksTheBottleItMeetsAndScores()
	{
		Run("click startgame1");
		Throw(0);
		// SwipeOffTheBallThrowsNothingButStartsTheClock logs one Player clone before any throw, so
		// the second one here follows the throw.
		Assert.Equal(2, Count(log.ToString(), @"instantiated Player\(Clone\) at \(0.0, -1.0, 3.0\)"));
		var screen = Run("wait 4");
		Assert.Contains("Score: Score : 1\n", screen);
		Assert.Matches(@"Bottle2: broken\d", screen);
		Assert.Contains("sound break\ninstantiated BrokeAnimation(Clone) at (0.0, -1.0, 23.0)\ninstantiated ScorePop(Clone)", log.ToString());
		Assert.Contains("YesPop(Clone): Yes", screen);
		Throw(-2);
		// The second straight hit adds 2, so 1 + 2 = 3.
		Assert.Contains("Score: Score : 3\n", Run("wait 4"));
	}

	[Fact]
	public void SideHitRocksTheBottleAndScoresNothing()
	{
		Run("click startgame1");
		// The ball lands 0.62 right of Bottle2's centre at x 0 and rocks it. The next test breaks
		// with 0.45 and rocks Bottle1 with 0.62 to its left, so the break limit lies between 0.45
		// and 0.62.
		Throw(0.62f);
		var screen = Run("wait 4");
		Assert.Contains("sound hit\nanimation Bottle2 LeftAnimate", log.ToString());
		Assert.Equal(1, Count(log.ToString(), "sound hit"));
		Assert.Matches(@"Bottle2: bottle\d", screen);
		Assert.Contains("Score: Score : 0\n", screen);
	}

	[Fact]
	public void CentreWithinHalfAUnitBreaksAndBeyondRocksTheOtherWay()
	{
		Run("click startgame1");
		Throw(-2.62f);
		Throw(0.45f);
		var screen = Run("wait 4");
		Assert.Contains("animation Bottle1 RightAnimate", log.ToString());
		Assert.Matches(@"Bottle1: bottle\d", screen);
		Assert.Matches(@"Bottle2: broken\d", screen);
	}

	[Fact]
	public void ComboRisesToBravoAndAMissSetsItBack()
	{
		Run("click startgame1");
		// Four straight hits score 1 + 2 + 3 + 4 = 10 and give four pops, three Yes and one Bravo.
		foreach (var x in new[] { -4, -2, 0, 2 }) { Throw(x); Run("wait 4"); }
		Assert.Contains("Score: Score : 10\n", Run("wait 0"));
		Assert.Equal(3, Count(log.ToString(), @"YesPop\(Clone\) at"));
		Assert.Equal(1, Count(log.ToString(), @"BravoPop\(Clone\) at"));
		// x 1 falls between the bottles at 0 and 2 and misses, so the hit at 4 scores only 1,
		// making 11.
		Throw(1);
		Run("wait 4");
		Throw(4);
		var screen = Run("wait 4");
		Assert.Contains("Score: Score : 11\n", screen);
		Assert.Contains("ScorePop(Clone): 1", screen);
	}

	[Fact]
	public void FullRackBringsStarsThenFiveNewBottles()
	{
		Run("click startgame1");
		// Five throws with no wait between them, one at each bottle from x -4 to 4.
		foreach (var x in new[] { -4, -2, 0, 2, 4 }) Throw(x);
		var screen = Run("wait 4");
		Assert.Equal(5, Count(screen, @"Bottle\d: broken\d"));
		Assert.Contains("instantiated Stars(Clone) at (0.0, -1.0, 23.0)\nsound stars", log.ToString());
		Assert.Equal(5, Count(Run("wait 1"), @"Bottle\d: bottle\d"));
	}

	[Fact]
	public void ClockStartsWithTheFirstThrowAndTimeUpLeadsToLevels()
	{
		Run("click startgame1");
		// Five seconds without a throw leave the clock at 60.
		Assert.Contains("Time: Time : 60\n", Run("wait 5"));
		Throw(0);
		Assert.Contains("Time: Time : 49\n", Run("wait 10"));
		Assert.Contains("TimeUp(Clone): Time Up", Run("wait 51"));
		Assert.Contains("sound timeup", log.ToString());
		// Time Up shows 61 seconds after the throw, and two seconds later the Levels screen
		// appears.
		Assert.Contains("== Levels", Run("wait 2"));
	}

	[Fact]
	public void FailedStageRetriesWithTheScoreTheLevelBeganWith()
	{
		Saved(2, 30);
		Run("click continue");
		Throw(0);
		var screen = Run("wait 64");
		Assert.Contains("== Levels | banner shown", screen);
		// 31 is LevelEndScore 30 plus the point for the throw, and retry goes back to 30.
		Assert.Contains("label: Stage Failed\nlabel: Score 31\nbuttons: retry restart more quit\n", screen);
		screen = Run("click retry");
		Assert.Contains("Score: Score : 30\n", screen);
		Assert.Contains("Level: Level : 2\n", screen);
	}

	[Theory]
	[InlineData(1, 51, "label: Stage 1 Clear\nlabel: Your Score 51\nlabel: High Score : 51\nlabel: Next Target : 400\n")]
	[InlineData(1, 50, "label: Stage Failed\n")]
	[InlineData(3, 661, "label: Stage 3 Clear\nlabel: Your Score 661\nlabel: High Score : 661\nlabel: Bonus Stage\n")]
	[InlineData(3, 660, "label: Stage Failed\n")]
	[InlineData(4, 1, "label: Stage 4 Clear\nlabel: Your Score 1\nlabel: High Score : 1\nlabel: Next Target : 1300\n")]
	public void StageClearsAboveTheTargetOrOnEveryFourthLevel(int level, int score, string labels)
	{
		// A target must be beaten, not met: level 1 clears with 51 but not 50, level 3 needs more
		// than 660, and level 4, a bonus stage, clears with 1.
		Assert.Contains(labels, Stage(level, score));
	}

	[Fact]
	public void ClearedStageGoesOnAndSavesABetterHighScore()
	{
		PlayerPrefs.SetInt("HighScore", 90);
		PlayerPrefs.SetInt("Level", 1);
		PlayerPrefs.SetInt("LevelEndScore", 60);
		Game.Start(null);
		// The saved 90 beats this run's 60, so it stays and is shown.
		Assert.Contains("label: High Score : 90\n", Run("click continue", "swipe 10 10 10 10", "wait 64"));
		var screen = Run("click next");
		Assert.Contains("Target: Target : 400\nLevel: Level : 2\n", screen);
		Assert.Contains("Score: Score : 60\n", screen);
	}

	[Fact]
	public void QuitKeepsProgressSavesAndEnds()
	{
		foreach (var key in new[] { "Level", "LevelEndScore", "HighScore", "Target", "Score", "isShield" }) PlayerPrefs.SetInt(key, 7);
		Game.Start(null);
		Run("click quit");
		Assert.True(Engine.quit);
		Assert.Contains("quit", log.ToString());
		Assert.Equal((7, 7, 7, 7), (PlayerPrefs.GetInt("Level", 0), PlayerPrefs.GetInt("LevelEndScore", 0), PlayerPrefs.GetInt("HighScore", 0), PlayerPrefs.GetInt("Target", 0)));
		// The -1 defaults show that quit removed Score and isShield, while the other four keys
		// keep 7.
		Assert.Equal((-1, -1), (PlayerPrefs.GetInt("Score", -1), PlayerPrefs.GetInt("isShield", -1)));
	}

	[Fact]
	public void BackOnTheTitleAndRestartOnLevelsKeepWhatTheyShould()
	{
		PlayerPrefs.SetInt("HighScore", 20);
		Stage(1, 20);
		Run("click restart");
		// Restart removes Level but keeps HighScore.
		Assert.Equal((-1, 20), (PlayerPrefs.GetInt("Level", -1), PlayerPrefs.GetInt("HighScore", -1)));
		PlayerPrefs.SetInt("Score", 5);
		Run("back");
		Assert.True(Engine.quit);
		// Back on the title quits; Level has been stored as 1 again and the Score set to 5 is
		// removed.
		Assert.Equal((1, 20, -1), (PlayerPrefs.GetInt("Level", -1), PlayerPrefs.GetInt("HighScore", -1), PlayerPrefs.GetInt("Score", -1)));
	}

	[Fact]
	public void ContinueInALaterRunResumesTheSavedLevel()
	{
		Stage(1, 51);
		Run("click quit");
		Game.Start(null);
		Assert.Contains("buttons: continue startgame more quit\n", Run("wait 0"));
		var screen = Run("click continue");
		Assert.Contains("Score: Score : 51\nTime: Time : 60\nTarget: Target : 180\nLevel: Level : 1\n", screen);
	}

	[Fact]
	public void ShieldAtLevelThreeBouncesTheBall()
	{
		Saved(3, 1);
		// Reseeding makes the shield's spawn time and place repeat, so the 20 to 28 second window
		// and the aim at its x hold.
		UnityEngine.Random.seed = 1;
		Run("click continue");
		var x = WaitFor("Shield");
		Assert.InRange(Time.time, 20, 28);
		Throw(x);
		var screen = Run("wait 4");
		Assert.Contains("sound reflect", log.ToString());
		Assert.DoesNotContain("sound break", log.ToString());
		// The bounced ball breaks nothing, so the score stays at the saved 1.
		Assert.Contains("Score: Score : 1\n", screen);
	}

	[Fact]
	public void BombAtLevelFiveExplodesAndRetryRestoresTheLevel()
	{
		Saved(5, 700);
		UnityEngine.Random.seed = 3;
		Run("click continue");
		// Throw(0) starts the clock before waiting for the bomb.
		Throw(0);
		var x = WaitFor("Bomb");
		Assert.InRange(Time.time, 47, 53);
		Throw(x);
		Run("wait 4");
		Assert.Contains("sound explosion", log.ToString());
		Assert.Contains("instantiated BombAnimation(Clone)", log.ToString());
		var screen = Run("wait 1");
		Assert.Contains("== BombHit | banner shown", screen);
		Assert.Contains("label: Booom !!!\nlabel: Score 701\nbuttons: retry newgame more quit\n", screen);
		Assert.Contains("Score: Score : 700\n", Run("click retry"));
		// With the log cleared, WaitFor can only find a bomb placed after the retry.
		log.GetStringBuilder().Clear();
		WaitFor("Bomb");
	}

	[Fact]
	public void BonusStageRefillsHasNoPowerUpsAndClears()
	{
		Saved(4, 10);
		var screen = Run("click continue");
		// The bonus level runs a 30-second clock and shows no numeric target.
		Assert.Contains("Time: Time : 30\nTarget: Bonus Stage\n", screen);
		Throw(0);
		Assert.Matches(@"Bottle2: broken\d", Run("wait 3.5"));
		// The broken bottle is back between 3.5 and 4 seconds after the throw.
		Assert.Matches(@"Bottle2: bottle\d", Run("wait 0.5"));
		Assert.Contains("label: Stage 4 Clear", Run("wait 30"));
		Assert.DoesNotContain("Shield(Clone)", log.ToString());
		Assert.DoesNotContain("Bomb(Clone)", log.ToString());
	}

	[Fact]
	public void PauseStopsClockAndMotionUntilResume()
	{
		Run("click startgame1");
		Throw(0);
		var time = Regex.Match(Run("wait 1"), @"Time : \d+").Value;
		var screen = Run("back", "wait 10");
		Assert.Contains("== Main | banner shown", screen);
		Assert.Contains("buttons: resume quit\n", screen);
		// The time read one second after the throw must still match ten seconds into the pause and
		// again after resume.
		Assert.Contains(time, screen);
		Assert.Matches(@"Bottle2: bottle\d", screen);
		screen = Run("click resume");
		Assert.Contains("== Main | banner hidden", screen);
		Assert.Contains(time, screen);
		Assert.Matches(@"Bottle2: broken\d", Run("wait 3"));
		Run("back", "click quit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void MoreAppsShowsTheFullScreenAdUntilBack()
	{
		var screen = Run("click more");
		Assert.Contains("== MoreApp | banner hidden | full-screen ad shown\nlabel: Loading..\n", screen);
		Assert.Contains("== Startup | banner shown | full-screen ad hidden\n", Run("back"));
	}

	[Fact]
	public void AdMobReachesTheActivityOnEveryScreen()
	{
		// Select is lazy: each command runs only when ToArray enumerates inside the Assert, and
		// its tuple is read right after it.
		var shown = new[] { "wait 0", "click more", "back", "click startgame1", "back", "click resume" }
			.Select(command => { Run(command); return (AdmobActivity.current.banner, AdmobActivity.current.fullScreen); });
		Assert.Equal(new[] { (true, false), (false, true), (true, false), (false, false), (true, false), (false, false) }, shown.ToArray());
	}

	[Fact]
	public void SwipeOffTheBallThrowsNothingButStartsTheClock()
	{
		Run("click startgame1");
		// Started by the swipe, the clock reads 57 two seconds later, and only the initial Player
		// clone is logged.
		Assert.Contains("Time: Time : 57\n", Run("swipe 100 100 240 400", "wait 2"));
		Assert.Equal(1, Count(log.ToString(), @"instantiated Player\(Clone\)"));
	}

	[Fact]
	public void ThrowAtABrokenBottleScoresNothingAndResetsTheCombo()
	{
		Run("click startgame1");
		Throw(0);
		Run("wait 4");
		// After one break the next hit would be worth 2; a throw at the broken bottle adds nothing
		// and sets it back to 1.
		Assert.Equal(2, PlayerPrefs.GetInt("IncrementScore", 0));
		Throw(0);
		Assert.Contains("Score: Score : 1\n", Run("wait 4"));
		Assert.Equal(1, PlayerPrefs.GetInt("IncrementScore", 0));
	}
}
