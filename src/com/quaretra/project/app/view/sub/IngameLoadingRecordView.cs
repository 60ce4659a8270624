/*
 * Shows one record entry, either a world record or the player's own, and reports through IWaitable
 * whether the emblem is still pending. Refresh fills every widget from Params, picks the header
 * and name colors by isWorldRecord, and shows either the score text or the no-record text.
 */
using Ext.String;
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub
{
	public class IngameLoadingRecordView : View, IWaitable
	{		
		public class Params
		{
		    public bool isWorldRecord;
			public string header;
			public WWWFile.DownloadPath emblemPath;
			public WWWFile.DownloadPath profilePath;
			public string nickname;			
			public int score;
			public string noRecord;
			public CardSmallView.Params cardParams;
		}

		[SerializeField] private Text			header;
		[SerializeField] private Emblem			emblem;
		[SerializeField] private Profile		profile;

		[SerializeField] private Text			nickname;

		[SerializeField] private Text			score;
		[SerializeField] private Text			noRecord;
		[SerializeField] private CardSmallView	card;
		[SerializeField] private Color32		worldRecordHeaderColor;
		[SerializeField] private Color32		myRecordHeaderColor;
		[SerializeField] private Color32		worldRecordColor;
		[SerializeField] private Color32		myRecordColor;

		private void Awake()
		{
			// Registers the profile and the card as child views under the same key through the
			// View base.
			AddView("rank", profile);
		    AddView("rank", card);
		}
		
		public void Refresh(Params p)
		{
            Color32 headerColor = (p.isWorldRecord) ? worldRecordHeaderColor : myRecordHeaderColor;
            Color32 nameAndScoreColor = (p.isWorldRecord) ? worldRecordColor : myRecordColor;

            header.text				= p.header;
            header.color            = headerColor;
			profile.UpdateFace(p.profilePath);
            profile.UpdateTierColor(nameAndScoreColor);
			nickname.text			= p.nickname;
            nickname.color          = nameAndScoreColor;
            
            // The score shows when it is positive or when there is no no-record text; a score of 0
            // with noRecord text shows that text instead.
            if (0 < p.score || string.IsNullOrEmpty(p.noRecord))
            {
                score.gameObject.SetActive(true);
                noRecord.gameObject.SetActive(false);
                score.text = p.score.ToCommaSeparatedStringI();
                score.color = nameAndScoreColor;
            }
            else
            {
                score.gameObject.SetActive(false);
                noRecord.gameObject.SetActive(true);
                noRecord.text = p.noRecord;
                noRecord.color = nameAndScoreColor;
            }

            emblem.UpdateEmblem(p.emblemPath, Emblem.DIRECTION.Center);
            card.Refresh(p.cardParams);
        }

		public bool IsDone
		{
			get
			{
				// Reports not done only while this view is active and its emblem exists but is
				// disabled; a destroyed or inactive view counts as done.
				if (null != this && null != gameObject && gameObject.activeSelf && null != emblem && false == emblem.enabled)
				{
					return false;
				}

				return true;
			}
		}
	}
}
