// The host's runner: starts the game on the engine stand-in and plays a script of steps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameHost
{
	/// <summary>
	/// Each frame is one Engine.Step of this length, and Wait turns seconds into a frame count with
	/// it.
	/// </summary>
	public const float frameTime = 1f / 60f;
	public readonly string build;
	public readonly string dataPath;
	/// <summary>
	/// Every Print line is stored here as well as written to the console.
	/// </summary>
	public readonly List<string> output = new List<string>();
	public bool devTools;

	public GameHost(string _build, string _dataPath)
	{
		build = _build;
		dataPath = _dataPath;
		// Creates the data folder before it is used as the persistent data path, where the save
		// step later looks for savegame.json.
		Directory.CreateDirectory(_dataPath);
		Engine.Reset();
		Application.persistentDataPath = _dataPath;
		Screen.SetResolution(960, 640, true);
		Scenes.Register(this);
	}

	public void Start(string _scene)
	{
		SceneManager.LoadScene(_scene);
		// Runs one frame after the load, so the scene has had a step before the first scripted
		// step.
		Frames(1);
	}

	public void Run(IEnumerable<string> _lines)
	{
		// Lines are trimmed, blank lines and lines starting with '#' are skipped, and each
		// remaining line is echoed with "> " before it runs. Quit follows the last line, so one
		// Run covers the whole session.
		foreach (string raw in _lines)
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Print("> " + line);
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			Step(words);
		}
		Engine.Quit();
	}

	public void Step(params string[] _words)
	{
		// A line that reaches here is non-empty after trimming, so it has a first word. Number
		// arguments missing from a line default to 1 s through Seconds. Drag takes 0.5 s only when
		// its fifth word is absent, so "drag Slider 100 0" moves 100 px right over 0.5 s.
		switch (_words[0])
		{
		case "wait":
			Wait(Seconds(_words, 1));
			break;
		case "tap":
			Tap(_words[1]);
			break;
		case "hold":
			Hold(_words[1], Seconds(_words, 2));
			break;
		case "drag":
			Drag(_words[1], Seconds(_words, 2), Seconds(_words, 3), _words.Length > 4 ? Seconds(_words, 4) : 0.5f);
			break;
		case "key":
			// Key names are parsed case-insensitively, so "key space 2" holds Space for 120
			// frames. An unknown name makes Enum.Parse throw. The extra frame after the release
			// lets the game see the key up.
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), _words[1], true);
			Input.SetKey(key, true);
			Wait(Seconds(_words, 2));
			Input.SetKey(key, false);
			Frames(1);
			break;
		case "screen":
			foreach (string text in ScreenTexts())
				Print(text);
			break;
		case "save":
			string file = Path.Combine(dataPath, "savegame.json");
			Print(File.Exists(file) ? File.ReadAllText(file) : "(no save file)");
			break;
		default:
			Print("unknown step: " + _words[0]);
			break;
		}
	}

	public void Wait(float _seconds)
	{
		// Rounds to whole frames and never goes below one: 0.01 s gives round(0.6) = 1 frame, and
		// 1 s gives 60 frames.
		Frames(Mathf.Max(1, Mathf.RoundToInt(_seconds / frameTime)));
	}

	public void Frames(int _count)
	{
		for (int i = 0; i < _count; i++)
			Engine.Step(frameTime);
	}

	public bool Tap(string _name)
	{
		// With 0 s the move loop runs no frames, so a tap is Began and then Ended on consecutive
		// frames.
		return Hold(_name, 0f);
	}

	public bool Hold(string _name, float _seconds)
	{
		return Press(_name, Vector2.zero, _seconds);
	}

	public bool Drag(string _name, float _dx, float _dy, float _seconds)
	{
		return Press(_name, new Vector2(_dx, _dy), _seconds);
	}

	/// <summary>
	/// Plays a touch sequence for finger 0. It sends Began, then one frame per 1/60 s with the
	/// finger moved by i/frames of _move, using Stationary when there is no move. It then sends
	/// Ended at the full offset and finally an empty touch list. For example, 0.5 s gives 30
	/// in-between frames, each moving 1/30 of the offset. A missing target prints a message and
	/// returns false instead of throwing.
	/// </summary>
	private bool Press(string _name, Vector2 _move, float _seconds)
	{
		GameObject target = Find(_name);
		if (target == null)
		{
			Print("no active object " + _name);
			return false;
		}
		Vector2 point = ScreenPoint(target);
		int finger = 0;
		Touch(finger, point, TouchPhase.Began);
		Frames(1);
		int frames = Mathf.RoundToInt(_seconds / frameTime);
		for (int i = 1; i <= frames; i++)
		{
			Touch(finger, point + _move * ((float)i / frames), _move == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved);
			Frames(1);
		}
		Touch(finger, point + _move, TouchPhase.Ended);
		Frames(1);
		Input.SetTouches();
		Frames(1);
		return true;
	}

	private void Touch(int _finger, Vector2 _point, TouchPhase _phase)
	{
		Touch touch = new Touch();
		touch.fingerId = _finger;
		touch.position = _point;
		touch.phase = _phase;
		Input.SetTouches(touch);
	}

	public GameObject Find(string _name)
	{
		GameObject found = null;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			// Matching on "/" plus the path lets _name be either a bare name or a path tail such
			// as "InfoPanel/OkButton", while "MyOkButton" does not match "OkButton". When several
			// active objects match, the last one enumerated wins.
			if (t.gameObject.activeInHierarchy && ("/" + HierarchyPath(t)).EndsWith("/" + _name))
				found = t.gameObject;
		}
		return found;
	}

	public static Vector2 ScreenPoint(GameObject _target)
	{
		Vector3 world = _target.transform.position;
		// Aims at the centre of the first collider found in the object or its children, and
		// otherwise at the object's position.
		Collider collider = _target.GetComponentInChildren<Collider>();
		if (collider != null)
			world = collider.bounds.center;
		Camera best = null;
		foreach (Camera cam in Camera.allCameras)
		{
			// Among the cameras that render the target's own layer, the highest depth wins, and
			// ties go to the later camera because of >=. Camera.main is the fallback when none
			// qualifies.
			if ((cam.cullingMask & (1 << _target.layer)) != 0 && (best == null || cam.depth >= best.depth))
				best = cam;
		}
		if (best == null)
			best = Camera.main;
		Vector3 screen = best.WorldToScreenPoint(world);
		return new Vector2(screen.x, screen.y);
	}

	public List<string> ScreenTexts()
	{
		List<string> texts = new List<string>();
		// Roots come in FindObjectsOfType order, and each is walked depth first.
		foreach (Transform root in Roots())
			CollectTexts(root, texts);
		foreach (string label in GUI.labels)
			texts.Add("GUI: " + label);
		return texts;
	}

	private static void CollectTexts(Transform _node, List<string> _texts)
	{
		// The activeSelf check prunes the whole inactive subtree. Newlines are flattened so each
		// text stays on one output line.
		if (!_node.gameObject.activeSelf)
			return;
		string text = TextOf(_node.gameObject);
		if (!string.IsNullOrEmpty(text))
			_texts.Add(_node.name + ": " + text.Replace("\n", " "));
		for (int i = 0; i < _node.childCount; i++)
			CollectTexts(_node.GetChild(i), _texts);
	}

	private static string TextOf(GameObject _object)
	{
		// The first match wins, checked in this order: BravoText, then exSpriteFont, then
		// TextMesh.
		BravoText bravo = _object.GetComponent<BravoText>();
		if (bravo != null)
			return bravo.GetText();
		exSpriteFont font = _object.GetComponent<exSpriteFont>();
		if (font != null)
			return font.text;
		TextMesh mesh = _object.GetComponent<TextMesh>();
		if (mesh != null)
			return mesh.text;
		return null;
	}

	public static List<Transform> Roots()
	{
		List<Transform> roots = new List<Transform>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.parent == null)
				roots.Add(t);
		}
		return roots;
	}

	public static string HierarchyPath(Transform _t)
	{
		return _t.parent == null ? _t.name : HierarchyPath(_t.parent) + "/" + _t.name;
	}

	private static float Seconds(string[] _words, int _index)
	{
		// The invariant culture keeps "0.5" readable under any locale. A missing word means 1 s,
		// and a bad number throws FormatException.
		return _words.Length > _index ? float.Parse(_words[_index], CultureInfo.InvariantCulture) : 1f;
	}

	public void Print(string _line)
	{
		output.Add(_line);
		Console.WriteLine(_line);
	}
}
