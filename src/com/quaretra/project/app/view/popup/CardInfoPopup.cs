/*
 * Fills a card's info panel on build. The eight strings in Params, which are header and value
 * pairs for artist, birthday, debut day and debut work, are copied one to one into the matching
 * Text labels.
 */
using UnityEngine;
using UnityEngine.UI;


namespace com.quaretra.project.app.view.popup
{
	public class CardInfoPopup : Popup
	{
		public class Params : Popup.Params
		{
			public string					artistHeader;
			public string					artist;
			public string					birthdayHeader;
			public string					birthday;
			public string					debutDayHeader;
			public string					debutDay;
			public string					debutWorkHeader;
			public string					debutWork;
		}

		[SerializeField]
		private Text			artistHeader;
		[SerializeField]
		private Text			artist;
		[SerializeField]
		private Text			birthdayHeader;
		[SerializeField]
		private Text			birthday;
		[SerializeField]
		private Text			debutDayHeader;
		[SerializeField]
		private Text			debutDay;
		[SerializeField]
		private Text			debutWorkHeader;
		[SerializeField]
		private Text			debutWork;

		#region implements Popup
		protected override void OnBuild()
		{
			base.OnBuild();

			// The cast needs paramBuffer to hold a CardInfoPopup.Params; any other Params type
			// makes it throw InvalidCastException.
			Params param = (Params)paramBuffer;

			this.artistHeader.text	= param.artistHeader;
			this.artist.text		= param.artist;
			this.birthdayHeader.text = param.birthdayHeader;
			this.birthday.text		= param.birthday;
			this.debutDayHeader.text = param.debutDayHeader;
			this.debutDay.text		= param.debutDay;
			this.debutWorkHeader.text = param.debutWorkHeader;
			this.debutWork.text		= param.debutWork;
		}
		#endregion
	}
}
