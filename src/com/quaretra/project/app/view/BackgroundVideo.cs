using System.Collections.Generic;

namespace com.quaretra.project.app.view
{
	/// <summary>
	/// The looping video behind the scenes: one URI per movie type, a built-in default when a type has none.
	/// The picture itself is Vdt.VideoTexture's (TopViewControl opens it).
	/// </summary>
	public static class BackgroundVideo
	{
		static readonly Dictionary<int, string> uris = new Dictionary<int, string>();
		static string defaultUri;

		public static bool IsOpened { get; private set; }
		public static bool IsVisible { get; private set; }
		public static bool IsLoop { get; private set; }
		public static int MovieType { get; private set; }
		/// <summary> URI of the video playing now. </summary>
		public static string Uri { get; private set; }

		public static void AddUri(int movieType, string uri)
		{
			uris[movieType] = uri;
		}

		/// <summary> A downloaded video replaces the one of its type. </summary>
		public static void ReplaceUri(short movieType, string uri)
		{
			uris[movieType] = uri;
			if (IsOpened && MovieType == movieType)
			{
				Uri = uri;
			}
		}

		public static void SetDefaultUri(string uri)
		{
			defaultUri = uri;
		}

		public static void ClearUris()
		{
			uris.Clear();
			defaultUri = null;
		}

		/// <summary> Plays the video of the movie type (the default one if it has none), shown. </summary>
		public static void Open(int movieType, bool loop)
		{
			string uri;
			if (uris.TryGetValue(movieType, out uri) == false || string.IsNullOrEmpty(uri))
			{
				uri = defaultUri;
			}
			if (IsOpened && MovieType == movieType && Uri == uri)
			{
				Show();
				return;
			}
			MovieType = movieType;
			Uri = uri;
			IsLoop = loop;
			IsOpened = true;
			Show();
		}

		public static void Show()
		{
			IsVisible = IsOpened;
		}

		public static void Hide()
		{
			IsVisible = false;
		}

		public static void Close()
		{
			IsOpened = false;
			IsVisible = false;
			Uri = null;
		}
	}
}
