/*
 * Shows one note tally through a NumberBox; Refresh casts the int to uint, so a negative count
 * becomes a large positive value.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	public class NoteCount : View
	{
		#region InspectorVariables

		[SerializeField]
		private NumberBox number = null;

		#endregion InspectorVariables

		#region PublishMethods

		public void Refresh(int number)
		{
			this.number.Value = (uint)number;
		}
		
		#endregion PublishMethods
	}
}
