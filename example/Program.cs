// The Unity player's part for Bottle Bash: builds the five scenes as the scene files would hold them
// (blank named textures and clips stand for art and sound), turns typed commands into touches and key
// presses, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Game
{
	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "PlayerPrefs.txt");
		Console.Write(Show());
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Console.Write(Command(line));
	}

	// Loads the prefs file (none keeps the prefs in memory) and the title screen.
	public static void Start(string prefsFile)
	{
		Engine.Reset();
		Engine.scenes["Startup"] = () => Camera<Startup>();
		Engine.scenes["Levels"] = () => Camera<Levels>();
		Engine.scenes["BombHit"] = () => Camera<BombHit>();
		Engine.scenes["MoreApp"] = () => Camera<MoreApp>();
		Engine.scenes["Main"] = BuildMain;
		PlayerPrefs.Load(prefsFile);
		Application.LoadLevel("Startup");
		Engine.Frame();
	}

	public static string Command(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Words that do not parse as invariant-culture numbers become NaN, so "swipe 1 a 2 3"
		// fails the NaN check and "wait x" fails the >= 0 test (NaN compares false), and both fall
		// to the usage text.
		var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
		switch (words.FirstOrDefault())
		{
			// Accepts exactly one style name; GUI.Click returning false means no current button
			// has that style, and no frames run then.
			case "click" when words.Length == 2:
				if (!GUI.Click(words[1])) return "no button " + words[1] + "\n";
				break;
			// The press and the lift are split by one frame so they are seen in separate frames
			// rather than as a single event.
			case "swipe" when numbers.Length == 4 && !numbers.Any(float.IsNaN):
				Input.Press(numbers[0], numbers[1]);
				Engine.Frame();
				Input.Lift(numbers[2], numbers[3]);
				break;
			case "back" when words.Length == 1:
				Input.Back();
				break;
			// Seconds become a frame count by dividing by Engine.step and rounding; with a step of
			// 0.02, "wait 1" runs 50 frames.
			case "wait" when numbers.Length == 1 && numbers[0] >= 0:
				Frames((int)Math.Round(numbers[0] / Engine.step));
				return Show();
			// Also reached for an empty line, since FirstOrDefault gives null, and for a known
			// command with the wrong number of words.
			default:
				return "commands: click STYLE | swipe X1 Y1 X2 Y2 | back | wait SECONDS\n";
		}
		// Each click, swipe or back runs two frames before the screen is printed.
		Frames(2);
		return Show();
	}

	static void Frames(int count)
	{
		// Stops early once a frame sets Engine.quit, so a quit during a wait ends the loop at
		// once.
		for (int i = 0; i < count && !Engine.quit; i++) Engine.Frame();
	}

	static string Show()
	{
		var ads = AdmobActivity.current;
		var screen = new StringBuilder($"== {Application.loadedLevelName} | banner {(ads.banner ? "shown" : "hidden")} | full-screen ad {(ads.fullScreen ? "shown" : "hidden")}\n");
		foreach (var label in GUI.labels) screen.Append("label: " + label + "\n");
		if (GUI.buttons.Count > 0) screen.Append("buttons: " + string.Join(" ", GUI.buttons.Select(b => b.style)) + "\n");
		foreach (var gameObject in Engine.scene)
		{
			// A TextMesh's text wins; otherwise the name of the renderer's texture is shown, and
			// objects with neither are left out.
			var text = ((TextMesh)gameObject.GetComponent(typeof(TextMesh)))?.text ?? gameObject.renderer?.material.mainTexture?.name;
			if (text != null) screen.Append(gameObject.name + ": " + text + "\n");
		}
		return screen.ToString();
	}

	// "Main Camera" with the screen's script, its GUIStyles named after their fields and its inspector values.
	static T Camera<T>() where T : MonoBehaviour, new()
	{
		var camera = new GameObject("Main Camera");
		camera.AddComponent<UnityEngine.Camera>();
		camera.AddComponent<AudioSource>();
		camera.AddComponent<AdMob>();
		var script = camera.AddComponent<T>();
		// GUIStyle fields get the field name minus "Style" (a field playStyle gives a style named
		// "play"), and Texture2D fields get the field name unchanged.
		foreach (var field in typeof(T).GetFields())
			if (field.FieldType == typeof(GUIStyle)) field.SetValue(script, new GUIStyle { name = field.Name.Replace("Style", "") });
			else if (field.FieldType == typeof(Texture2D)) field.SetValue(script, new Texture2D { name = field.Name });
		// Only scripts that declare a public field with one of these names receive the value; for
		// the others GetField gives null and the call is skipped.
		foreach (var (name, value) in new[] { ("shieldLevel", 3), ("bombLevel", 5), ("bonusLevelInterval", 4) })
			typeof(T).GetField(name)?.SetValue(script, value);
		return script;
	}

	static void BuildMain()
	{
		var game = Camera<GameController>();
		// Sets how many bottle slots the loop below builds.
		game.maxBottle = 5;
		game.Bottels = Textures("bottle");
		game.BrokenBottels = Textures("broken");
		// The three breaking frames become materials named breaking0 to breaking2.
		game.BrokenBottelsAnimation = Textures("breaking").Select(t => new Material { name = t.name }).ToArray();
		game.BrokeAnimation = Engine.Prefab("BrokeAnimation");
		game.BrokeAnimation.AddComponent<Renderer>();
		game.stars = Engine.Prefab("Stars");
		game.starSound = new AudioClip { name = "stars" };
		game.timeAudio = new AudioClip { name = "timeup" };
		game.scoreTxt = Text(new GameObject("Score"), "");
		game.timeTxt = Text(new GameObject("Time"), "");
		game.targetTxt = Text(new GameObject("Target"), "");
		game.levelTxt = Text(new GameObject("Level"), "");
		game.SpwanPoint = Place("SpawnPoint", 0, -1, 3);
		game.timeupPos = Place("TimeupPos", 0, 0, 10);
		game.TimeupObj = Engine.Prefab("TimeUp");
		game.TimeupObj.AddComponent<TimeUP>();
		Text(game.TimeupObj, "Time Up");

		game.Player = Engine.Prefab("Player");
		game.Player.AddComponent<Player>();
		game.Player.AddComponent<Rigidbody>();
		Box(game.Player, 0.5f, 0.5f, 0.5f, "ball");

		game.shield = Engine.Prefab("Shield");
		game.shield.AddComponent<Shield>().reflectSound = new AudioClip { name = "reflect" };
		game.shield.AddComponent<AudioSource>();
		Box(game.shield, 1.2f, 1.2f, 2, "shield");

		game.bombObj = Engine.Prefab("Bomb");
		var bomb = game.bombObj.AddComponent<Bomb>();
		bomb.exploisionSound = new AudioClip { name = "explosion" };
		bomb.bombAnimation = Engine.Prefab("BombAnimation");
		game.bombObj.AddComponent<AudioSource>();
		Box(game.bombObj, 1, 2, 1, "bomb");

		var pops = Place("PopPos", 0, 1, 20);
		// The three popups are created once and shared by every bottle.
		TextMesh scorePop = Popup("ScorePop", ""), yesPop = Popup("YesPop", "Yes"), bravoPop = Popup("BravoPop", "Bravo");
		game.BottlePlane = new GameObject[game.maxBottle];
		for (int i = 0; i < game.maxBottle; i++)
		{
			var bottle = game.BottlePlane[i] = new GameObject("Bottle" + i);
			// x = 2i - 4 spreads five bottles at -4, -2, 0, 2 and 4, all at z 23.
			bottle.transform.position = new Vector3(2 * i - 4, -1, 23);
			Box(bottle, 1, 1, 0.2f, null);
			bottle.AddComponent<AudioSource>();
			bottle.AddComponent<Animation>();
			var colider = bottle.AddComponent<BottleColider>();
			colider.myPosition = i;
			colider.HitSound = new AudioClip { name = "hit" };
			colider.BreakSound = new AudioClip { name = "break" };
			colider.scorePop = scorePop;
			colider.yesPop = yesPop;
			colider.bravoPop = bravoPop;
			// Both popup positions use the same PopPos transform.
			colider.yesPos = colider.bravoPos = pops;
		}
		// Two wide PlayerDestroy walls, one at z 26 behind the bottles and one at z -1 behind the
		// spawn point at z 3; with no texture they never appear in the printed screen.
		foreach (var z in new[] { 26f, -1f })
		{
			var wall = new GameObject("PlayerDestroy");
			wall.transform.position = new Vector3(0, 0, z);
			wall.AddComponent<PlayerDestroy>();
			Box(wall, 40, 40, 1, null);
		}
	}

	/// <summary>
	/// Builds three textures named name0, name1 and name2.
	/// </summary>
	static Texture2D[] Textures(string name) => Enumerable.Range(0, 3).Select(i => new Texture2D { name = name + i }).ToArray();

	static Transform Place(string name, float x, float y, float z)
	{
		var place = new GameObject(name).transform;
		place.position = new Vector3(x, y, z);
		return place;
	}

	static void Box(GameObject gameObject, float x, float y, float z, string texture)
	{
		gameObject.AddComponent<BoxCollider>().size = new Vector3(x, y, z);
		var renderer = gameObject.AddComponent<Renderer>();
		// With a null texture the renderer has no mainTexture, so Show prints the object only if
		// it has text.
		if (texture != null) renderer.material.mainTexture = new Texture2D { name = texture };
	}

	static TextMesh Text(GameObject gameObject, string text)
	{
		gameObject.AddComponent<Renderer>();
		var mesh = gameObject.AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	static TextMesh Popup(string name, string text)
	{
		var popup = Engine.Prefab(name);
		popup.AddComponent<Popup>();
		return Text(popup, text);
	}
}
