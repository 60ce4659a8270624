/*
 * Drives card enhancement: it checks the price against the user's rhythm points, preloads the card
 * images, and opens an enhancement popup whose outcome is reported as one RESULT through the
 * completion callback. The popup calls back into OnRequestIntensify to send the request, then into
 * OnResultSucceed or OnResultFailed to refresh its stat and card views. Before each request,
 * OnRequestIntensify copies the selected card into prevCardItem. The success handler then advances
 * that copy one level at a time toward the selected card's level, so the shown result moves up in
 * single-level steps. Open reuses one static instance and resets its callback, copy and params
 * each time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ext.Unity3D.Cdn;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.client.storage;
using ClientModel = com.quaretra.project.client.model;
using ClientModelType = com.quaretra.project.client.model.type;

namespace com.quaretra.project.app.scene {
	
	public class IntensifyAssist {

		/// <summary>
		/// None is reported on cancel, Refresh or MaxLevel after a confirmed result, MissMatchPrice
		/// when the popup reports a price mismatch, and NotEnough when the price exceeds the rhythm
		/// points.
		/// </summary>
		public enum RESULT {
			None,
			Refresh,
			MaxLevel,
			MissMatchPrice,
			NotEnough,
		}

		public struct Params {
			public InventoryControl.CardItem selectedCardItem;
			public List<InventoryControl.CardItem> materialCardItemList;
			public bool isEvent;
			public int price;
			public double probabilityRate;
			public double priceRate;
			public Color32  ratingupColor;
			public Color32  upgradeColor;
			public Color32  powerupColor;
			public Sprite   ratingupSprite;
			public Sprite   powerupSprite;
		}

		public delegate void CompleteCallback(RESULT result);

		//--------

		private static IntensifyAssist Instance = null;

		/// <summary>
		/// The shared instance keeps no state from earlier runs, because prevCardItem is cleared
		/// and param and the callback are replaced before Start.
		/// </summary>
		public static void Open(Params p, CompleteCallback callback = null) {
			if (IntensifyAssist.Instance == null) {
				IntensifyAssist.Instance = new IntensifyAssist();
			}
			IntensifyAssist.Instance.completeCallback = callback;
			IntensifyAssist.Instance.prevCardItem = null;			
			IntensifyAssist.Instance.param = p;
			IntensifyAssist.Instance.Start();
		}

		public static void Close() {
			IntensifyAssist.Instance = null;
		}
		
		//--

		private CompleteCallback  completeCallback;
		private InventoryControl.CardItem  prevCardItem;
		private Params  param;

		/// <summary>
		/// Clearing after the invoke makes repeated Complete calls do nothing until Open stores a
		/// new callback.
		/// </summary>
		private void Complete(RESULT result) {
			if (this.completeCallback != null) {
				this.completeCallback.Invoke(result);
			}
			this.completeCallback = null;
		}

		private void Start() {
			if (param.price <= UserControl.RhythmPoint) { 
				// With no selected card, or with a null or empty material list, nothing opens and
				// the callback is never invoked.
				if (this.param.selectedCardItem != null && this.param.materialCardItemList != null && 0 < this.param.materialCardItemList.Count) {
					List<WWWFile.DownloadPath> preloadList = new List<WWWFile.DownloadPath>();
					// The large image of the selected card and the small images of the materials
					// are loaded while the loading indicator shows; the popup opens only in the
					// preload callback.
					this.param.selectedCardItem.ExtractLargeImagePath(preloadList);
					for (int i=0; i<this.param.materialCardItemList.Count; ++i) {
						this.param.materialCardItemList[i].ExtractSmallImagePath(preloadList);
					}

					LoadingIndicator.Active();
					AssetControl.PreloadTexture(preloadList, () => {
						LoadingIndicator.Complete();

						bool isRCard = this.param.selectedCardItem.IsRCard;
						bool isMaxLevel = this.param.selectedCardItem.IsMaxLevel;
						var p = new CardIntensifyPopup.Params();
						// The R-card title wins over the max-level title, so a max-level R card
						// still gets the R-card title.
						if (isRCard) {
							p.title = LocaleControl.GetString(120202003);
						} else if (isMaxLevel) {
							p.title = LocaleControl.GetString(120202002);
						} else {
							p.title = LocaleControl.GetString(120202001);
						}
						p.icon = LocaleControl.GetString(120201001);
						p.btnOkText = LocaleControl.GetString(120204001);
						p.btnCancelText = LocaleControl.GetString(120204002);
						p.ratingupText = LocaleControl.GetString(50504003);
						p.upgradeText = LocaleControl.GetString(120204005);
						p.powerupText = LocaleControl.GetString(120204004);
						p.nextText = LocaleControl.GetString(120204003);
						p.ratingupColor = this.param.ratingupColor;
						p.upgradeColor = this.param.upgradeColor;
						p.powerupColor = this.param.powerupColor;
						p.ratingupSprite = this.param.ratingupSprite;
						p.powerupSprite = this.param.powerupSprite;
						p.soundSucceed = AssetControl.SOUND_POWERUPSUCCESS;
						p.soundFailed = AssetControl.SOUND_POWERUPFAIL;
						p.isRCard = isRCard;
						p.isMaxLevel = isMaxLevel;
						p.isEvent = this.param.isEvent;
						p.selectedCardParams = ViewControl.GetLargeCardViewData(this.param.selectedCardItem);
						// Material views are built on demand by index from the material list as it
						// stands when the popup asks.
						p.materialCardParams = (index) => { return ViewControl.GetLargeCardViewData(this.param.materialCardItemList[index]); };
						p.onResultSucceed = this.OnResultSucceed;
						p.onResultFailed = this.OnResultFailed;
						p.onEventTry = this.OnRequestIntensify;
						
						string popupPrefabPath = (isRCard ? "Custom/Popup_Card_Intensify_R" : "Custom/Popup_Card_Intensify");
						ViewControl.OpenPopup(popupPrefabPath, p, (pop,btn) => {
							var ret = (CardIntensifyPopup.Result)btn;

							// OK first shows the card book grade-up popup, then counts an upgrade
							// action if the card was max level when this popup opened (or an
							// intensify action otherwise), then opens the special store; its close
							// reports MaxLevel or Refresh from the popup's own result.
							if (btn.isOk) {

								ViewControl.OpenCardBookGradeupPopup(() => {
									if (isMaxLevel) {
										SpecialStoreControl.Increase(ClientModelType.PrintSight.INVENTORY, ClientModelType.ActionType.CARD_UPGRADE);
									} else {
										SpecialStoreControl.Increase(ClientModelType.PrintSight.INVENTORY, ClientModelType.ActionType.CARD_INTENSIFY);
									}
									SpecialStoreAssist.Open(() => {
										if (ret.isMaxLevel) {
											Complete(RESULT.MaxLevel);
										} else {
											Complete(RESULT.Refresh);
										}
									}, false);
								});

							} else {
								if (ret.isMissMatchPrice) {
									Complete(RESULT.MissMatchPrice);
								} else {
									Complete(RESULT.None);
								}
							}
						});	
					});			
				}
			} else {
				ViewControl.OpenRhythmPointShortagePopup(() => {
					Complete(RESULT.NotEnough);
				});
			}
		}

		private void OnResultSucceed(CardIntensifyPopup popup, bool isRCard) {
			InventoryControl.CardItem updateCardItem = null;
			int deltaScore = 0;
			int deltaEnergy = 0;

			int scoreBefore = this.prevCardItem.Score;
			int energyPrev = this.prevCardItem.Energy;
			// Example: copy at level 3 and selected card at level 6 gives 4 < 6, so the copy
			// becomes level 4 with recomputed stats; the next success gives level 5; at 6 the test
			// fails, and the selected card itself is shown and becomes the copy.
			var levelPrev = this.prevCardItem.Level + 1;
			if (levelPrev < this.param.selectedCardItem.Level) {
				this.prevCardItem.Level = (short)levelPrev;
				// 점수, 듀티율 레벨변경시 반영	
				int levelPerGrade = 0;	  
				// levelPerGrade counts the enum values from C through A inclusive, so the balance
				// key is grade × that count + level − 1.
				for (var grade=ClientModelType.CardGrade.C; grade <= ClientModelType.CardGrade.A; ++grade) {
					levelPerGrade++;
				}	   
				short enforcekey = (short)((short)this.prevCardItem.Grade * levelPerGrade + (this.prevCardItem.Level - 1));
				var intensify = Storage<short, ClientModel.asset.CardBalanceData>.Find(enforcekey); 
				// Stats become the integer midpoint of the balance entry's range, for example a
				// min score of 100 and a max of 121 give 110.
				this.prevCardItem.Score  = (short)((intensify.minScore + intensify.maxScore) / 2);
				this.prevCardItem.Energy = (short)((intensify.minEnergy + intensify.maxEnergy) / 2);
				updateCardItem = this.prevCardItem;
				deltaScore = this.prevCardItem.Score - scoreBefore;
				deltaEnergy = this.prevCardItem.Energy - energyPrev;
			} else {
				updateCardItem = this.param.selectedCardItem;
				deltaScore = this.param.selectedCardItem.Score - scoreBefore;
				deltaEnergy = this.param.selectedCardItem.Energy - energyPrev;
				this.prevCardItem = updateCardItem;
			}

			// The deltas are measured against the copy's stats from before this step, and
			// RefreshRise shows them.
			var statParams = ViewControl.GetCardStatInfoViewData(updateCardItem);
			if (isRCard) {
				// For R cards the gauge animates from the previous score (new score minus delta)
				// to the new one after a 1 second delay over 1 second; bar fill is the tier's
				// ModRCardTierValue over MaxRCardTierRange.
				var animGaugeParams = new CardStatInfoView.ParamsAnimGauge();
				animGaugeParams.deltaScore = deltaScore;
				int scorePrev = updateCardItem.Score - deltaScore;
				int tierPrev = InventoryControl.ScoreRCard(scorePrev);
				float valuePrev = InventoryControl.ModRCardTierValue(tierPrev);
				animGaugeParams.barValuePrev = valuePrev / InventoryControl.MaxRCardTierRange;
				animGaugeParams.scoreColorPrev = InventoryControl.ScoreRCardTier(scorePrev);
				animGaugeParams.timeDelay = 1.0f;
				animGaugeParams.timeLength = 1.0f;
				animGaugeParams.ScoreFunc = (progress) => {
					return Mathf.Lerp(scorePrev, updateCardItem.Score, progress);
				};
				animGaugeParams.barValueFunc = (score) => {
					float tier = InventoryControl.ScoreRCard(score);
					float value = InventoryControl.ModRCardTierValue(tier);
					return value / InventoryControl.MaxRCardTierRange;
				};
				animGaugeParams.scoreColorFunc = (score) => {
					return InventoryControl.ScoreRCardTier((int)score);
				};
				popup.Stat.RefreshAnimGauge(statParams, animGaugeParams);
				popup.Stat.RefreshRise(statParams, deltaScore, deltaEnergy);
			} else {
				popup.Stat.Refresh(statParams);
				popup.Stat.RefreshRise(statParams, deltaScore, deltaEnergy);
			}
			popup.NewCard.Refresh(ViewControl.GetLargeCardViewData(updateCardItem));
		}

		private void OnResultFailed(CardIntensifyPopup popup) {
			// While the copy is still below the selected card's level, the copy is what the popup
			// shows; otherwise the selected card is shown.
			if (this.prevCardItem.Level < this.param.selectedCardItem.Level) {
				popup.Stat.Refresh(ViewControl.GetCardStatInfoViewData(this.prevCardItem));
				popup.NewCard.Refresh(ViewControl.GetLargeCardViewData(this.prevCardItem));
				popup.NewCard.EffectVisible = false;		// 강화 실패시 레벨이 내려가므로 변화없는 등급은 이펙트를 그대로 둘수 없음
			} else {
				popup.Stat.Refresh(ViewControl.GetCardStatInfoViewData(this.param.selectedCardItem));
				popup.NewCard.Refresh(ViewControl.GetLargeCardViewData(this.param.selectedCardItem));
			}
		}

		private void OnRequestIntensify(CardIntensifyPopup popup) {
			// A non-material card adds the price found for the pair of intensify codes, and is
			// skipped if no entry exists; a material card adds the fixed material price; null
			// entries add nothing, so the list can be shorter than the material list.
			List<int> sacrificesPrice = new List<int>();
			for (int i=0; i < this.param.materialCardItemList.Count; ++i) {
				InventoryControl.CardItem item = this.param.materialCardItemList[i];
				if (item != null) {  
					if (!item.IsMaterialCard) {
						var intensifyItem = CardIntensifyControl.Find(this.param.selectedCardItem.IntensifyCode, item.IntensifyCode);
						if (intensifyItem != null) { 
							sacrificesPrice.Add(intensifyItem.Price); 
						}
					} else {
						sacrificesPrice.Add(CardIntensifyControl.MaterialIntensifyPrice);
					}
				}
			}

			// The snapshot is built from Raw before the request and becomes the baseline that both
			// result handlers compare the updated selected card against.
			this.prevCardItem = new InventoryControl.CardItem(this.param.selectedCardItem.Raw);
			InventoryControl.Intensify(this.param.selectedCardItem, this.param.materialCardItemList, sacrificesPrice,
				this.param.probabilityRate, this.param.priceRate, (result, cardIntensifyResult) => {

				LoadingIndicator.Complete();

				switch (result) {
				case API_RESULT.Ok:
					List<bool> results = new List<bool>();
					// Only SUCCESS and FAILED are turned into true or false; any other value is
					// dropped from the list passed to the popup.
					for (int i=0; i<cardIntensifyResult.Length; ++i) {
						var ret = cardIntensifyResult[i];
						switch (ret) {
						case ClientModelType.CardIntensifyResult.SUCCESS:
							results.Add(true);      // 강화성공
							break;
						case ClientModelType.CardIntensifyResult.FAILED:
							results.Add(false);
							break;
						}
					}
					popup.IntensifyResult(this.param.selectedCardItem.IsMaxLevel, results);
					break;

				// On a points shortage the popup is hidden, and it closes once the shortage popup
				// is dismissed; on a price mismatch it is hidden and told after the notice; other
				// results leave it as it is.
				case API_RESULT.NotEnoughGold:
					popup.Hide();
					ViewControl.OpenRhythmPointShortagePopup(() => {
						popup.Close();
					});
					break;

				case API_RESULT.MissMatchPrice:
					popup.Hide();
					this.OpenMissMatchPricePopup(() => { 
						popup.MissMatchPrice();
					});
					break;
				}
			});
		}

		/// <summary>
		/// A single-button notice; the callback may be null and runs on any button.
		/// </summary>
		private void OpenMissMatchPricePopup(Action callback) {
			Popup.Params p = new Popup.Params();
			p.icon = LocaleControl.GetString(52011001);
			p.title = LocaleControl.GetString(52012001);
			p.message = LocaleControl.GetString(52013001);
			p.btnOkText = LocaleControl.GetString(52014001);

			ViewControl.OpenPopup("System/Popup_Notice_1Btn", p, (pop,btn) => {
				if (callback != null) callback();
			});
		}
	}

} // namespace com.quaretra.project.app.scene
