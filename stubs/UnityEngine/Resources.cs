// Stand-in for the Unity engine: Resources.Load of text assets from a folder and of blank placeholder prefabs listed in placeholders.txt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
		static Dictionary<string, string[]> values;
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
			// Only text, GameObject and component loads are served here. Other asset types, such
			// as textures or audio that Unity would load, give null.
			return systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? LoadPrefab(path) : null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// The operation is already done when returned, unlike Unity, where the unload runs
			// across later frames.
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
			values = new Dictionary<string, string[]>();
			string file = Path.Combine(rootPath, "placeholders.txt");
			if (!File.Exists(file)) return;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length > 2 && parts[1] == "=") values[parts[0]] = parts;
				else rootTypes[parts[0]] = parts.Length > 1 ? string.Join(" ", parts.Skip(1)) : null;
			}
		}

		internal static bool HasPlaceholder(string name)
		{
			ReadPlaceholders();
			return rootTypes.ContainsKey(name);
		}

		// The lines "<name>/<child path> <type>" under `name` (for an unlisted name, not those under a longer listed name in between).
		static List<KeyValuePair<string, string>> ChildLines(string name)
		{
			var list = new List<KeyValuePair<string, string>>();
			foreach (var line in rootTypes)
			{
				if (!line.Key.StartsWith(name + "/")) continue;
				bool nested = false;
				for (int i = line.Key.LastIndexOf('/'); i > name.Length && !nested; i = line.Key.LastIndexOf('/', i - 1))
					nested = rootTypes.ContainsKey(line.Key.Substring(0, i)) && !line.Key.Substring(0, i).EndsWith("]") && !rootTypes.ContainsKey(name);	// an element's lines, and those under a listed root's child lines, are the root's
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
			var nested = new List<KeyValuePair<string, string>>();
			var elementFields = new List<KeyValuePair<string, string>>();
			var templates = new List<KeyValuePair<string, Component>>();
			foreach (var child in ChildLines(name))
			{
				if (Regex.IsMatch(child.Key, @"^\w+\[\d+\]/")) { elementFields.Add(child); continue; }
				if (Regex.IsMatch(child.Key, @"/\w+\[\d+\]$") || IsListElement(c, child.Key)) { nested.Add(child); continue; }
				GameObject go = EnsurePath(root.transform, child.Key);
				if (child.Value == null) continue;
				Component cc = AddAll(go, child.Value);
				Fill(cc, 1);
				SetElement(c, child.Key, cc);
				if (child.Key.Contains("/")) templates.Add(new KeyValuePair<string, Component>(child.Key, cc));
			}
			Fill(c, 1);
			// "<field>/<field>" names a serialized field of the component the root's field holds (a child view's cell template)
			foreach (var t in templates)
			{
				object owner = c;
				string[] parts = t.Key.Split('/');
				for (int i = 0; i < parts.Length - 1 && owner != null; ++i)
					owner = owner.GetType().GetField(parts[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(owner);
				SetElement(owner as Component, parts[parts.Length - 1], t.Value);
			}
			foreach (var child in nested) FillElements(root.transform, child.Key, child.Value);
			foreach (var child in elementFields) FillElementField(root.transform, child.Key, child.Value);
			foreach (var line in values)
				if (line.Key.StartsWith(name + "/")) SetValue(root.transform, line.Key.Substring(name.Length + 1), line.Value);
			return root;
		}

		// A line "<name>/<field>[<i>] <type>" naming a list or array field of the root component is filled as below, on the root.
		static bool IsListElement(Component root, string path)
		{
			Match m = Regex.Match(path, @"^(\w+)\[\d+\]$");
			if (root == null || !m.Success) return false;
			foreach (FieldInfo f in Cloner.SerializedFields(root.GetType()))
				if (f.Name == m.Groups[1].Value) return f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
			return false;
		}

		// A line "<object path>/<field>[<i>] <type>" under a built object: the array (or list) field of a component on that
		// object holds at least i + 1 elements, the missing ones blank (a child "<field>[<k>]", or a plain object of that
		// type); a list's children are named by their index "<k>", as the prefabs' list items the code finds by index.
		static void FillElements(Transform root, string path, string typeName)
		{
			Match m = Regex.Match(path, @"^(?:(.*)/)?(\w+)\[(\d+)\]$");
			Transform t = m.Groups[1].Success ? root.Find(m.Groups[1].Value) : root;
			if (t == null) { FillElementField(root, path, typeName); return; }
			int count = int.Parse(m.Groups[3].Value) + 1;
			foreach (Component owner in t.gameObject.GetComponents<Component>())
			{
				foreach (FieldInfo f in Cloner.SerializedFields(owner.GetType()))
				{
					if (f.Name != m.Groups[2].Value) continue;
					if (!f.FieldType.IsArray && IsListElement(owner, f.Name + "[0]"))
					{
						FillList(owner, f, t, count, typeName);
						return;
					}
					if (!f.FieldType.IsArray) continue;
					Type et = f.FieldType.GetElementType();
					Array array = (Array)f.GetValue(owner) ?? Array.CreateInstance(et, 0);
					if (array.Length < count)
					{
						Array grown = Array.CreateInstance(et, count);
						Array.Copy(array, grown, array.Length);
						array = grown;
					}
					for (int k = 0; k < array.Length; ++k)
					{
						if (array.GetValue(k) != null) continue;
						if (typeof(Component).IsAssignableFrom(et))
						{
							GameObject go = new GameObject(f.Name + "[" + k + "]", t, true);
							Component e = AddAll(go, typeName);
							Fill(e, 2);
							array.SetValue(e, k);
						}
						else
						{
							object e = NewPlain(et);
							if (e is Object) ((Object)e).name = f.Name + "[" + k + "]";
							FillPlain(e, owner, 2);
							array.SetValue(e, k);
						}
					}
					f.SetValue(owner, array);
					return;
				}
			}
			Debug.LogError("placeholders.txt: no array " + path);
		}

		// A plain serialized object, as Unity's serializer makes it: a class without a parameterless constructor is made
		// without one.
		static object NewPlain(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		static void FillList(Component owner, FieldInfo f, Transform t, int count, string typeName)
		{
			IList list = (IList)f.GetValue(owner) ?? (IList)Activator.CreateInstance(f.FieldType);
			Type et = f.FieldType.GetGenericArguments()[0];
			for (int k = list.Count; k < count; ++k)
			{
				if (!typeof(Component).IsAssignableFrom(et))
				{
					object plain = NewPlain(et);
					FillPlain(plain, owner, 2);
					list.Add(plain);
					continue;
				}
				Component e = AddAll(new GameObject(k.ToString(), t, true), typeName);
				Fill(e, 2);
				list.Add(e);
			}
			f.SetValue(owner, list);
		}

		// A line "[<object path>/]<field>[<k>]/<member> <type>" on element k of a component's list of plain objects (the root
		// component's, or one's on that object): the object its GameObject (or component) field holds gets that component; its
		// list or array "<member>[<i>]" holds i + 1 blank children of that type, named by index. An element so named has its
		// own object "<field>/<k>" (the prefab's item the element describes, named by index as the code finds it), which holds
		// those children. "<field>[<k>]/<member>/<child path> <type>" names a child of the object the member holds (a line
		// before the one giving that object its component: the component's blank field of the child's name holds it), or the
		// elements of an array under it.
		static void FillElementField(Transform root, string path, string typeName)
		{
			Match m = Regex.Match(path, @"^(?:(.*)/)?(\w+)\[(\d+)\]/(\w+)(?:\[(\d+)\])?(?:/(.+))?$");
			if (!m.Success) { Debug.LogError("placeholders.txt: no object " + path); return; }
			Transform t = m.Groups[1].Success ? root.Find(m.Groups[1].Value) : root;
			FieldInfo list = null;
			Component owner = t == null ? null : t.GetComponents<Component>().FirstOrDefault(o => (list = o.GetType().GetField(m.Groups[2].Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) != null);
			IList elements = owner == null ? null : list.GetValue(owner) as IList;
			int k = int.Parse(m.Groups[3].Value);
			object element = elements != null && k < elements.Count ? elements[k] : null;
			FieldInfo f = element == null ? null : element.GetType().GetField(m.Groups[4].Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f == null) { Debug.LogError("placeholders.txt: no element field " + path); return; }
			GameObject item = EnsurePath(t, m.Groups[2].Value + "/" + k);
			if (m.Groups[5].Success)
			{
				IList items = (IList)f.GetValue(element) ?? (IList)Activator.CreateInstance(f.FieldType);
				int count = int.Parse(m.Groups[5].Value) + 1;
				if (items.IsFixedSize) { Array grown = Array.CreateInstance(f.FieldType.GetElementType(), Math.Max(count, items.Count)); items.CopyTo(grown, 0); items = grown; }
				for (int i = 0; i < count; ++i)
				{
					if (i < items.Count && items[i] != null) continue;
					Component e = AddByName(new GameObject(i.ToString(), item.transform, true), typeName);
					Fill(e, 2);
					if (i < items.Count) items[i] = e; else items.Add(e);
				}
				f.SetValue(element, items);
				return;
			}
			Object held = f.GetValue(element) as Object;
			GameObject go = held is Component ? ((Component)held).gameObject : held as GameObject;
			if (go == null) { Debug.LogError("placeholders.txt: no object " + path); return; }
			if (!m.Groups[6].Success) Fill(AddByName(go, typeName), 2);
			else if (path.EndsWith("]")) FillElements(go.transform, m.Groups[6].Value, typeName);
			else Fill(AddAll(EnsurePath(go.transform, m.Groups[6].Value), typeName), 2);
		}

		// A line "<object path>/<member> = <numbers>": a field or property of a component (or the transform) on that object,
		// or "<field>.<member>" of a plain object it holds ("<field>[<k>].<member>" of an element), of type float, int, bool,
		// Vector2, Vector3, Rect, float[] or List<Vector2> (pairs), "none" for a reference left empty, or "activeSelf" of the object itself (0: the prefab's object
		// starts inactive); on every object of that path (the blanks of the plain objects of an array share their field's name).
		static void SetValue(Transform root, string path, string[] parts)
		{
			int slash = path.LastIndexOf('/');
			var found = new List<Transform> { root };
			if (slash >= 0)
				foreach (string name in path.Substring(0, slash).Split('/'))
					found = found.SelectMany(p => Enumerable.Range(0, p.childCount).Select(p.GetChild)).Where(c => c.name == name).ToList();
			if (found.Count == 0) { Debug.LogError("placeholders.txt: no object " + path); return; }
			foreach (Transform t in found) SetValue(t, path.Substring(slash + 1), path, parts);
		}

		static void SetValue(Transform t, string member, string path, string[] parts)
		{
			if (member.EndsWith("()"))
			{
				// "<object path>/<Method>() = 0": a component's own set-up method, as the editor runs it on the serialized values
				foreach (Component owner in t.gameObject.GetComponents<Component>())
				{
					MethodInfo m = owner.GetType().GetMethod(member.Substring(0, member.Length - 2), Type.EmptyTypes);
					if (m != null) { m.Invoke(owner, null); return; }
				}
			}
			var n = new List<float>();
			float number;
			for (int i = 2; i < parts.Length; ++i)
				if (float.TryParse(parts[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)) n.Add(number);
			if (member == "activeSelf") { t.gameObject.SetActive(n[0] != 0); return; }
			foreach (Component owner in t.gameObject.GetComponents<Component>())
			{
				Type type = owner.GetType();
				object target = owner;
				string name = member;
				int dot = member.LastIndexOf('.');
				if (dot >= 0)
				{
					// "<field>.<member>": a member of a plain serialized object the component holds ("<field>[<k>].<member>": of
					// element k of its array or list)
					Match e = Regex.Match(member.Substring(0, dot), @"^(\w+)(?:\[(\d+)\])?$");
					FieldInfo holder = type.GetField(e.Groups[1].Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					target = holder == null ? null : holder.GetValue(owner);
					if (e.Groups[2].Success)
					{
						IList elements = target as IList;
						int k = int.Parse(e.Groups[2].Value);
						target = elements != null && k < elements.Count ? elements[k] : null;
					}
					if (target == null) continue;
					type = target.GetType();
					name = member.Substring(dot + 1);
				}
				FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				PropertyInfo p = f == null ? type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public) : null;
				Type mt = f != null ? f.FieldType : p != null && p.CanWrite ? p.PropertyType : null;
				if (mt == null) continue;
				object v;
				if (mt == typeof(float)) v = n[0];
				else if (mt == typeof(int)) v = (int)n[0];
				else if (mt == typeof(bool)) v = n[0] != 0;
				else if (mt == typeof(Vector2)) v = new Vector2(n[0], n[1]);
				else if (mt == typeof(Vector3)) v = new Vector3(n[0], n[1], n.Count > 2 ? n[2] : 0);
				else if (mt == typeof(Rect)) v = new Rect(n[0], n[1], n[2], n[3]);
				else if (mt == typeof(float[])) v = n.ToArray();
				else if (mt == typeof(List<Vector2>)) v = Enumerable.Range(0, n.Count / 2).Select(k => new Vector2(n[2 * k], n[2 * k + 1])).ToList();
				else if (mt == typeof(string[])) v = parts.Skip(2).ToArray();
				else if (typeof(Object).IsAssignableFrom(mt) && parts[2] == "none") v = null;
				else continue;
				if (f != null) f.SetValue(target, v); else p.SetValue(target, v);
				return;
			}
			Debug.LogError("placeholders.txt: no member " + path);
		}

		// A child line "<field>[<i>]" is element i of the root component's serialized array of that name; a child line
		// "<field>" is that serialized field (a template of another type than the field's, e.g. a list's cell prefab).
		static void SetElement(Component root, string path, Component element)
		{
			FieldInfo field = root == null ? null : root.GetType().GetField(path, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null && element != null && field.FieldType.IsInstanceOfType(element)) field.SetValue(root, element);
			else if (field != null && element != null && field.FieldType == typeof(GameObject)) field.SetValue(root, element.gameObject);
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

		// A line naming several types puts them all on the one object (a list cell that is its own button); the first is the
		// one the line gives, and its empty serialized fields of the others' types hold those.
		static Component AddAll(GameObject go, string typeNames)
		{
			string[] names = typeNames.Split(' ');
			Component first = AddByName(go, names[0]);
			for (int i = 1; i < names.Length && first != null; ++i)
			{
				Component other = AddByName(go, names[i]);
				foreach (FieldInfo f in Cloner.SerializedFields(first.GetType()))
					if (other != null && f.GetValue(first) == null && f.FieldType.IsInstanceOfType(other)) f.SetValue(first, other);
			}
			return first;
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
				Type ft = f.FieldType;
				object held = f.GetValue(target);
				// a plain serialized object built too deep (a line naming its holder fills it again, shallower)
				if (held != null && owner != null && !(held is Object) && !(held is string) && !(held is IEnumerable) && ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false)) FillPlain(held, owner, depth + 1);
				if (held != null) continue;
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
				else if (typeof(Object).IsAssignableFrom(ft)) f.SetValue(value, Blank(ft, f.Name, owner, depth, false));
			}
		}

		static Object Blank(Type type, string fieldName, Component owner, int depth, bool reuse = true)
		{
			if (type == typeof(Texture)) type = typeof(Texture2D);
			if (type.IsAbstract) return null;
			if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
			{
				if (owner == null || depth > MaxDepth) return null;
				// a child the placeholder lines already built under that name is the one the field holds (not for the fields
				// of plain objects: several of them share the owner)
				Transform built = reuse ? owner.transform.Find(fieldName) : null;
				GameObject child = built != null ? built.gameObject : new GameObject(fieldName, owner.transform, true);
				if (type == typeof(GameObject)) return child;
				Component c = child.GetComponent(type) ?? child.AddComponentInternal(type, false);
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
}
