/*
 * Wraps a user record and derives display values from it, giving -1 or an empty name when no data
 * is set, and builds the leader card item used for images.
 */
using UnityEngine;
using com.quaretra.project.client.model.account.based;
using System.Collections.Generic;
using Ext.Unity3D.Cdn;
using com.quaretra.project.client.model.account;

namespace com.quaretra.project.app.control.contents.model {
	public class Person {
		public Person() {
			
		}

		public Person(IUser data) {
			SetData(data);
		}

		public IUser Data {get; set;}

		public long ObjectID {
			get {
				return Data != null ? Data.objectID : -1;
			}
		}


		public string Name {
			get {
				return Data != null ? Data.nickname : string.Empty;
			}
		}

		public int ProfileCode {
			get {
				if(Data != null && Data.profileCode != null) {
					return (int)Data.profileCode;
				}
				return -1;
			}
		}


		public InventoryControl.CardItem CardItem {get; private set;}

		public short EmblemGroupCode {
			get {
				return CardItem != null ? CardItem.Card.GroupCode : (short)-1;
			}
		}




		/// <summary>
		/// Throws when data is null. CardItem is assigned only here, so a previous one remains if
		/// the new leader card is absent or not found by CardControl.
		/// </summary>
		public void SetData(IUser data) {
			Data = data;
			if(Data.leaderCard != null) {
				var cardData = CardControl.Find(Data.leaderCard.cardID);
				if(cardData != null) {
					CardItem = new InventoryControl.CardItem(cardData, Data.leaderCard.grade, Data.leaderCard.level);
				}
			}
		}


		/// <summary>
		/// Adds profile and emblem paths from the current codes, which may be -1, plus the leader
		/// card's small image when there is one.
		/// </summary>
		public void ExtractPath(List<WWWFile.DownloadPath> paths) {
			AssetControl.AddPathSafe(paths, ViewControl.ToProfilePath(ProfileCode));
			AssetControl.AddPathSafe(paths, ViewControl.ToEmblemPath(EmblemGroupCode));
			if(CardItem != null) {
				CardItem.ExtractSmallImagePath(paths);
			}
		}



	}


}
