using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive,
	}

	// Stand-in for the engine's scene loading: a scene is the placeholder built under its name (an empty root if unlisted).
	public static class SceneManager
	{
		sealed class Pending
		{
			public string name;
			public LoadSceneMode mode;
			public int frame;
			public AsyncOperation op;
		}

		static readonly List<Pending> pending = new List<Pending>();

		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
		{
			var p = new Pending { name = name, mode = mode, frame = PlayerLoop.inFrame ? PlayerLoop.frame : PlayerLoop.frame - 1, op = new AsyncOperation() };
			pending.Add(p);
			return p.op;
		}

		// Loads a scene at once (for the host's first scene).
		public static void LoadScene(string name, LoadSceneMode mode)
		{
			if (LoadSceneMode.Single == mode) UnloadScene();
			GameObject root = Resources.BuildPlaceholder(name);
			root.name = name;
			root.SetActive(true);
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
				LoadScene(p.name, p.mode);
				p.op.done = true;
			}
		}

		internal static void Clear()
		{
			pending.Clear();
		}
	}
}
