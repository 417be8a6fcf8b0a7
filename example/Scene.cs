// The host's part of the game, which Unity's editor and player do there: the scene the scripts
// expect, built in code with blank placeholder art and sound, and the frame loop fed with input.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

public class Scene
{
	public GameLogic logic;
	public GameObject camera;
	public Commentary leftVoice;
	public Commentary rightVoice;
	TextWriter output;
	uint lastState = uint.MaxValue;
	Dictionary<string, string> shown = new Dictionary<string, string>();
	Dictionary<string, System.Func<string>> texts = new Dictionary<string, System.Func<string>>();

	public Scene(int seed, TextWriter output)
	{
		this.output = output;
		Host.Reset(seed);
		GameObject game = new GameObject("GameLogic");
		logic = game.AddComponent<GameLogic>();
		Placeholders(logic, game);
		logic.inputmanager = new InputDelegate();
		logic.board = new GameObject("board");
		logic.board.AddComponent<ChessBoard>();
		logic.PieceContainer = new GameObject("PieceContainer").transform;

		logic.videoNoise = new GameObject("videoNoise");
		logic.videoNoise.AddComponent<Renderer>().material = new Material { mainTexture = new MovieTexture() };
		logic.videoNoise.AddComponent<Temp>().sfx = logic.videoNoise.AddComponent<AudioSource>();

		// Prefabs are assets, not in the scene: they sit under an inactive holder, and their copies are active.
		Transform prefabs = new GameObject("prefabs").transform;
		prefabs.gameObject.SetActive(false);
		logic.piecePrefab = PiecePrefab(prefabs);
		logic.ghostPrefab = GhostPrefab(prefabs);

		leftVoice = Voice("leftVoice", 0);
		rightVoice = Voice("rightVoice", 1);
		logic.leftVoice = leftVoice.gameObject;
		logic.rightVoice = rightVoice.gameObject;

		camera = new GameObject("mainCamera");
		camera.transform.position = new Vector3(24, 60, -30);
		Placeholders(camera.AddComponent<CameraControl>(), camera);
		logic.mainCamera = camera;

		logic.waitingText = Animated(Text("waitingText", out _).gameObject, "TextZoomAway", "TextZoomIn");
		logic.winnerText = Text("winnerText", out logic.winnerTextShadow);
		logic.streakText = Text("streakText", out logic.streakTextShadow);
		logic.goatText = Text("goatText", out logic.goatTextShadow);
		GameObject debug = new GameObject("debugText");
		debug.AddComponent<GUIText>();
		logic.debugTextContainer = debug.transform;
		logic.replayIndicator = Animated(new GameObject("replayIndicator"), "ReplayBlink");
		logic.replayIndicator.AddComponent<Renderer>();
		logic.bannerTop = Banner("bannerTop");
		logic.bannerBottom = Banner("bannerBottom");

		texts["waitingText"] = () => logic.waitingText.GetComponent<TextMesh>().text;
		texts["winnerText"] = () => logic.winnerText.text;
		texts["streakText"] = () => logic.streakText.text;
		texts["debugText"] = () => debug.GetComponent<GUIText>().text;
	}

	/// <summary>
	/// One line of input: a whole number N runs N frames with no input; otherwise the keys that go
	/// down (Unity key names), NAME=V raw axis values and pads=N, separated by commas, for one frame.
	/// </summary>
	public void Feed(string line)
	{
		Input.keysDown.Clear();
		Input.axes.Clear();
		if (int.TryParse(line.Trim(), out int frames)) {
			for (int i = 0; i < frames; i++)
				Step();
			return;
		}
		foreach (string part in line.Split(',')) {
			string item = part.Trim();
			int equals = item.IndexOf('=');
			if (item.StartsWith("pads="))
				Input.pads = int.Parse(item.Substring(5));
			else if (equals > 0)
				Input.axes[item.Substring(0, equals)] = float.Parse(item.Substring(equals + 1), CultureInfo.InvariantCulture);
			else if (item != "")
				Input.keysDown.Add(item);
		}
		Step();
	}

	// One frame of 1/60 s; prints the state and the shown texts that changed.
	void Step()
	{
		Host.Frame(1 / 60f);
		string t = "[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] ";
		if (logic.state != lastState) {
			lastState = logic.state;
			foreach (FieldInfo f in typeof(GameLogic).GetFields(BindingFlags.Public | BindingFlags.Static))
				if (f.Name.StartsWith("STATE_") && (uint)f.GetValue(null) == logic.state)
					output.WriteLine(t + "state " + f.Name.Substring(6));
		}
		foreach (KeyValuePair<string, System.Func<string>> text in texts) {
			string now = text.Value();
			if (shown.GetValueOrDefault(text.Key, "") != now) {
				shown[text.Key] = now;
				output.WriteLine(t + text.Key + ": " + now.Replace("\n", " / "));
			}
		}
	}

