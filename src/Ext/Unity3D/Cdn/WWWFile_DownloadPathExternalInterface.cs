/*
 * Static forwarders to a DownloadPath's methods that return null, or false for IsBuiltIn, when the
 * path is null, so callers can pass a missing path without checking it first.
 */
namespace Ext.Unity3D.Cdn
{
	/////////////////////////////////////////////////////////////////////////////
	// WWWFile_DownloadPathExternalInterface: DownloadPath accessors that accept null
	/////////////////////////////////////////////////////////////////////////////
	public static class WWWFile_DownloadPathExternalInterface
	{
		public static string Url(WWWFile.DownloadPath path)
		{
			return null == path ? null : path.Url();
		}

		public static string FilePath(WWWFile.DownloadPath path)
		{
			return null == path ? null : path.FilePath();
		}

		public static string Version(WWWFile.DownloadPath path)
		{
			return null == path ? null : path.Version();
		}

		public static WWWFile.Location Locations(WWWFile.DownloadPath path)
		{
			return null == path ? null : path.Locations();
		}

		public static bool IsBuiltIn(WWWFile.DownloadPath path)
		{
			return null != path && path.IsBuiltIn();
		}
	}
}
