// The host: plays Unity's part and no more. It sets the engine stand-in's paths, builds scene "Game"
// (whose root holds Startup) or the one named as its argument and runs the player loop; typed lines stand in for a
// person's touches.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using com.quaretra.project.app.control;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.ingame;
using com.quaretra.project.app.view.scene;

public static class Program
{
	static string scene = "Game";

	/// <summary>
	/// Paths are set before the scene loads, as the game's scripts read them while starting.
	/// </summary>
	static int Main(string[] args)
	{
		string src = FindSource();
		string persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "rhythm-game");
		Directory.CreateDirectory(persistent);
		Application.SetPaths(src, Path.Combine(src, "StreamingAssets"), persistent);
		Resources.RootPath = Path.Combine(src, "Resources");

		var lines = new BlockingCollection<string>();
		// ReadLine blocks, so a background thread feeds a queue and frames keep stepping while
		// nothing is typed.
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			// End of input, as when a piped script runs out, becomes "quit", so the run always
			// ends.
			lines.Add("quit");
		}) { IsBackground = true }.Start();

		// the client's default API address, a fixed IP (the API test harness asks the time there at its start), is this
		// machine's server stand-in, as the hosts line points the names the client calls at it
		WWW.HostMap[new Uri(com.quaretra.project.client.Client.endpoint).Host] = "127.0.0.1:80";
		Assembly.Load("Game");	// Unity loads the game's scripts before the first scene
		// The argument replaces the field, so Screen can tell the "Game" scene from others.
		SceneManager.LoadScene(scene = args.Length > 0 ? args[0] : scene, LoadSceneMode.Single);
		Console.WriteLine("commands: screen | call <ComponentType> <Method> [args] | click <ComponentType> [field or path] | type <ComponentType> <field> <text> | touch <x> <y> | gui <text> | gui <label> = <text> | quit");
		bool quit = false;
		while (!quit && !Application.quitRequested)
		{
			// One frame runs, then every queued line, so lines sent together all act within the
			// same frame.
			PlayerLoop.Step();
			string line;
			while (!quit && lines.TryTake(out line))
			{
				// Reflection wraps a handler's exception, so its inner one is printed, and the
				// loop goes on.
				try { quit = Handle(line.Trim()); }
				catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
			}
			Thread.Sleep(16);
		}
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>
	/// Walks up from the build folder to the first ancestor holding src/Resources, and throws if
	/// none does.
	/// </summary>
	static string FindSource()
	{
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources"))) return Path.Combine(dir.FullName, "src");
		throw new DirectoryNotFoundException("src/Resources not found above " + AppContext.BaseDirectory);
	}

	/// <summary>
	/// True only for quit. A command short of words throws out of range, and the loop reports it.
	/// </summary>
	public static bool Handle(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return false;
		switch (words[0])
		{
			case "quit":
				return true;
			case "screen":
				Screen();
				break;
			case "call":
				Call(Find(words[1]), words[2], words.Skip(3).ToArray());
				break;
			case "click":
				Click(words.Length > 2 ? (GameObject)Convert(Find(words[1]), words[2], typeof(GameObject)) : Find(words[1]).gameObject);
				break;
			case "type":
				// Words are rejoined with single spaces, so "a   b" is typed as "a b".
				Type(Find(words[1]), words[2], string.Join(" ", words.Skip(3)));
				break;
			case "touch":
				Input.Tap(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
				break;
			case "gui":
				GUI.Type(line.Substring(4));
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
		return false;
	}

	// The active component whose type (or a base type) has that name: the newest, as the one a person sees on top;
	// "Type[2]" the third of them (oldest first), "Type@name" the one on the object of that name or path ("slotView/0").
	static MonoBehaviour Find(string spec)
	{
		// "@" is checked first, so in "Type@a[1]" the "[1]" belongs to the object path.
		int at = spec.IndexOf('@'), bracket = spec.IndexOf('[');
		string typeName = at >= 0 ? spec.Substring(0, at) : bracket >= 0 ? spec.Substring(0, bracket) : spec;
		MonoBehaviour[] all = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(c =>
		{
			for (System.Type t = c.GetType(); t != null; t = t.BaseType)
				if (t.Name == typeName || t.FullName == typeName) return true;
			return false;
		}).ToArray();
		// The leading "/" matches whole steps: "slotView/0" finds "Canvas/slotView/0" but not
		// "Canvas/bigslotView/0". An index past the end gives null, hence the exception.
		MonoBehaviour found = at >= 0 ? all.LastOrDefault(c => ("/" + PathOf(c.transform)).EndsWith("/" + spec.Substring(at + 1)))
			: bracket >= 0 ? all.ElementAtOrDefault(int.Parse(spec.Substring(bracket + 1).TrimEnd(']'))) : all.LastOrDefault();
		if (found == null) throw new InvalidOperationException("no active " + spec);
		return found;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	// Invokes a method as a prefab's button or NGUI's message would (non-public handlers too); an argument that names a
	// field or property of the component (a button, a child object, "gameObject"; a dotted path for nested fields, an
	// index for array and list elements) or a child object by its path ("menus/3", an unnamed button) is passed as that
	// object.
	static void Call(MonoBehaviour target, string methodName, string[] args)
	{
		// The first method whose required and total parameter counts admit the arguments wins.
		// Where overloads tie, reflection's listing order decides. Missing parameters take their
		// defaults.
		MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
			.First(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= m.GetParameters().Length);
		ParameterInfo[] parameters = method.GetParameters();
		object[] values = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; ++i)
			values[i] = i < args.Length ? Convert(target, args[i], parameters[i].ParameterType) : parameters[i].DefaultValue;
		method.Invoke(target, values);
	}

	static object Convert(MonoBehaviour target, string arg, System.Type type)
	{
		if (type == typeof(string)) return arg;
		if (type.IsEnum) return Enum.Parse(type, arg);
		if (typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			// A "/" means a child path under the target's transform, otherwise a field path on the
			// component.
			object value = arg.Contains('/') ? target.transform.Find(arg) : Resolve(target, arg);
			if (type == typeof(GameObject) && value is Component) return ((Component)value).gameObject;
			if (typeof(Component).IsAssignableFrom(type) && !type.IsInstanceOfType(value))	// the named object's component of that type
				return (value is Component ? ((Component)value).gameObject : (GameObject)value).GetComponent(type);
			return value;
		}
		return System.Convert.ChangeType(arg, type);
	}

	// A field (or property) of the component by path: "btnOk", "english.button", "input[0]", "menus[3].Items[0]".
	static object Resolve(object target, string path)
	{
		foreach (string part in path.Split('.'))
		{
			int bracket = part.IndexOf('[');
			string name = bracket < 0 ? part : part.Substring(0, bracket);
			FieldInfo field = Field(target, name);
			// Fields come first, private ones included, and properties only when public.
			PropertyInfo property = field == null ? target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance) : null;
			if (field == null && property == null) throw new MissingFieldException(target.GetType().Name, name);
			target = field != null ? field.GetValue(target) : property.GetValue(target);
			if (bracket >= 0) target = ((System.Collections.IList)target)[int.Parse(part.Substring(bracket + 1).TrimEnd(']'))];
		}
		return target;
	}

	/// <summary>
	/// GetField does not return a base class's private fields, so each type up the chain is asked,
	/// nearest first.
	/// </summary>
	static FieldInfo Field(object target, string name)
	{
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (f != null) return f;
		}
		return null;
	}

	// A person's touch on a button (its click) or a toggle (turned on), where it is active and interactable.
	static void Click(GameObject pressed)
	{
		// A Button wins over a Toggle on the same object.
		Selectable control = (Selectable)pressed.GetComponent<Button>() ?? pressed.GetComponent<Toggle>();
		if (control == null || !control.IsActive() || !control.IsInteractable()) throw new InvalidOperationException(pressed.name + " can't be touched");
		// A toggle is only turned on here, never off.
		if (control is Button) ((Button)control).OnPointerClick(null);
		else ((Toggle)control).isOn = true;
	}

	// Typing into the field, then leaving it: the edit ends.
	static void Type(MonoBehaviour target, string fieldName, string text)
	{
		InputField field = (InputField)Resolve(target, fieldName);
		field.text = text;
		field.onEndEdit.Invoke(text);
	}

	// The current scene and its state, the open popups and the webview, with what they show; what OnGUI drew.
	static void Screen()
	{
		// In "Game" scenes are swapped by SceneControl, so its id names the one shown.
		Console.WriteLine("scene: " + (scene == "Game" ? SceneControl.SceneId.ToString() : scene));
		if (SceneControl.SceneInstance != null)
		{
			System.Type states = SceneControl.SceneInstance.GetType().GetNestedType("STATE");
			Console.WriteLine("  state: " + (states != null ? Enum.ToObject(states, SceneControl.SceneInstance.State) : SceneControl.SceneInstance.State));
		}
		if (SceneControl.SceneObject) PrintShown(SceneControl.SceneObject);
		foreach (Popup popup in UnityEngine.Object.FindObjectsOfType<Popup>())
		{
			Console.WriteLine("popup: " + popup.GetType().Name + " (" + popup.name + ")");
			// Every Popup must have paramBuffer, or Field returns null and this throws.
			object args = Field(popup, "paramBuffer").GetValue(popup);	// the texts it was opened with
			foreach (FieldInfo f in args.GetType().GetFields())
			{
				string shown = f.FieldType == typeof(string[]) && f.GetValue(args) != null ? string.Join(" | ", (string[])f.GetValue(args)) : f.GetValue(args) as string;
				if (!string.IsNullOrEmpty(shown)) Console.WriteLine("  " + f.Name + ": " + shown);
			}
			PrintShown(popup.gameObject);
		}
		Webview.WebviewRoot webview = Webview.WebviewManager.GetRoot();
		if (webview != null && webview.IsShow) Console.WriteLine("webview: " + webview.Url);
		foreach (string shown in GUI.Shown) Console.WriteLine("  " + shown);
	}

	// The texts under the root, and what the play and the sync screen show in NGUI's numbers and gauges: the play's
	// score, combo, the judgement shown and the counts, life, fever, pause and game over, the next note as it falls (its
	// channel and its time, with the player's timing); the sync step and its timing.
	static void PrintShown(GameObject root)
	{
		foreach (Text text in root.GetComponentsInChildren<Text>())
			if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + text.name + ": " + text.text);
		foreach (IngameView play in root.GetComponentsInChildren<IngameView>())
		{
			// Notes are read by index up to Count, and null Notes counts as none. last is the
			// latest judged note, next the first unjudged one.
			var notes = Enumerable.Range(0, play.Notes != null ? play.Notes.Count : 0).Select(i => play.Notes[i]);
			Note last = notes.LastOrDefault(n => n.Judge != Note.JUDGEMENT.None), next = notes.FirstOrDefault(n => n.Judge == Note.JUDGEMENT.None);
			// Counts cover judgement values 0 to 3. Life 0.756 prints as 75%, truncated.
			Console.WriteLine("  play: " + play.State + (play.Sequencer != null ? string.Format(" {0:0.0} s", play.Sequencer.Sec) : "")
				+ (play.Score != null ? ", score " + (int)play.Score.CurrentScore : "") + ", combo " + play.ComboCount + (last != null ? ", " + last.Judge : "")
				+ (play.JudgementCount != null ? " (" + string.Join(" ", Enumerable.Range(0, 4).Select(j => (Note.JUDGEMENT)j + " " + play.JudgementCount[j])) + ")" : "")
				+ ", life " + (int)(IngameView.CurrentLifeGaugeNormalized * 100) + "%, fever " + IngameView.CurrentFeverState
				+ (play.IsPaused ? ", paused" : "") + (play.PopupGameOver && play.PopupGameOver.gameObject.activeSelf ? ", game over" : "")
				+ (next != null ? string.Format(", next note: channel {0} at {1:0.00} s", next.ChannelId, next.SecCali) : ""));
		}
		// The sign is always shown: 0.2 prints "+0.20", -0.05 prints "-0.05", zero prints "+0.00".
		foreach (IngameAutoSync sync in root.GetComponentsInChildren<IngameAutoSync>())
			Console.WriteLine(string.Format("  sync: {0}, timing {1:+0.00;-0.00} s", sync.State, sync.TotalSyncSec));
	}
}
