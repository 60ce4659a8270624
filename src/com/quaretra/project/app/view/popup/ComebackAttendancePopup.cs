/*
 * Shows the comeback attendance items, scrolls the list so the current index is in view, and wires
 * each item's Receipt event to the caller's handler. Every item is refreshed with the params that
 * itemListener returns for the item and its index.
 */
namespace com.quaretra.project.app.view.popup
{
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.UI;

	using Ext.Unity3D;
	using com.quaretra.project.app.view.sub;

	public class ComebackAttendancePopup : Popup
	{
		[SerializeField]	private List<ComebackItemView>	itemList;
		[SerializeField]	private float itemInterval			= -255.0f;
		[SerializeField]	private float startPositionX		= 400.0f;

		//--------------------------------------------------------------
		//	Popup.Params
		//--------------------------------------------------------------
		public class Params : Popup.Params
		{
			public int		comebackIndex;

			public System.Func<ComebackItemView, int, ComebackItemView.Params>	itemListener;
			public System.Action<object>											onClickedItemHandler;
		}

		//--------------------------------------------------------------
		//	Function
		//--------------------------------------------------------------

		protected override void OnBuild()
		{
			base.OnBuild();

			Params param = paramBuffer as Params;

			// Indexes below 3 keep the list at its left edge. Middle indexes are offset from
			// startPositionX; with the defaults, index 4 gives 4 * -255 + 400 = -620. The last two
			// indexes align the content's right edge with the popup's right edge.
			if (param.comebackIndex < 3)
			{
				this.scroller.content.SetAnchoredPositionX(0.0f);
			}
			else if (param.comebackIndex < this.itemList.Count - 2)
			{
				this.scroller.content.SetAnchoredPositionX(param.comebackIndex * itemInterval + startPositionX);

			}
			else
			{
				float width			= this.CachedRectTransform.GetWidth();
				float contentWidth	= this.ContentsWidth;
				this.scroller.content.SetAnchoredPositionX(width - contentWidth);
			}

			for (int i = 0; i < this.itemList.Count; ++i)
			{ 
				ComebackItemView item = this.itemList[i];
				if (item != null)
				{
					item.Refresh(param.itemListener(item, i));

					System.Action<int, object> func = item.FindEvent<ComebackItemView.EVENT>(ComebackItemView.EVENT.Receipt);
					// Binding only when no handler exists keeps repeated builds from stacking
					// handlers. The handler reads paramBuffer at click time, so it uses the
					// current Params, then closes the popup.
					if (func == null)
					{
						item.BindEvent<ComebackItemView.EVENT>(ComebackItemView.EVENT.Receipt, (int evt, object arg) => {
							(this.paramBuffer as Params).onClickedItemHandler(arg);
							this.Close();
						});
					}
				}
			}
		}
	}
}
