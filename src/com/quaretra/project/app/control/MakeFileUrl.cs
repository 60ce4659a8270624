namespace com.quaretra.project.app.control
{
	/////////////////////////////////////////////////////////////////////////////
	// MakeFileUrl: a local path as a url the loaders open
	/////////////////////////////////////////////////////////////////////////////
	public static class MakeFileUrl
	{
		public static string Rebuild(string path)
		{
			if (null == path || path.Contains("://"))
				return path;

			return "file://" + path;
		}
	}
}
