/*
 * Displays one card's result score as a scroller cell. Fixed data (leader icon, card, artist and
 * theme names) is applied once in SetItem. Score, gauge fill and gauge color are pulled on every
 * RefreshCellView by calling the listener with this cell and its dataIndex. GetParam hands the
 * listener a single reused Params buffer, reset to zero each time, so it can be filled without
 * allocating a new object per refresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using Ext.String;

namespace com.quaretra.project.app.view.sub
{
	public class ResultCardScoreItem : EnhancedScrollerCellView
	{
		public class StaticParams
		{
			public bool isLeader;
			public string artistName;
			public string themeName;
			public CardSmallView.Params cardParams;
		}

		public class Params : IDisposable
		{
			public int	score;									// 카드 스코어
			public float rate;									// 카드 스코어 퍼센트
			public Color? color;								// 카드 스코어 색상

			/// <summary>
			/// Resets the fields rather than freeing anything; GetParam relies on this to clear the
			/// shared buffer.
			/// </summary>
			public void Dispose()
			{
				score = 0;
				rate = 0;
				color = null;
			}
		}


		#region InspectorVariables

		[SerializeField]
		private GameObject			objLeaderIcon = null;
		[SerializeField]
		private CardSmallView		card = null;
		[SerializeField]
		private Text				textArtistName = null;
		[SerializeField]
		private Text				textThemeName = null;
		[SerializeField]
		private Text				textScore = null;
		[SerializeField]
		private Image				imageGaugeBar = null;

		#endregion InspectorVariables

		#region PrivateVariables

		private ResultCardScoreView.OnEventListener	onEventListener;
		private Params				paramBuffer = null;

		#endregion PrivateVariables

		#region PublishMethods

		public Params GetParam()
		{
			if(paramBuffer == null)
			{
				paramBuffer = new Params();
			}
			paramBuffer.Dispose();
			return paramBuffer;
		}

		public void SetItem(ResultCardScoreView.OnEventListener handler, StaticParams p)
		{
			onEventListener = handler;

			// With null data the listener is still stored, but no fields are set and no refresh
			// happens.
			if(p == null)
			{
				return;
			}
			objLeaderIcon.SetActive(p.isLeader);
			card.Refresh(p.cardParams);
			textArtistName.text = p.artistName;
			textThemeName.text = p.themeName;

			RefreshCellView();
		}

		public override void RefreshCellView()
		{
			// No refresh happens until a listener has been set through SetItem.
			if(onEventListener != null)
			{
				Refresh(onEventListener(this, dataIndex));
			}
		}

		private void Refresh(Params p)
		{
			textScore.text = StringExtension.ToCommaSeparatedStringI(p.score, 3);
			imageGaugeBar.fillAmount = p.rate;
			// Because GetParam resets color to null, a listener that leaves it unset keeps the
			// bar's previous color.
			if(p.color.HasValue)
			{
				imageGaugeBar.color = p.color.Value;
			}
		}

		#endregion PublishMethods
	}
}
