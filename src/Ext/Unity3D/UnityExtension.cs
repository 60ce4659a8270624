/*
 * Extension helpers on engine types for finding children, setting one axis of a position or size,
 * colours, restarting animations, rounding, scene loading and reading the HTTP status. Each method
 * works alone, and the Find and Destroy helpers return null or do nothing for missing or destroyed
 * objects.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Ext.Unity3D
{
	/////////////////////////////////////////////////////////////////////////////
	// UnityExtension: helpers and extension methods on engine types
	/////////////////////////////////////////////////////////////////////////////
	public static class UnityExtension
	{
		#region Find
		public static T FindComponent<T>(this GameObject go, string path = null) where T : Component
		{
			if (!go)
				return null;

			return FindComponent<T>(go.transform, path);
		}

		public static T FindComponent<T>(this Component comp, string path = null) where T : Component
		{
			if (!comp)
				return null;

			Transform t = comp.transform;
			if (!string.IsNullOrEmpty(path))
			{
				t = t.Find(path);
				if (!t)
					return null;
			}

			// The object itself is tried first. If it has no match, the first match among its
			// children is used; GetComponentsInChildren without includeInactive skips inactive
			// children.
			T found = t.GetComponent<T>();
			if (found)
				return found;

			T[] children = t.GetComponentsInChildren<T>();
			return 0 < children.Length ? children[0] : null;
		}

		public static GameObject FindObject(this GameObject go, string path)
		{
			if (!go)
				return null;

			return FindObject(go.transform, path);
		}

		public static GameObject FindObject(this Component comp, string path)
		{
			if (!comp)
				return null;

			// The path is relative to the component's transform, with '/' separating the levels.
			Transform t = comp.transform.Find(path);
			return t ? t.gameObject : null;
		}
		#endregion

		#region Transform
		public static void SetLocalPositionX(this Transform t, float x)
		{
			// Vector3 is a struct, so the position is copied, edited and assigned back.
			Vector3 p = t.localPosition;
			p.x = x;
			t.localPosition = p;
		}

		public static void SetLocalPositionY(this Transform t, float y)
		{
			Vector3 p = t.localPosition;
			p.y = y;
			t.localPosition = p;
		}

		public static void SetLocalPositionXY(this Transform t, float x, float y)
		{
			Vector3 p = t.localPosition;
			p.x = x;
			p.y = y;
			t.localPosition = p;
		}

		public static void ShowTransform(this Transform t)
		{
			t.gameObject.SetActive(true);
		}

		public static void HideTransform(this Transform t)
		{
			t.gameObject.SetActive(false);
		}

		public static void Destroy(this GameObject go)
		{
			if (go)
				UnityEngine.Object.Destroy(go);
		}

		public static Vector2 xy(this Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}
		#endregion

		#region RectTransform
		public static void SetAnchoredPositionX(this RectTransform t, float x)
		{
			Vector2 p = t.anchoredPosition;
			p.x = x;
			t.anchoredPosition = p;
		}

		public static void SetAnchoredPositionY(this RectTransform t, float y)
		{
			Vector2 p = t.anchoredPosition;
			p.y = y;
			t.anchoredPosition = p;
		}

		public static void SetSizeDeltaWidth(this RectTransform t, float width)
		{
			Vector2 s = t.sizeDelta;
			s.x = width;
			t.sizeDelta = s;
		}

		public static void SetWidth(this RectTransform t, float width)
		{
			SetSizeDeltaWidth(t, width);
		}

		public static void SetHeight(this RectTransform t, float height)
		{
			Vector2 s = t.sizeDelta;
			s.y = height;
			t.sizeDelta = s;
		}

		public static float GetWidth(this RectTransform t)
		{
			return t.sizeDelta.x;
		}

		public static float GetHeight(this RectTransform t)
		{
			return t.sizeDelta.y;
		}

		/// <summary>
		/// Puts the pivot and both anchors on the same normalised point; for example, (0.5, 0.5)
		/// centres the object on its parent.
		/// </summary>
		public static void SetPivotAndAnchors(this RectTransform t, Vector2 pos)
		{
			t.pivot = pos;
			t.anchorMin = pos;
			t.anchorMax = pos;
		}
		#endregion

		#region Graphic
		public static void MakePixelPerfect(this Graphic g)
		{
			g.SetNativeSize();
		}

		public static void SetAlpha(this Graphic g, float alpha)
		{
			Color c = g.color;
			c.a = alpha;
			g.color = c;
		}

		public static Color32 ToColor32(this uint rgba)
		{
			// The bytes are read as RRGGBBAA, so 0xFF8000FF gives (255, 128, 0, 255).
			return new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
		}

		public static Color32 ToColor32(this string text)
		{
			string hex = text.TrimStart('#');
			// Six hex digits get a full alpha added: "#FF8000" becomes "FF8000FF". Other lengths
			// are parsed as they are, and text that is not hex makes Convert.ToUInt32 throw.
			if (6 == hex.Length)
				hex += "FF";

			return Convert.ToUInt32(hex, 16).ToColor32();
		}
		#endregion

		#region Animation
		public static void ForcePlay(this Animation anim, bool clip = false)
		{
			if (!anim)
				return;

			// Stop before Play makes the clip restart from its first frame even when it is already
			// playing.
			anim.Stop();
			anim.Play();
			// Sample applies the pose at once instead of waiting for the next animation update.
			if (clip)
				anim.Sample();
		}

		public static void ForceStop(this Animation anim, bool sample = false)
		{
			if (!anim)
				return;

			// Sampling before Stop applies the current pose to the object before playback ends.
			if (sample)
				anim.Sample();
			anim.Stop();
		}
		#endregion

		#region System
		public static float Floor(float value, int digits)
		{
			// For example, Floor(3.14159, 2) uses a scale of 100: 314.159 floors to 314, giving
			// 3.14. Negative digits floor to tens and hundreds, so Floor(1234, -2) gives 1200.
			float scale = Mathf.Pow(10, digits);
			return Mathf.Floor(value * scale) / scale;
		}

		public static AsyncOperation LoadSceneAsync(string name, bool additive)
		{
			return SceneManager.LoadSceneAsync(name, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
		}

		public static string GetHttpStatus(WWW www)
		{
			if (null == www || null == www.responseHeaders)
				return null;

			string status;
			// Returns null when the response has no "STATUS" header.
			if (!www.responseHeaders.TryGetValue("STATUS", out status))
				return null;

			// The second space-separated part of a status line is the code, so "<protocol> 404 Not
			// Found" yields "404". A line without spaces is returned whole.
			string[] parts = status.Split(' ');
			return 1 < parts.Length ? parts[1] : status;
		}

		/// <summary>
		/// Unused assets are unloaded first, then a managed collection is forced.
		/// </summary>
		public static void UnloadUnusedAndGC()
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		public static void Quit()
		{
			Application.Quit();
		}
		#endregion
	}
}
