/*
 * Builds a reward list by cloning a hidden template row once per requested item and stacking the
 * clones downward under itemBase, then hands each clone to the caller's callback to fill in. The
 * contents height is stretched or shrunk by the item count, and itemBase is put at a fixed Y. The
 * clones are kept in items and destroyed when the popup closes.
 */
namespace com.quaretra.project.app.view.popup
{
	using UnityEngine;
	using UnityEngine.UI;
	using Ext.Unity3D;
	using Ext.Unity3D.UI;

	public class StarLeagueRewardPopup : Popup
	{
		[SerializeField] Image background;
		[SerializeField] UICache itemBase;
		[SerializeField] GameObject itemType;
		[SerializeField] int itemRowCount;
		[SerializeField] Vector2 itemInterval;
		[SerializeField] GameObject[] items;
		[SerializeField] float defaultContentsHeight;
		[SerializeField] float contentsPaddingHeight = 50f;
		[SerializeField] float defaultItemBasePosY;
		bool isInit;

		public Image Background { get { return background; } }

		protected override void OnBuild()
		{
			base.OnBuild();

			Params param = (Params)paramBuffer;

			// The array always has itemCount slots; without a template every slot stays null.
			items = new GameObject[param.itemCount];
			if (itemType != null)
			{
				// The template is hidden so that only its clones appear in the list.
				itemType.SetActive(false);

				Vector2 point = Vector2.zero;
				for (int i = 0; i < param.itemCount; i++)
				{
					// Rows step down by itemInterval.y; for example, an interval of 120 puts the
					// rows at 0, -120 and -240.
					point.y = -itemInterval.y * i;

					GameObject item = GameObject.Instantiate<GameObject>(itemType);
					if (item != null)
					{
						item.gameObject.name = i.ToString();
						item.transform.SetParent(itemBase.transform);
						item.transform.localScale = Vector3.one;
						item.transform.localPosition = point;
						item.SetActive(true);
					}
					items[i] = item;
						
					// The callback gets the popup, the row index and the clone, which may be null.
					if (param.createItemCallback != null)
						param.createItemCallback(this, i, item);
				}
			}

			float contentsHeight = defaultContentsHeight;
			float posY = defaultItemBasePosY;

			// Height is relative to a five-item layout: 7 items with an interval of 100 add 200,
			// while 3 items subtract 200.
			float plusHeight = (param.itemCount - 5) * itemInterval.y;
			contentsHeight += plusHeight;

			ContentsHeight = contentsHeight;
			itemBase.transform.SetLocalPositionY(posY);

			isInit = true;
		}

		protected override void OnClose()
		{
			base.OnClose();

			if (items != null)
			{
				foreach (GameObject item in items)
				{
					if (item != null)
						GameObject.Destroy(item);
				}
				// Clearing the array means a second close has nothing to destroy.
				items = null;
			}
		}

		public override void Show()
		{
			popupBase.transform.ShowTransform();
		}

		public override void Hide()
		{
			popupBase.transform.HideTransform();
		}

		public class Params : Popup.Params
		{
			public int itemCount;
			public System.Action<Popup, int, GameObject> createItemCallback;
		}
	}
}