	// Rank 8 first, files a to h; PNBRQK for white, pnbrqk for black.
	public string Board()
	{
		StringWriter board = new StringWriter();
		for (int y = 7; y >= 0 && logic.map != null; y--) {
			for (int x = 0; x < 8; x++) {
				Piece p = logic.map[x, y].occupant;
				char c = p == null ? '.' : "PNBRQK"[(int)p.type];
				board.Write(p != null && p.team == GameLogic.BLACK ? char.ToLower(c) : c);
			}
			board.WriteLine();
		}
		return board.ToString();
	}

	GameObject PiecePrefab(Transform prefabs)
	{
		GameObject piece = new GameObject("piece");
		piece.transform.parent = prefabs;
		PieceVisual2 visual = piece.AddComponent<PieceVisual2>();
		Placeholders(visual, piece);
		visual.decal = Child(piece, "decal");
		Animated(piece, "PiecePulse");
		return piece;
	}

	GameObject GhostPrefab(Transform prefabs)
	{
		GameObject ghost = new GameObject("ghost");
		ghost.transform.parent = prefabs;
		PieceVisual visual = ghost.AddComponent<PieceVisual>();
		Placeholders(visual, ghost);
		visual.disc = Animated(Child(ghost, "disc"), "DiscBlink");
		visual.glow = Animated(Child(ghost, "glow"), "GlowPulse", "GlowDeath", "GlowMate", "GlowPromote");
		visual.glowTrail = Child(ghost, "glowTrail");
		visual.straightArrow = Child(ghost, "straightArrow").transform;
		visual.twinArrow = Child(ghost, "twinArrow").transform;
		visual.leftArrow = Child(ghost, "leftArrow").transform;
		visual.rightArrow = Child(ghost, "rightArrow").transform;
		return ghost;
	}

	Commentary Voice(string name, int team)
	{
		GameObject voice = new GameObject(name);
		Commentary commentary = voice.AddComponent<Commentary>();
		commentary.team = team;
		commentary.voice = voice.AddComponent<AudioSource>();
		// Silent, and long enough that every phrase of the play list is cut from it.
		commentary.sourceClip = AudioClip.Create("commentary", 192 * 8000, 1, 8000, false, false);
		return commentary;
	}

	TextMesh Text(string name, out TextMesh shadow)
	{
		TextMesh text = new GameObject(name).AddComponent<TextMesh>();
		GameObject child = Child(text.gameObject, name + "Shadow");
		shadow = child.AddComponent<TextMesh>();
		TextMirror mirror = child.AddComponent<TextMirror>();
		mirror.parentText = text;
		mirror.childText = shadow;
		return text;
	}

	GameObject Banner(string name)
	{
		GameObject banner = new GameObject(name);
		banner.AddComponent<WaveAnimator>();
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 1) };
		banner.AddComponent<MeshFilter>().mesh = mesh;
		return banner;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.AddComponent<Renderer>().material = new Material { name = name };
		return child;
	}

	// Placeholder clips of 1 s; the first one added is the default clip.
	static GameObject Animated(GameObject o, params string[] clips)
	{
		Animation animation = o.animation ?? o.AddComponent<Animation>();
		foreach (string name in clips) {
			animation.AddClip(new AnimationClip { name = name, length = 1 }, name);
			animation.clip = animation.clip ?? animation[name].clip;
		}
		return o;
	}

	// Blank placeholder art and sound for each material and clip field of a script.
	static void Placeholders(MonoBehaviour script, GameObject o)
	{
		foreach (FieldInfo f in script.GetType().GetFields()) {
			if (f.FieldType == typeof(Material))
				f.SetValue(script, new Material { name = f.Name });
			else if (f.FieldType == typeof(AudioClip))
				f.SetValue(script, AudioClip.Create(f.Name, 4000, 1, 8000, false, false));
			else if (f.FieldType == typeof(AudioSource))
				f.SetValue(script, o.GetComponent<AudioSource>() ?? o.AddComponent<AudioSource>());
			else if (f.FieldType == typeof(AnimationClip))
				f.SetValue(script, Animated(o, f.Name).animation[f.Name].clip);
		}
	}
}
