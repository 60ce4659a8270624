/*
 * Builds a grid of selectable profile items from a hidden template, tracks which one is selected,
 * and sizes the popup around the grid. OnBuild clones itemType once per requested item into
 * itemBase and names each clone by its index. It then lays out the optional restore section, the
 * background and the buttons. OnClose destroys the clones and clears the selection. Toggle changes
 * reach OnValueChanged, which parses the toggle's name back into an index and passes it to
 * SelectedIndex, which fires the caller's deselect and select callbacks.
 */
namespace com.quaretra.project.app.view.popup
{
	using UnityEngine;
	using UnityEngine.UI;

	using Ext.Unity3D;
	using Ext.Unity3D.UI;

	public class ChangeProfilePopup : Popup
	{
		[SerializeField] private Image background;
		[SerializeField] private UICache restore;
		[SerializeField] private UICache itemBase;
		[SerializeField] private GameObject itemType;
		/// <summary>
		/// Items per row before the grid wraps to the next row; zero or less keeps every item on a
		/// single row.
		/// </summary>
		[SerializeField] private int itemRowCount;
		/// <summary>
		/// x is the horizontal step between columns and y is the vertical step between rows; rows
		/// are placed downward.
		/// </summary>
		[SerializeField] private Vector2 itemInterval;
		[SerializeField] private GameObject[] items;
		[SerializeField] private float contentsPaddingHeight = 50.0f;
		[SerializeField] private float defaultContentsHeight;
		[SerializeField] private float defaultItemBasePosY;
		[SerializeField] private float defaultBtnPosY;
		[SerializeField] private float defaultRestoreHeight = 211.0f;

		/// <summary>
		/// Set only after OnBuild has switched on the initial toggle, so OnValueChanged ignores the
		/// toggle event fired during the build.
		/// </summary>
		private bool isInit;
		/// <summary>
		/// -1 means nothing is selected.
		/// </summary>
		private int selectedIndex = -1;

		public class Params : Popup.Params
		{
			public bool						isCancellable;
			public int						itemCount;
			public int						selectedIndex;
			public bool						useRestore;

			public System.Action<ChangeProfilePopup, int, GameObject>			createItemCallback;
			public System.Action<ChangeProfilePopup, GameObject>				createRestoreCallback;
			public System.Action<ChangeProfilePopup, int, GameObject>			selectCallback;
			public System.Action<ChangeProfilePopup, int, GameObject>			deselectCallback;
			public System.Action<ChangeProfilePopup, GameObject>				restoreCallback;
		}

		//--------------------------------------------------------------
		//	Property
		//--------------------------------------------------------------

		public UICache Restore { get { return restore; } }

		//--------------------------------------------------------------
		//	Function
		//--------------------------------------------------------------

