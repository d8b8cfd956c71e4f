/*
 * Drives the game without the Unity player: a HostSession sets up paths and builds each scene as
 * SceneManager loads it, then Main feeds it one text command per line from a file or standard
 * input. Commands advance the game by frames of one 60th of a second through Engine.SetInput and
 * Engine.RunFrame, carrying the mouse position, button state and keys; type only sets a field's
 * text and runs none. UI commands find an active object under the tagged canvas by name, move the
 * mouse onto it for a frame, then call its pointer handlers directly; down, move and up instead
 * aim the mouse at a world object or point through the main camera.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the Unity player's part: builds each scene the game loads, runs frames at 60 a second and hands in
/// the mouse and keys, one command a line (see README.md).
/// </summary>
public class HostSession
{
	/// <summary>
	/// One frame's time step; wait turns seconds into a count of these frames.
	/// </summary>
	const float Dt = 1f / 60f;

	readonly TextWriter output;
	/// <summary>
	/// Set by the quit command; Running also ends when the game itself asks to quit.
	/// </summary>
	bool quit;
	/// <summary>
	/// Screen position of the mouse, kept from command to command and handed to every frame.
	/// </summary>
	Vector3 mouse = Vector3.zero;
	/// <summary>
	/// Whether the button counts as held: down and move set it, up clears it, UI commands leave it
	/// as it was.
	/// </summary>
	bool held;
	/// <summary>
	/// Whether the mouse is over UI: PointAtUI sets it, Pointer clears it.
	/// </summary>
	bool overUI;
	/// <summary>
	/// The last UI object hovered, which receives pointer-exit when another object is hovered.
	/// </summary>
	GameObject hovered;

	public HostSession(string saveDir, TextWriter output)
	{
		this.output = output;
		// Invariant culture, so numbers the game formats or parses use a dot whatever the
		// machine's settings.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Screen.SetResolution(1600, 900, false);
		// The asset folders come from the checkout FindCheckout locates; it throws when there is
		// none, so a session cannot start outside one.
		string root = FindCheckout();
		Engine.streamingAssetsPath = Path.Combine(root, "Assets", "StreamingAssets");
		Engine.resourcesPath = Path.Combine(root, "Assets", "Resources");
		Directory.CreateDirectory(saveDir);
		Engine.persistentDataPath = Path.GetFullPath(saveDir);

		// Engine.Reset dropped the handlers of any earlier session.
		SceneManager.sceneLoaded += (scene, mode) => BuildScene(scene.name);

		// Prefabs are registered before Main loads, so they exist by the time any scene's scripts
		// run.
		Prefabs.Register();
		SceneManager.LoadScene("Main");
		// One empty frame after loading Main, before any command is read.
		Frame(false, false, null);
	}

	/// <summary>True while the game runs.</summary>
	public bool Running
	{
		get { return !quit && !Engine.quitRequested; }
	}

	void BuildScene(string name)
	{
		// Main and HiddenLevel have their own builders; any other scene name goes to
		// PuzzleScenes.Build.
		if (name == "Main")
		{
			MainScene.Build();
		}
		else if (name == "HiddenLevel")
		{
			HiddenLevelScene.Build();
		}
		else
		{
			PuzzleScenes.Build(name);
		}
	}

	/// <summary>Runs one command; false once the game has quit or "quit" was read.</summary>
	public bool Execute(string line)
	{
		// Once the game has quit, further commands do nothing.
		if (!Running)
		{
			return false;
		}
		line = line.Trim();
		// Blank lines and lines starting with # are skipped but keep the session going.
		if (line == string.Empty || line.StartsWith("#"))
		{
			return true;
		}
		// Splitting with a null separator splits on any whitespace and drops empty entries, so
		// parts[0] is the command word.
		string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string cmd = parts[0].ToLowerInvariant();
		// arg is the rest of the line from the second word on, inner spaces kept, found by
		// searching after the command word: "click  Button Ok" gives "Button Ok", so click and
		// hover can take a name with spaces.
		string arg = parts.Length > 1 ? line.Substring(line.IndexOf(parts[1], parts[0].Length, StringComparison.Ordinal)) : string.Empty;
		try
		{
			switch (cmd)
			{
				case "wait": Wait(parts); break;
				case "click": Click(arg); break;
				case "hover": Hover(arg); break;
				case "type": Type(parts, line); break;
				case "slide": Slide(parts); break;
				case "key": Key(parts); break;
				case "down": Pointer(parts, true, false, true); break;
				case "move": Pointer(parts, false, false, true); break;
				case "up": Pointer(parts, false, true, false); break;
				case "show": output.Write(Show()); break;
				case "quit": quit = true; break;
				default: Say("unknown command: " + line); break;
			}
		}
		catch (Exception e)
		{
			// Any exception from a command is reported with its type, message and first stack
			// frame, and the session carries on with the next line.
			Say("error in '" + line + "': " + e.GetType().Name + ": " + e.Message + Where(e));
		}
		// Returning Running lets a command that made the game quit stop Main's loop.
		return Running;
	}

	void Say(string text)
	{
		output.WriteLine(text);
	}

	static string Where(Exception e)
	{
		if (e.StackTrace == null)
		{
			return string.Empty;
		}
		// Only the first stack-trace line, the frame that threw, is kept.
		string first = e.StackTrace.Split('\n')[0].Trim();
		return " (" + first + ")";
	}

	/// <summary>One frame with this input; the mouse stays where it was last put.</summary>
	void Frame(bool down, bool up, KeyCode[] keys)
	{
		// A null key list becomes an empty array, so Engine.SetInput always gets an array.
		Engine.SetInput(mouse, down, up, held, keys ?? new KeyCode[0], overUI);
		Engine.RunFrame(Dt);
	}

	void Wait(string[] parts)
	{
		float seconds;
		if (parts.Length < 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
		{
			Say("wait needs SECONDS");
			return;
		}
		// Seconds become whole frames by rounding: 0.5 s is 30 frames, 0.004 s rounds to 0 and
		// runs none. The loop stops early if the game quits mid-wait.
		int frames = (int)Math.Round(seconds * 60f);
		for (int i = 0; i < frames && Running; i++)
		{
			Frame(false, false, null);
		}
	}

	void Click(string name)
	{
		// FindUI reports a missing name itself, so a miss returns quietly here.
		GameObject go = FindUI(name);
		if (go == null)
		{
			return;
		}
		// PointAtUI runs one frame first; if the object went away in it, nothing is pressed.
		if (!PointAtUI(go))
		{
			return;
		}
		PointerEventData data = new PointerEventData(EventSystem.current);
		// Handlers are called in the order a real press delivers them, down then up then click, on
		// every component of the object that implements them; one frame then lets the game act on
		// the click.
		foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
		foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
		foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
		Frame(false, false, null);
	}

	void Hover(string name)
	{
		GameObject go = FindUI(name);
		if (go == null)
		{
			return;
		}
		PointerEventData data = new PointerEventData(EventSystem.current);
		// Pointer-exit goes to the previous object only when the hover moves to a different one.
		if (hovered != null && hovered != go)
		{
			foreach (IPointerExitHandler h in hovered.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
		}
		// hovered is updated before pointing, so the new object is the one that gets the next exit
		// even if pointing fails.
		hovered = go;
		if (!PointAtUI(go))
		{
			return;
		}
		foreach (IPointerEnterHandler h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
		Frame(false, false, null);
	}

	void Type(string[] parts, string line)
	{
		if (parts.Length < 2)
		{
			Say("type needs NAME TEXT");
			return;
		}
		GameObject go = FindUI(parts[1]);
		if (go == null)
		{
			return;
		}
		InputField field = go.GetComponent<InputField>();
		if (field == null)
		{
			Say("not an input field: " + parts[1]);
			return;
		}
		// at is the index just past the name, searched after the command word: for "type Player1
		// red fox" it points after Player1 and the text becomes "red fox". With nothing after the
		// name the field is cleared.
		int at = line.IndexOf(parts[1], line.IndexOf(parts[0], StringComparison.Ordinal) + parts[0].Length, StringComparison.Ordinal) + parts[1].Length;
		field.text = parts.Length > 2 ? line.Substring(at).Trim() : string.Empty;
	}

	void Slide(string[] parts)
	{
		float value;
		if (parts.Length < 3 || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
		{
			Say("slide needs NAME VALUE");
			return;
		}
		GameObject go = FindUI(parts[1]);
		if (go == null)
		{
			return;
		}
		Slider slider = go.GetComponent<Slider>();
		if (slider == null)
		{
			Say("not a slider: " + parts[1]);
			return;
		}
		// The slider is pointed at for a frame, then its value set and its pointer-up handlers
		// called, as when a drag ends.
		if (!PointAtUI(go))
		{
			return;
		}
		slider.value = value;
		PointerEventData data = new PointerEventData(EventSystem.current);
		foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
		Frame(false, false, null);
	}

	void Key(string[] parts)
	{
		KeyCode key;
		if (parts.Length < 2 || !Enum.TryParse<KeyCode>(parts[1], true, out key))
		{
			Say("unknown key: " + (parts.Length < 2 ? string.Empty : parts[1]));
			return;
		}
		// The key is given for exactly one frame; a name that is not a KeyCode, ignoring case, is
		// reported instead.
		Frame(false, false, new KeyCode[] { key });
	}

	/// <summary>down, move, up: at a world object by name or at X Y in world units.</summary>
	void Pointer(string[] parts, bool down, bool up, bool hold)
	{
		Vector3 world;
		float x, y;
		// Two numbers after the command are taken as world coordinates; otherwise the first word
		// is an object name, and its world position is used.
		if (parts.Length >= 3 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
		{
			world = new Vector3(x, y, 0);
		}
		else if (parts.Length >= 2)
		{
			GameObject go = FindWorld(parts[1]);
			if (go == null)
			{
				Say("no active world object named " + parts[1]);
				return;
			}
			world = go.transform.position;
		}
		else
		{
			Say(parts[0] + " needs NAME or X Y");
			return;
		}
		if (Camera.main == null)
		{
			Say("no camera");
			return;
		}
		// World to screen through the main camera: with Make's camera (orthographic, half-height
		// 450, centred on the origin) on a 1600x900 screen, world (0, 0) becomes screen (800, 450)
		// and world (-100, 50) becomes (700, 500).
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		mouse = new Vector3(screen.x, screen.y, 0);
		// A world press is never over UI; down or up is passed for this frame only, while held
		// carries over to later frames.
		overUI = false;
		held = hold;
		Frame(down, up, null);
	}

	/// <summary>
	/// The mouse moves over the UI object for one frame, as a player's pointer reaches it before pressing: a dialog
	/// shown in the last frame has run its Start (its listeners) by then, as Unity's event system would see it.
	/// False when the object went in that frame.
	/// </summary>
	bool PointAtUI(GameObject go)
	{
		// UI objects sit at screen pixels, so the object's position is used as the mouse position
		// directly.
		Vector3 p = go.transform.position;
		mouse = new Vector3(p.x, p.y, 0);
		overUI = true;
		Frame(false, false, null);
		if (go == null || !go.activeInHierarchy)
		{
			Say("no longer active: " + go.name);
			return false;
		}
		return true;
	}

	static GameObject Canvas()
	{
		// The first live object tagged TagUICanvas is taken as the canvas.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("TagUICanvas"))
		{
			if (go != null)
			{
				return go;
			}
		}
		return null;
	}

	static bool UnderCanvas(GameObject go)
	{
		// Walks up the parents; an object counts as UI if it or any ancestor carries the canvas
		// tag, the canvas itself included.
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.gameObject.tag == "TagUICanvas")
			{
				return true;
			}
		}
		return false;
	}

	GameObject FindUI(string name)
	{
		// When names repeat, the first active match under the canvas in Engine.SceneObjects order
		// wins.
		foreach (GameObject go in Engine.SceneObjects)
		{
			if (go != null && go.name == name && go.activeInHierarchy && UnderCanvas(go))
			{
				return go;
			}
		}
		Say("no active UI object named " + name);
		return null;
	}

	static GameObject FindWorld(string name)
	{
		// Same search as FindUI but outside the canvas, and silent on a miss; Pointer reports it.
		foreach (GameObject go in Engine.SceneObjects)
		{
			if (go != null && go.name == name && go.activeInHierarchy && !UnderCanvas(go))
			{
				return go;
			}
		}
		return null;
	}

	/// <summary>The state, the scene, every active UI object, indented by depth under the canvas, then what is
	/// drawn in the world.</summary>
	public string Show()
	{
		StringBuilder sb = new StringBuilder();
		// With no StateManager or no state system, the state prints as none.
		FSMGameStateSystem fsm = StateManager.Instance != null ? StateManager.Instance.GetGameStateSystem() : null;
		sb.Append("state ").Append(fsm != null ? fsm.CurrentStateType.ToString() : "none")
			.Append(", scene ").Append(SceneManager.GetActiveScene().name).Append('\n');
		GameObject canvas = Canvas();
		if (canvas != null)
		{
			// Only the canvas's children are listed, at depth 0; the canvas object itself is not
			// printed.
			foreach (Transform child in canvas.transform)
			{
				ShowTree(child, 0, sb);
			}
		}
		foreach (GameObject go in Engine.SceneObjects)
		{
			// Then every root object goes to ShowWorld, which skips the canvas and its whole
			// subtree.
			if (go != null && go.transform.parent == null)
			{
				ShowWorld(go.transform, 0, sb);
			}
		}
		return sb.ToString();
	}

	/// <summary>An active object outside the canvas with an enabled SpriteRenderer: name, position, turn about z,
	/// sprite and alpha; what it holds is indented under it.</summary>
	static void ShowWorld(Transform t, int depth, StringBuilder sb)
	{
		// activeSelf is checked, so an inactive object hides its whole subtree.
		if (!t.gameObject.activeSelf || t.gameObject.tag == "TagUICanvas")
		{
			return;
		}
		SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
		// Objects without an enabled SpriteRenderer are not printed, but their children are still
		// visited at the same depth.
		if (sr != null && sr.enabled)
		{
			sb.Append(' ', depth * 2).Append(t.gameObject.name)
				.Append(' ').Append(Mathf.RoundToInt(t.position.x)).Append(' ').Append(Mathf.RoundToInt(t.position.y));
			// eulerAngles.z runs from 0 to 360, so rounding can reach 360 and % 360 folds it to 0:
			// 359.7 rounds to 360 and prints no turn.
			int turn = Mathf.RoundToInt(t.eulerAngles.z) % 360;
			if (turn != 0)
			{
				sb.Append(" turn=").Append(turn);
			}
			// The sprite name is printed only when non-empty, the alpha only when below 1, with up
			// to two decimals.
			if (sr.sprite != null && sr.sprite.name != string.Empty)
			{
				sb.Append(" sprite=").Append(sr.sprite.name);
			}
			if (sr.color.a < 1)
			{
				sb.Append(" alpha=").Append(sr.color.a.ToString("0.##", CultureInfo.InvariantCulture));
			}
			sb.Append('\n');
			depth++;
		}
		foreach (Transform child in t)
		{
			ShowWorld(child, depth, sb);
		}
	}

	static void ShowTree(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		sb.Append(' ', depth * 2).Append(t.gameObject.name);
		Text text = t.GetComponent<Text>();
		if (text != null)
		{
			sb.Append(" \"").Append(Flat(text.text)).Append('"');
		}
		Image image = t.GetComponent<Image>();
		// Only filled images print their fill, which covers the loading bar and the hint buttons.
		if (image != null && image.type == Image.Type.Filled)
		{
			sb.Append(" fill=").Append(image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
		}
		Slider slider = t.GetComponent<Slider>();
		if (slider != null)
		{
			sb.Append(" value=").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
		}
		Toggle toggle = t.GetComponent<Toggle>();
		if (toggle != null)
		{
			sb.Append(" isOn=").Append(toggle.isOn ? "true" : "false");
		}
		InputField field = t.GetComponent<InputField>();
		if (field != null)
		{
			sb.Append(" input=\"").Append(Flat(field.text)).Append('"');
		}
		sb.Append('\n');
		foreach (Transform child in t)
		{
			ShowTree(child, depth + 1, sb);
		}
	}

	static string Flat(string s)
	{
		// Null becomes empty, carriage returns are dropped and newlines shown as \n, so each
		// object stays on one output line.
		return (s ?? string.Empty).Replace("\r", string.Empty).Replace("\n", "\\n");
	}

	/// <summary>The checkout: the first folder up from the program holding Assets/ and Game.slnx.</summary>
	static string FindCheckout()
	{
		// The program's folder is tried first, then the working directory, each walked up to the
		// root.
		foreach (string start in new string[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
		{
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
			{
				if (Directory.Exists(Path.Combine(d.FullName, "Assets")) && File.Exists(Path.Combine(d.FullName, "Game.slnx")))
				{
					return d.FullName;
				}
			}
		}
		throw new DirectoryNotFoundException("no checkout (a folder with Assets/ and Game.slnx) above " + AppContext.BaseDirectory);
	}

	/// <summary>Args: [SAVE_DIR] [COMMAND_FILE]; commands from standard input without a file.</summary>
	public static void Main(string[] args)
	{
		// Without arguments, saves go to a saves folder in the user's profile.
		string saveDir = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "saves");
		TextWriter output = Console.Out;
		HostSession session = new HostSession(saveDir, output);
		// Commands come from the file named by the second argument, or else standard input.
		TextReader input = args.Length > 1 ? new StreamReader(args[1]) : Console.In;
		string line;
		// Reading stops at the end of input, when the game quits, or after a quit command.
		while (session.Running && (line = input.ReadLine()) != null)
		{
			if (!session.Execute(line))
			{
				break;
			}
		}
		output.Flush();
	}
}
