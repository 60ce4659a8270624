/*
 * Returns Unity's two per-user folders: persistentDataPath for data kept between runs, and
 * temporaryCachePath for cache files.
 */
using UnityEngine;

namespace com.quaretra.project.app.control
{
	/////////////////////////////////////////////////////////////////////////////
	// UnityPath: the writable folders of the application
	/////////////////////////////////////////////////////////////////////////////
	public static class UnityPath
	{
		public static string DocumentPath
		{
			get { return Application.persistentDataPath; }
		}

		public static string TempPath
		{
			get { return Application.temporaryCachePath; }
		}
	}
}
