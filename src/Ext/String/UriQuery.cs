/*
 * Returns the text after the first question mark of a URL, or an empty string for null or no
 * query; "a?x=1#f" gives "x=1#f".
 */
namespace Ext.String
{
	/////////////////////////////////////////////////////////////////////////////
	// UriQuery: the query part of a URL
	/////////////////////////////////////////////////////////////////////////////
	public static class UriQuery
	{
		public static string ExtractQueryText(string url)
		{
			if (null == url)
				return "";

			int index = url.IndexOf('?');
			return index < 0 ? "" : url.Substring(index + 1);
		}
	}
}
