/*
 * Shows one day's reward entry. Refresh writes the day, the item name, the icon loaded from a CDN
 * path and the quantity, and it turns on one of two masks according to Params.mask. A null Params
 * hides the entry. The last Params shown stays in paramBuffer. GetParam hands that object out, and
 * OnReceipt checks it before it raises the Receipt event through DoEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;

namespace com.quaretra.project.app.view.sub
{
	public class ComebackItemView : View
	{
		public enum EVENT
		{
			Receipt,
		}

		public enum MASK
		{
			None,
			Check,
			Today,
		}

		public class Params
		{
			public string day;
			public string name;
			public short iconType;
			public WWWFile.DownloadPath iconPath;
			public int iconQuantity;
			public MASK mask;
		}

		#region SerializeField
		[SerializeField] private Text day = null;
		[SerializeField] private Text itemName = null;
		[SerializeField] private RawImage icon = null;
		[SerializeField] private Text quantity = null;
		[SerializeField] private GameObject checkMask = null;
		[SerializeField] private GameObject todayMask = null;
		[SerializeField] private ButtonCache btnReceipt = null;
		#endregion

		/// <summary>
		/// Holds the Params from the last non-null Refresh, or the empty one that GetParam created
		/// if Refresh has not run yet.
		/// </summary>
		private Params paramBuffer = null;

		public Params GetParam()
		{
			// GetParam returns the same instance that OnReceipt reads, so changing its fields
			// changes what OnReceipt checks without calling Refresh.
			if (paramBuffer == null)
				paramBuffer = new Params();
			return paramBuffer;
		}

		public void Refresh(Params p)
		{
			if (p == null)
			{
				gameObject.SetActive(false);
				return;
			}
			paramBuffer = p;
			gameObject.SetActive(true);

			day.text = p.day;
			itemName.text = p.name;
			WWWManaged.SetCdnTexture(icon, p.iconPath);
			// A quantity of 0 or less leaves the text empty, and 3 shows "3".
			quantity.text = p.iconQuantity > 0 ? p.iconQuantity.ToString() : string.Empty;

			checkMask.SetActive(p.mask == MASK.Check);
			todayMask.SetActive(p.mask == MASK.Today);
			// Only the Today mask makes the button clickable; None and Check leave it disabled.
			btnReceipt.Interactable = p.mask == MASK.Today;
		}

		// Called by the item's receipt button; only today's reward can be received.
		public void OnReceipt(GameObject go)
		{
			if (paramBuffer != null && paramBuffer.mask == MASK.Today)
				DoEvent(EVENT.Receipt, go);
		}
	}
}
