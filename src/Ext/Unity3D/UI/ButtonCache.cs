/*
 * Exposes the serialized parts of a button so code can set its text, price, interactable state and
 * sweep effect without looking them up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ext.Unity3D.UI
{
	/////////////////////////////////////////////////////////////////////////////
	// ButtonCache: a button with its box, label, price and sweep effect
	/////////////////////////////////////////////////////////////////////////////
	public class ButtonCache : MonoBehaviour
	{
		[SerializeField] Button button;
		[SerializeField] Image box;
		[SerializeField] Text label;
		[SerializeField] Image priceBox;
		[SerializeField] Text priceLabel;
		[SerializeField] GameObject sweep;

		public Button Button
		{
			get { return button; }
		}

		public Image Box
		{
			get { return box; }
		}

		public Text Label
		{
			get { return label; }
		}

		public RectTransform rectTransform
		{
			// The cast throws unless this object's transform is a RectTransform.
			get { return (RectTransform)transform; }
		}

		public Image PriceBox
		{
			get { return priceBox; }
		}

		public string Text
		{
			get { return label.text; }
			set { label.text = value; }
		}

		public string Price
		{
			// Price and IsSweep can only be set; nothing reads them back.
			set { priceLabel.text = value; }
		}

		public bool Interactable
		{
			get { return button.interactable; }
			set { button.interactable = value; }
		}

		public bool IsSweep
		{
			set { sweep.SetActive(value); }
		}
	}
}
