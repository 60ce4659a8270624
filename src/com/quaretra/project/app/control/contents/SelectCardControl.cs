/*
 * Loads card-selection products into Map, keyed by code. Each Data builds its CardList when
 * constructed, from JSON arrays of group codes and card codes. When neither array yields codes,
 * CardList falls back to every card in CardControl. CardControl therefore has to be opened before
 * Open. WithinPeriod checks the product's time window the same way profiles do.
 */
using System;
using System.Collections.Generic;
using com.quaretra.project.client.model.asset;
using com.quaretra.project.client.storage;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace com.quaretra.project.app.control.contents {
    public class SelectCardControl {
        private const string CLASSNAME = "SelectCardControl";
		
        #region state
		public static Boolean IsOpened { get; private set; }
		public static Dictionary<Int32, Data> Map { get; private set; }
		#endregion

		public static void Open() {
			Close();
			IsOpened = true;
			Map = new Dictionary<Int32, Data>(Storage<Int32, SelectCardData>.Count);
			var node = Storage<Int32, SelectCardData>.First;
			while (node != null) {
				var item = node.Value;
				node = node.Next;
				var data = new Data(item.Value);
				Map.Add(item.Key, data);
			}
		}

		public static void Close() {
			if (IsOpened) {
				IsOpened = false;
				Map = null;
			}
		}
		
		public static Data Find(Int32 code) {
			Data data;
			return IsOpened && Map.TryGetValue(code, out data) ? data : null;
		}

		public class Data {
			// @SERIALIZE
			private SelectCardData model;

			// @NON-SERIALIZE
			private Ext.Unity3D.Cdn.WWWFile.DownloadPath productImagePath;

			public Data(SelectCardData model) {
				this.model = model;

                List<Int16> groupCode = null;
                List<Int16> cardCode = null;

                if(this.model.groupData != null) {
					// JArray.Parse throws on malformed JSON. An empty array leaves the list null,
					// the same as a missing one.
					var tempJArray = JArray.Parse(this.model.groupData);
                    if(tempJArray.Count > 0){
						groupCode = tempJArray.ToObject<List<Int16>>();
					}
				}

                if (this.model.cardData != null) {
					var tempJArray = JArray.Parse(this.model.cardData);
					if (tempJArray.Count > 0) {
						cardCode = tempJArray.ToObject<List<Int16>>();
					}
				}

                CardList = new List<CardControl.Data>();

                if(groupCode != null) {
					foreach(var data in CardControl.Map.Values) {
						// List.Find returns 0 when nothing matches, so only a match greater than 0
						// adds the card. Group codes of 0 or below never select cards.
						var sameCode = groupCode.Find(x => x == data.GroupCode);
                        if(sameCode > 0) {
							CardList.Add(data);
						}
					}
				}

                if(cardCode != null) {
					// Adds cards listed by code, skipping any already added through a matching
					// group. The result of CardControl.Find is used without a null check.
					foreach(var code in cardCode) {
						var card = CardControl.Find(code);
                        if(CardList.Find(x => x.Code == card.Code) == null) {
							CardList.Add(card);
						}
					}
				}

                // The fallback applies only when both arrays are absent or empty. Arrays that are
                // given but match nothing leave CardList empty.
                if(groupCode == null && cardCode == null) {
					foreach(var data in CardControl.Map.Values) {
						CardList.Add(data);
					}
				}

				// Reading ProductImagePath builds and caches the path, then registers it for
				// download.
				AssetControl.AddDownloadPath(ProductImagePath);
			}

			public Int32 Code {
				get { return this.model.code32; }
			}
			public Int16 Grade {
				get { return this.model.grade; }
			}
			public Int16 Level {
				get { return this.model.level; }
			}
			public Int64 StartAt {
				get { return this.model.timeStartAt.HasValue ? this.model.timeStartAt.Value : 0/*INVALID*/; }
			}
			public Int64 EndAt {
				get { return this.model.timeEndAt.HasValue ? this.model.timeEndAt.Value : 0/*INVALID*/; }
			}
			public List<CardControl.Data> CardList { get; private set; }

			public Ext.Unity3D.Cdn.WWWFile.DownloadPath ProductImagePath {
				get {
					if (productImagePath == null) {
						productImagePath = AssetPathControl.ToImagePath(
							this.model.productImage,
							AssetPathControl.PATH_FOLDER_IMAGE_SELECT_CARD,
							Code.ToString(),
							null
						);
					}
					return productImagePath;
				}
			}
			public Boolean WithinPeriod {
				get {
					Boolean isPeriod = false;

					// An EndAt of 0 means the product never ends. Otherwise now must fall strictly
					// between the start and end milliseconds.
					if(EndAt == 0) {
						isPeriod = true;
					}else {
						var now = TimeControl.CurrentTime;
						var startAt = TimeExtension.MsToDateTime(StartAt);
						TimeSpan resultTimeSpan = now - startAt;
						double resultStartAt = resultTimeSpan.TotalMilliseconds;

						var endAt = TimeExtension.MsToDateTime(EndAt);
						resultTimeSpan = endAt - now;
						double resultEndAdd = resultTimeSpan.TotalMilliseconds;

						if (resultStartAt > 0 && resultEndAdd > 0) {
							isPeriod = true;
						}
					}

					return isPeriod;
				}
			}
		}
    }
}
