/*
 * Extension methods that put commas into numbers, check string length and email shape, indent
 * JSON, and map local paths to built-in file URLs.
 */
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Ext.String
{
	/////////////////////////////////////////////////////////////////////////////
	// StringExtension: number formatting and string checks
	/////////////////////////////////////////////////////////////////////////////
	public static class StringExtension
	{
		static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

		#region Number
		public static string ToCommaSeparatedStringI(this int value, int group = 3)
		{
			return ToCommaSeparatedStringL(value, group);
		}

		public static string ToCommaSeparatedStringL(this long value, int group = 3)
		{
			return Group(value.ToString(CultureInfo.InvariantCulture), group);
		}

		public static string ToCommaSeparatedStringR(this double value, int group = 3)
		{
			return Group(value.ToString(CultureInfo.InvariantCulture), group);
		}

		// puts a comma between each group of digits of the integer part
		static string Group(string text, int group)
		{
			// Example: "-1234567.89" with group 3 has start 1 and end 8; commas go in at 5, then
			// 2, giving "-1,234,567.89". Inserting from right to left keeps earlier positions
			// valid.
			int start = text.StartsWith("-") ? 1 : 0;
			int end = text.IndexOf('.');
			if (end < 0)
				end = text.Length;

			for (int i = end - group; start < i; i -= group)
				text = text.Insert(i, ",");

			return text;
		}
		#endregion

		#region Check
		public static bool IsValidLength(this string text, int min, int max)
		{
			// Null counts as length 0; both bounds are inclusive.
			int length = null == text ? 0 : text.Length;
			return min <= length && length <= max;
		}

		public static bool IsValidEmail(this string text)
		{
			return null != text && EmailRegex.IsMatch(text);
		}
		#endregion

		#region Convert
		public static string FormatJson(this string json)
		{
			try
			{
				return JToken.Parse(json).ToString(Formatting.Indented);
			}
			catch (JsonException)
			{
				// Text that is not valid JSON is returned unchanged.
				return json;
			}
		}

		// a path under the document folder, as the url of the same file built into the app
		public static string ToBuiltInUrl(this string path)
		{
			string document = Application.persistentDataPath;
			if (path.StartsWith(document))
				path = path.Substring(document.Length).TrimStart('/');
			return "file://" + Application.streamingAssetsPath + "/" + path;
		}

		public static Stream ToStream(this byte[] bytes)
		{
			return new MemoryStream(bytes);
		}
		#endregion
	}
}
