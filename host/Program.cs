// The host: plays Unity's part and no more. It sets the engine stand-in's paths, builds scene "Game"
// (whose root holds Startup) and runs the player loop; typed lines stand in for a person's touches.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using com.quaretra.project.app.control;
using com.quaretra.project.app.view;

public static class Program
{
	static int Main(string[] args)
	{
		string src = FindSource();
		string persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "rhythm-game");
		Directory.CreateDirectory(persistent);
		Application.SetPaths(src, Path.Combine(src, "StreamingAssets"), persistent);
		Resources.RootPath = Path.Combine(src, "Resources");

		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.Add("quit");
		}) { IsBackground = true }.Start();

		Assembly.Load("Game");	// Unity loads the game's scripts before the first scene
		SceneLoader.LoadScene("Game", false);
		Console.WriteLine("commands: screen | call <ComponentType> <Method> [args] | type <ComponentType> <field> <text> | quit");
		bool quit = false;
		while (!quit && !Application.quitRequested)
		{
			PlayerLoop.Step();
			string line;
			while (!quit && lines.TryTake(out line))
			{
				try { quit = Handle(line.Trim()); }
				catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
			}
			Thread.Sleep(16);
		}
		PlayerPrefs.Save();
		return 0;
	}

	static string FindSource()
	{
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources"))) return Path.Combine(dir.FullName, "src");
		throw new DirectoryNotFoundException("src/Resources not found above " + AppContext.BaseDirectory);
	}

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
			case "type":
				Type(Find(words[1]), words[2], string.Join(" ", words.Skip(3)));
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
		return false;
	}

	// The newest active component whose type (or a base type) has that name, as the one a person sees on top.
	static MonoBehaviour Find(string typeName)
	{
		MonoBehaviour found = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().LastOrDefault(c =>
		{
			for (System.Type t = c.GetType(); t != null; t = t.BaseType)
				if (t.Name == typeName || t.FullName == typeName) return true;
			return false;
		});
		if (found == null) throw new InvalidOperationException("no active " + typeName);
		return found;
	}

	// Invokes a public method as a prefab's button would; an argument that names a field of the component
	// (a button, a child object; a dotted path for nested fields, an index for array and list elements) or a child
	// object by its path ("menus/3", an unnamed button) is passed as that object.
	static void Call(MonoBehaviour target, string methodName, string[] args)
	{
		MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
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
			object value = arg.Contains('/') ? target.transform.Find(arg) : Resolve(target, arg);
			if (type == typeof(GameObject) && value is Component) return ((Component)value).gameObject;
			return value;
		}
		return System.Convert.ChangeType(arg, type);
	}

	// A field of the component by path: "btnOk", "english.button", "input[0]", "menus[3].Items[0]".
	static object Resolve(object target, string path)
	{
		foreach (string part in path.Split('.'))
		{
			int bracket = part.IndexOf('[');
			target = Field(target, bracket < 0 ? part : part.Substring(0, bracket)).GetValue(target);
			if (bracket >= 0) target = ((System.Collections.IList)target)[int.Parse(part.Substring(bracket + 1).TrimEnd(']'))];
		}
		return target;
	}

	static FieldInfo Field(object target, string name)
	{
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (f != null) return f;
		}
		throw new MissingFieldException(target.GetType().Name, name);
	}

	static void Type(MonoBehaviour target, string fieldName, string text)
	{
		((InputField)Resolve(target, fieldName)).text = text;
	}

	// The current scene and the open popups, with the texts on them.
	static void Screen()
	{
		Console.WriteLine("scene: " + SceneControl.SceneId);
		if (SceneControl.SceneObject) PrintTexts(SceneControl.SceneObject);
		foreach (Popup popup in UnityEngine.Object.FindObjectsOfType<Popup>())
		{
			Console.WriteLine("popup: " + popup.GetType().Name + " (" + popup.name + ")");
			object args = Field(popup, "paramBuffer").GetValue(popup);	// the texts it was opened with
			foreach (FieldInfo f in args.GetType().GetFields())
				if (f.FieldType == typeof(string) && !string.IsNullOrEmpty((string)f.GetValue(args))) Console.WriteLine("  " + f.Name + ": " + f.GetValue(args));
			PrintTexts(popup.gameObject);
		}
	}

	static void PrintTexts(GameObject root)
	{
		foreach (Text text in root.GetComponentsInChildren<Text>())
			if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + text.name + ": " + text.text);
	}
}
