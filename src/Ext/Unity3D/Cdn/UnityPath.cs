using UnityEngine;

namespace Ext.Unity3D.Cdn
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