		protected override void OnBuild()
		{
			base.OnBuild();

			Params param = paramBuffer as Params;

			// Generate item
			items = new GameObject[param.itemCount];

			if (itemType != null)
			{
				// The template stays hidden; only its clones are shown.
				itemType.SetActive(false);

				int xIdx = 0;
				int yIdx = 0;

				Vector2 pos = Vector2.zero;
				for (int i = 0; i < param.itemCount; ++i)
				{
					// Calculate position
					pos.x = itemInterval.x * xIdx;
					// Example: with itemRowCount 3, item 4 sits at column 1, row 1, so pos is
					// (itemInterval.x, -itemInterval.y).
					pos.y = -(itemInterval.y * yIdx);

					GameObject item = Instantiate<GameObject>(itemType);
					if (item != null)
					{
						// The name carries the index that OnValueChanged later reads back with
						// int.Parse.
						item.gameObject.name = i.ToString();
						item.transform.SetParent(itemBase.transform);
						item.transform.localScale = Vector3.one;
						item.transform.localPosition = pos;
						item.SetActive(true);
					}

					items[i] = item;

					// Callback
					if (param.createItemCallback != null)
					{
						param.createItemCallback(this, i, item);
					}

					// Next item
					++xIdx;

					if (0 < itemRowCount && itemRowCount <= xIdx)
					{
						xIdx = 0;
						++yIdx;
					}
				}
			}

			// Select toggle
			if( 0 <= param.selectedIndex && param.selectedIndex < items.Length)
			{
				Toggle toggle	= items[param.selectedIndex].FindComponent<Toggle>();
				if(toggle != null)
				{
					toggle.isOn = true;
				}
			}


			isInit = true;

			// Resize
			float contentsHeight = defaultContentsHeight;
			float posY		= defaultItemBasePosY;
			float btnPosY	= defaultBtnPosY;

			if(param.useRestore)
			{
				// Restore 가 있는 경우
				if(this.restore != null)
				{
					this.restore.gameObject.SetActive(true);
					// Callback
					if( param.createRestoreCallback != null)
					{
						param.createRestoreCallback(this, this.restore.gameObject);
					}
				}
			}
			else
			{
				// 사이즈 조절
				this.restore.gameObject.SetActive(false);

				// Without restore, the contents shrink by the restore section's height, and the
				// item grid and the buttons move up by the same amount.
				contentsHeight	-= defaultRestoreHeight;
				posY			+= defaultRestoreHeight;
				btnPosY			+= defaultRestoreHeight;

			}


			// Integer division counts the rows after the first. For example, 7 items at 3 per row
			// give (7-1)/3 = 2, so the popup grows by 2 * itemInterval.y and the buttons move down
			// by that amount. 0 items give -1/3 = 0.
			float itemRow = (0 < itemRowCount) ? (param.itemCount - 1) / itemRowCount : 0;
			float addHeight = (itemRow * itemInterval.y);

			contentsHeight  += addHeight;

			this.ContentsHeight = contentsHeight;

			this.background.rectTransform.SetHeight( contentsHeight - contentsPaddingHeight);

			this.itemBase.transform.SetLocalPositionY(posY);

			this.btnOk.transform.SetLocalPositionY(btnPosY - addHeight);
			this.btnCancel.transform.SetLocalPositionY(btnPosY - addHeight);

			if(param.isCancellable)
			{
				// When cancel is shown, OK sits at x 132; when OK is alone it is centred at x 0.
				this.btnOk.transform.SetLocalPositionX(132.0f);
				this.BtnCancelVisible	= true;
			}
			else
			{
				this.btnOk.transform.SetLocalPositionX(000.0f);
				this.BtnCancelVisible	= false;
			}

			// OK starts disabled when no item is preselected. selectedIndex is assigned directly
			// here, so no select callback fires for the initial choice.
			this.BtnOkEnable		= (param.selectedIndex == -1 ?  false : true);
			this.selectedIndex		= param.selectedIndex;
		}

		protected override void OnClose()
		{
			base.OnClose();

			// The clones are destroyed so that the next OnBuild starts from an empty grid.
			if (items != null)
			{
				for (int i = 0; i < items.Length; ++i)
				{
					GameObject item = items[i];
					if (item != null)
					{
						Destroy(item);
					}
				}

				items = null;
			}

			this.selectedIndex = -1;
		}

		//--------------------------------------------------------------
		//	UI
		//--------------------------------------------------------------

		public int SelectedIndex
		{
			get { return this.selectedIndex; }
			set
			{
				// Assigning the index that is already selected fires no callbacks.
				if (this.selectedIndex == value)
				{
					return;
				}

				Params param = paramBuffer as Params;

				// The previously selected item gets its deselect callback before the index
				// changes.
				if (this.selectedIndex != -1 && param != null)
				{
					if (param.deselectCallback != null)
					{
						param.deselectCallback(this, this.selectedIndex, items[this.selectedIndex]);
					}
				}

				// Out-of-range values are clamped: with 5 items, -3 becomes -1 and 9 becomes 4.
				if (value < 0)
				{
					this.selectedIndex = -1;
				}
				else if (items.Length <= value)
				{
					this.selectedIndex = items.Length - 1;
				}
				else
				{
					this.selectedIndex = value;
				}

				if (param != null)
				{
					if (param.selectCallback != null)
					{
						// When the new index is -1, the callback receives a null item.
						GameObject item = (this.selectedIndex != -1) ? items[this.selectedIndex] : null;

						param.selectCallback(this, this.selectedIndex, item);
					}

				}
			}
		}

		/// <summary>
		/// Forwards the restore action and its object to the caller's restoreCallback, if one is
		/// set.
		/// </summary>
		public void OnRestore(GameObject go)
		{
			Params param = paramBuffer as Params;
			if (param != null)
			{
				if (param.restoreCallback != null)
				{
					param.restoreCallback(this, go);
				}
			}
		}

		//--------------------------------------------------------------
		//	Event
		//--------------------------------------------------------------

		public void OnValueChanged(Toggle go)
		{
			// Only toggles being switched on count, so a change reports the newly selected item
			// and not the one switched off.
			if (go.isOn && isInit)
			{
				SelectedIndex = int.Parse(go.name);
			}
		}
	}
}
