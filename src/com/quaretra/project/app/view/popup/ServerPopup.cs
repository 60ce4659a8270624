/*
 * Exposes what was typed and chosen for its caller to read: both URLs, one bool per toggle in
 * order, and the server index set by the buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.popup
{
	// Debug popup choosing the server set.
	public class ServerPopup : Popup
	{
		public class Params : Popup.Params
		{
		}

		#region SerializeField
		[SerializeField] private InputField serverInput = null;
		[SerializeField] private InputField rankingInput = null;
		[SerializeField] private Toggle[] checks = null;
		#endregion

		/// <summary>
		/// Stays 0 until a server button calls OnSelectServer.
		/// </summary>
		public int selectServer { get; private set; }

		public string serverUrl
		{
			get { return serverInput.text; }
		}

		public string rankingUrl
		{
			get { return rankingInput.text; }
		}

		public bool[] CheckInfo
		{
			get
			{
				// Builds a new array on each read.
				var info = new bool[checks.Length];
				for (int i = 0; i < checks.Length; ++i)
					info[i] = checks[i].isOn;
				return info;
			}
		}

		// Called by the server buttons with their index.
		public void OnSelectServer(int index)
		{
			selectServer = index;
		}
	}
}
