/*
 * Takes all league headphone gifts in one server call, then shows them one popup at a time.
 * OpenNext walks the list by index from each popup's close callback. After the last popup,
 * Complete clears the state and fires the caller's callback once.
 */
using System;
using System.Collections.Generic;

using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;

namespace com.quaretra.project.app.scene
{
	// Takes the headphones other players gave, one popup per giver.
	public class TakeHeadphoneAssist
	{
		static TakeHeadphoneAssist Instance = null;

		Action completeCallback;
		List<LeagueControl.LeagueTakeHeadphone> gifts;

		public static void Open(Action callback)
		{
			if (TakeHeadphoneAssist.Instance == null)
				TakeHeadphoneAssist.Instance = new TakeHeadphoneAssist();
			TakeHeadphoneAssist.Instance.completeCallback = callback;

			TakeHeadphoneAssist.Instance.Start();
		}

		public static void Close()
		{
			TakeHeadphoneAssist.Instance = null;
		}

		void Start()
		{
			LoadingIndicator.Active();
			LeagueControl.TakeLeagueGiftAll(delegate (API_RESULT result, List<LeagueControl.LeagueTakeHeadphone> list)
			{
				LoadingIndicator.Complete();

				// A failed call or a null list becomes an empty list, so OpenNext(0) goes straight
				// to Complete and the callback still fires.
				gifts = (result == API_RESULT.Ok && list != null) ? list : new List<LeagueControl.LeagueTakeHeadphone>();
				OpenNext(0);
			});
		}

		void OpenNext(int index)
		{
			// Reaching Count ends the chain. With 2 gifts, popups open for 0 and 1, and closing
			// the second calls OpenNext(2).
			if (index >= gifts.Count)
			{
				Complete();
				return;
			}

			var gift = gifts[index];
			TakeHeadphonePopup.Params p = new TakeHeadphonePopup.Params();
			p.profilePath = gift.ProfilePath;
			p.nickname = gift.Nickname;
			p.headphone = gift.Quantity;

			ViewControl.OpenPopup("Custom/Popup_Take_Headphone", p, delegate (Popup pop, Popup.Result btn)
			{
				OpenNext(index + 1);
			});
		}

		void Complete()
		{
			var callback = completeCallback;
			completeCallback = null;
			gifts = null;
			if (callback != null)
				callback();
		}
	}
}
