// Stand-in for the Unity engine: Resources.Load of text assets from a folder and of blank placeholder prefabs listed in placeholders.txt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static Dictionary<string, string> rootTypes;
		static string rootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		// The folder Resources.Load reads (src/Resources in the repo).
		public static string RootPath
		{
			get { return rootPath; }
			set { rootPath = value; Clear(); }
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				GameObject prefab = LoadPrefab(path);
				return prefab == null ? null : prefab.GetComponent(systemTypeInstance);
			}
			if (systemTypeInstance == typeof(GameObject)) return LoadPrefab(path);
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset text = LoadText(path);
				if (text != null || systemTypeInstance == typeof(TextAsset)) return text;
			}
			return systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? LoadPrefab(path) : null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { done = true };
		}

		internal static void Clear()
		{
			foreach (Object o in cache.Values) PlayerLoop.DestroyNow(o);
			cache.Clear();
			rootTypes = null;
		}

		static TextAsset LoadText(string path)
		{
			Object cached;
			if (cache.TryGetValue("text:" + path, out cached)) return (TextAsset)cached;
			foreach (string ext in textExtensions)
			{
				string file = Path.Combine(rootPath, path + ext);
				if (!File.Exists(file)) continue;
				TextAsset asset = new TextAsset(File.ReadAllBytes(file));
				asset.name = Path.GetFileName(path);
				cache["text:" + path] = asset;
				return asset;
			}
			return null;
		}

		static GameObject LoadPrefab(string path)
		{
			Object cached;
			if (cache.TryGetValue("prefab:" + path, out cached)) return (GameObject)cached;
			if (!HasPlaceholder(path)) return null;
			GameObject root = BuildPlaceholder(path);
			root.isAsset = true;
			root.activeSelfValue = true;
			cache["prefab:" + path] = root;
			return root;
		}

		#region placeholders

		static void ReadPlaceholders()
		{
			if (rootTypes != null) return;
			rootTypes = new Dictionary<string, string>();
			string file = Path.Combine(rootPath, "placeholders.txt");
			if (!File.Exists(file)) return;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				rootTypes[parts[0]] = parts.Length > 1 ? parts[1] : null;
			}
		}

		internal static bool HasPlaceholder(string name)
		{
			ReadPlaceholders();
			return rootTypes.ContainsKey(name);
		}

		// The lines "<name>/<child path> <type>" under `name` (not those under a longer listed name in between).
		static List<KeyValuePair<string, string>> ChildLines(string name)
		{
			var list = new List<KeyValuePair<string, string>>();
			foreach (var line in rootTypes)
			{
				if (!line.Key.StartsWith(name + "/")) continue;
				bool nested = false;
				for (int i = line.Key.LastIndexOf('/'); i > name.Length && !nested; i = line.Key.LastIndexOf('/', i - 1))
					nested = rootTypes.ContainsKey(line.Key.Substring(0, i));
				if (!nested) list.Add(new KeyValuePair<string, string>(line.Key.Substring(name.Length + 1), line.Value));
			}
			return list;
		}

		// Builds the placeholder named `name` as an inactive root (the caller activates it); a name with no line gives an empty root.
		internal static GameObject BuildPlaceholder(string name)
		{
			ReadPlaceholders();
			string rootName = name.Substring(name.LastIndexOf('/') + 1);
			GameObject root = new GameObject(rootName, null, false);
			string typeName;
			Component c = rootTypes.TryGetValue(name, out typeName) && typeName != null ? AddByName(root, typeName) : null;
			foreach (var child in ChildLines(name))
			{
				GameObject go = EnsurePath(root.transform, child.Key);
				if (child.Value == null) continue;
				Component cc = AddByName(go, child.Value);
				Fill(cc, 1);
				SetElement(c, child.Key, cc);
			}
			Fill(c, 1);
			return root;
		}

		// A child line "<field>[<i>]" is element i of the root component's serialized array of that name.
		static void SetElement(Component root, string path, Component element)
		{
			Match m = Regex.Match(path, @"^(\w+)\[(\d+)\]$");
			if (root == null || !m.Success) return;
			foreach (FieldInfo f in Cloner.SerializedFields(root.GetType()))
			{
				if (f.Name != m.Groups[1].Value || !f.FieldType.IsArray) continue;
				int index = int.Parse(m.Groups[2].Value);
				Array array = (Array)f.GetValue(root) ?? Array.CreateInstance(f.FieldType.GetElementType(), 0);
				if (array.Length <= index)
				{
					Array grown = Array.CreateInstance(f.FieldType.GetElementType(), index + 1);
					Array.Copy(array, grown, array.Length);
					array = grown;
				}
				array.SetValue(element, index);
				f.SetValue(root, array);
			}
		}

		static GameObject EnsurePath(Transform root, string path)
		{
			Transform t = root;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.Find(part);
				if (next == null) next = new GameObject(part, t, true).transform;
				t = next;
			}
			return t.gameObject;
		}

		static Component AddByName(GameObject go, string typeName)
		{
			Type type = FindType(typeName);
			if (type == null)
			{
				Debug.LogError("placeholders.txt: unknown type " + typeName);
				return null;
			}
			Component existing = go.GetComponent(type);
			return existing != null ? existing : go.AddComponentInternal(type, false);
		}

		static Type FindType(string typeName)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(typeName);
				if (t != null) return t;
			}
			return null;
		}

		const int MaxDepth = 3;

		// Fills every null serialized Object field with a blank child (or blank asset); arrays and lists become empty.
		static void Fill(object target, int depth)
		{
			if (target == null) return;
			Component owner = target as Component;
			foreach (FieldInfo f in Cloner.SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(target, "");
				else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
				else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(target, Blank(ft, f.Name, owner, depth));
				else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null && depth <= MaxDepth)
				{
					object value = Activator.CreateInstance(ft);
					f.SetValue(target, value);
					if (owner != null) FillPlain(value, owner, depth + 1);
				}
			}
		}

		static void FillPlain(object value, Component owner, int depth)
		{
			foreach (FieldInfo f in Cloner.SerializedFields(value.GetType()))
			{
				if (f.GetValue(value) != null) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(value, "");
				else if (ft.IsArray) f.SetValue(value, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(value, Activator.CreateInstance(ft));
				else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(value, Blank(ft, f.Name, owner, depth));
			}
		}

		static Object Blank(Type type, string fieldName, Component owner, int depth)
		{
			if (type == typeof(Texture)) type = typeof(Texture2D);
			if (type.IsAbstract || depth > MaxDepth) return null;
			if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
			{
				if (owner == null) return null;
				GameObject child = new GameObject(fieldName, owner.transform, true);
				if (type == typeof(GameObject)) return child;
				Component c = child.AddComponentInternal(type, false);
				Fill(c, depth + 1);
				return c;
			}
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = fieldName;
			return asset;
		}

		#endregion
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			data = Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(data);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public byte[] bytes
		{
			get { return data; }
		}
	}

	// Stand-in for the engine's scene loading: a scene is the placeholder built under its name (an empty root if unlisted).
	public static class SceneLoader
	{
		sealed class Pending
		{
			public string name;
			public bool additive;
			public int frame;
			public AsyncOperation op;
		}

		static readonly List<Pending> pending = new List<Pending>();

		public static AsyncOperation LoadSceneAsync(string name, bool additive)
		{
			var p = new Pending { name = name, additive = additive, frame = PlayerLoop.inFrame ? PlayerLoop.frame : PlayerLoop.frame - 1, op = new AsyncOperation() };
			pending.Add(p);
			return p.op;
		}

		// Loads a scene at once (for the host's first scene); returns its root.
		public static GameObject LoadScene(string name, bool additive)
		{
			if (!additive) UnloadScene();
			GameObject root = Resources.BuildPlaceholder(name);
			root.name = name;
			root.SetActive(true);
			return root;
		}

		static void UnloadScene()
		{
			foreach (GameObject go in PlayerLoop.objects.ToArray())
				if (!go.destroyed && go.transform.parentValue == null && !go.dontDestroyOnLoad && !go.isAsset) PlayerLoop.DestroyNow(go);
		}

		internal static void ProcessPending()
		{
			foreach (Pending p in pending.ToArray())
			{
				if (p.frame >= PlayerLoop.frame) continue;
				pending.Remove(p);
				LoadScene(p.name, p.additive);
				p.op.done = true;
			}
		}

		internal static void Clear()
		{
			pending.Clear();
		}
	}
}
