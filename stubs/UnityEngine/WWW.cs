// Stand-in for the Unity engine: WWW over HttpClient (runs in the background; file:// URLs read local files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		// The machine's host names for the stand-in, as an /etc/hosts line with a port: "storage.example" -> "127.0.0.1:8080".
		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool finished;
		string errorText;
		byte[] data;
		Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Texture2D textureValue;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Task.Run(() => Run(url, postData, headers));
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return finished; }
		}

		public float progress
		{
			// Jumps from 0 to 1 with nothing in between, where Unity reports a fraction while the
			// download runs.
			get { return finished ? 1f : 0f; }
		}

		public string error
		{
			get { return finished ? errorText : null; }
		}

		public byte[] bytes
		{
			get { return finished && data != null ? data : new byte[0]; }
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public Texture2D texture
		{
			get
			{
				if (textureValue == null)
				{
					textureValue = new Texture2D(2, 2);
					textureValue.LoadImage(bytes);
				}
				return textureValue;
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return finished ? headers : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); }
		}

		public void Dispose()
		{
			cancel.Cancel();
		}

		async Task Run(string url, byte[] postData, Dictionary<string, string> requestHeaders)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					data = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				UriBuilder target = new UriBuilder(url);
				string mapped;
				if (HostMap.TryGetValue(target.Host, out mapped))
				{
					target.Host = mapped.Split(':')[0];
					target.Port = int.Parse(mapped.Split(':')[1]);
				}
				HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target.Uri);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (requestHeaders != null)
				{
					foreach (var h in requestHeaders)
					{
						if (request.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
						if (request.Content == null) request.Content = new ByteArrayContent(new byte[0]);
						request.Content.Headers.Remove(h.Key);
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
				{
					var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (var h in response.Headers) result[h.Key] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers) result[h.Key] = string.Join(", ", h.Value);
					string status = (int)response.StatusCode + " " + response.ReasonPhrase;
					result["STATUS"] = "HTTP/" + response.Version.Major + "." + response.Version.Minor + " " + status;
					headers = result;
					data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
					if (!response.IsSuccessStatusCode) errorText = status;
				}
			}
			catch (Exception e)
			{
				errorText = e.Message;
			}
			finally
			{
				finished = true;
			}
		}
	}
}
