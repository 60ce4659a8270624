using UnityEngine;

namespace com.quaretra.project.app.control
{
	/// <summary> Soft restart of the app: the system closes and opens again from the Entry scene. </summary>
	public static class Restart
	{
		/// <summary> How many times the app restarted since launch. </summary>
		public static int Generation { get; private set; }

		public static void Open()
		{
			++Generation;
			Debug.Log(string.Format("Restart: generation {0}", Generation));
			SystemControl.Close();
			SystemControl.Open();
			SystemControl.Start(SceneControl.SCENE_TYPE.Entry);
		}
	}
}
