// Part of the plugin stand-ins: reads the bytes a native plugin would open by URI (file://, http:// on this machine, or a plain path).
using System;
using System.IO;
using System.Net.Http;

namespace Libraries
{
	internal static class UriReader
	{
		static readonly HttpClient http = new HttpClient();

		public static byte[] ReadAllBytes(string uri)
		{
			if (uri.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || uri.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				return http.GetByteArrayAsync(uri).GetAwaiter().GetResult();
			}
			if (uri.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				return File.ReadAllBytes(new Uri(uri).LocalPath);
			}
			return File.ReadAllBytes(uri);
		}
	}
}
