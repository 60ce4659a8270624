/*
 * Holds a score together with the artist data and card item it belongs to.
 */
using UnityEngine;
using com.quaretra.project.client.model.asset;

namespace com.quaretra.project.app.control.contents.model {


	public class CardScore {



		public CardScore(int score, ArtistControl.Data ad, InventoryControl.CardItem ci) {
			Score = score;
			ArtistData = ad;
			CardItem = ci;
		}


		public int Score {get; set;}


		public ArtistControl.Data ArtistData {get; set;}
		public InventoryControl.CardItem CardItem {get; set;}

		/// <summary>
		/// Reads ArtistData.Index, so ArtistData must be set before use.
		/// </summary>
		public int OrderIndex {
			get {
				return ArtistData.Index;
			}
		}
		



	}







}
