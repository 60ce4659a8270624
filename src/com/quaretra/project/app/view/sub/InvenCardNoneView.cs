/*
 * Holds one Text label whose content Refresh replaces; it has no events or other state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	public class InvenCardNoneView : View
	{
		#region -- FIELD ------------------------------------------------

        [SerializeField]
        private Text none;
		#endregion


		public void Refresh(string text)
        {
            none.text = text;
        }
	}
}
