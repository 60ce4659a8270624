/*
 * Runs a card-opening sequence: first an intro view (a single card, or a normal or premium pack)
 * that the player taps through, then the cards are revealed in groups of ten, five or one until
 * none remain, and finally Ok is called. The state field records which stage is on screen, and
 * OnNext dispatches on it; OnNext is reached from taps, from the intro views' callbacks and from
 * the back button. currentIndex is the cursor into the shuffled itemParams and is advanced by each
 * group's Refresh. Equipping, either chosen or set by autoEquip, is reported through
 * Result.isEquip.
 */
using com.quaretra.project.app.view.sub;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.quaretra.project.app.view.popup
{
	public class CardGetPopup : Popup
	{
		#region Variable
		public enum TYPE
		{
			One,
			Normal,
			Premium
		}

		public enum STATE
		{
			Back,
			Card1X,
			Card5X,
			Card10X,
		}

		public class Params : Popup.Params
		{
			public string									btnEquipText;
			public string									btnNextText;
			public string									touchText;
			public string									openNormalSound;
			public string									openPremiumSound;
			public string									receiveWindSound;
			public string									cardReceiveSound;
			public string									equipSound;
			public bool										isMaterialCard;

			public List<CardLargeView.Params>				itemParams;
			public int										itemSpriteIndex;
			public TYPE										itemType;
			public bool										autoEquip;
			public OpenCardOneView.STATE					state;
		}

		public class Result : Popup.Result
		{
			public	bool	isEquip;
		}

		private STATE				state;
		private TYPE				type;

		[SerializeField]
		private OpenCardOneView		openCardOne;
		[SerializeField]
		private OpenCardPackView	openCardPackNormal;
		[SerializeField]
		private OpenCardPackView	openCardPackPremium;

		[SerializeField]
		private AppearCardGroupView	appearCardGroupX1;
		[SerializeField]
		private AppearCardGroupView	appearCardGroupX5;
		[SerializeField]
		private AppearCardGroupView appearCardGroupX10;

		private int					currentIndex;
		/// <summary>
		/// isNext is true when cards remain after the group now shown, and it is recomputed each
		/// time a group opens.
		/// </summary>
		private bool				isNext;
		#endregion


		#region implements Popup
		protected override void OnBuild()
		{
			base.OnBuild();

			Params param = (Params)paramBuffer;

			// Auto-equip marks the result before anything is shown. This relies on AllocResultType
			// supplying a Result.
			if(param.autoEquip)
			{
				OnEquip();
			}

			currentIndex = 0;
			isNext = false;

			HideAll();
	
			for(int i = 0; i < 3; ++i)			// fail save
			{
				// Fisher–Yates shuffle of itemParams in place. Random.Range with int arguments
				// excludes its upper bound, so k falls in 0..j. Lists of 0 or 1 items are left
				// unchanged.
				for(int j = param.itemParams.Count - 1; j > 0; --j)
				{
					int k = UnityEngine.Random.Range(0, j + 1);
					var tmp = param.itemParams[j];
					param.itemParams[j] = param.itemParams[k];
					param.itemParams[k] = tmp;
				}
			}

			switch(param.itemType)
			{
			case TYPE.Normal:
				// An itemSpriteIndex of -1 means there is no pack sprite, so a single-card intro
				// with the default Loop state is used instead.
				if(param.itemSpriteIndex != -1)
				{
					type = TYPE.Normal;
					OpenNormalLayout();
				}
				else
				{
					type = TYPE.One;
					OpenOneLayout();
				}
				break;

			case TYPE.Premium:
				if(param.itemSpriteIndex != -1)
				{
					type = TYPE.Premium;
					OpenPremiumLayout();
				}
				else
				{
					type = TYPE.One;
					OpenOneLayout();
				}
				break;

			default:
				type = TYPE.One;
				// Only TYPE.One requests pass the caller's intro state through.
				OpenOneLayout(param.state);
				break;
			}
		}

		protected override Result AllocResultType()
		{
			return new Result();
		}

		/// <summary>
		/// Back is routed to OnNext, so it advances the sequence exactly like a tap.
		/// </summary>
		public override void OnBack()
		{
			OnNext();
		}
		#endregion

		private void HideAll()
		{
			openCardOne.Close();
			openCardPackNormal.Close();
			openCardPackPremium.Close();

			appearCardGroupX1.Close();
			appearCardGroupX5.Close();
			appearCardGroupX10.Close();
		}

		private void OpenOneLayout(OpenCardOneView.STATE state = OpenCardOneView.STATE.Loop)
		{
			this.state = STATE.Back;

			Params param = (Params)paramBuffer;
			openCardOne.Open(OnNext,
							 param.touchText,
							 param.openNormalSound,
							 state);
		}

		private void OpenNormalLayout()
		{
			this.state = STATE.Back;

			Params param = (Params)paramBuffer;
			openCardPackNormal.Open(OnNext, param.itemSpriteIndex, param.touchText, param.openNormalSound);
		}

		private void OpenPremiumLayout()
		{
			this.state = STATE.Back;

			Params param = (Params)paramBuffer;
			openCardPackPremium.Open(OnNext, param.itemSpriteIndex, param.touchText, param.openPremiumSound);
		}

		private void AppearCardX1Layout()
		{
			this.state = STATE.Card1X;
			Params param = (Params)paramBuffer;

			// Refresh takes currentIndex by ref, and its new value decides isNext.
			appearCardGroupX1.Refresh(param.itemParams, ref currentIndex);

			StartCoroutine(ExecuteAfterTime(0.2f));
		}

		private IEnumerator ExecuteAfterTime(float time)
		{
			yield return new WaitForSeconds(time);

			Params param = (Params)paramBuffer;

			// For this group, isNext and the buttons are set only after the 0.2 second delay,
			// whereas the other group sizes open at once. Only this group receives the Select flag
			// from param.state.
			isNext = currentIndex < param.itemParams.Count;
			bool isSelect = (param.state == OpenCardOneView.STATE.Select);
			appearCardGroupX1.Open(
				isNext,
                param.autoEquip,
                param.btnEquipText,
                param.btnOkText,
                param.btnNextText,
                param.receiveWindSound,
                param.cardReceiveSound,
				isSelect,
				param.isMaterialCard);
		}

		private void AppearCardX5Layout()
		{
			this.state = STATE.Card5X;
			Params param = (Params)paramBuffer;

			appearCardGroupX5.Refresh(param.itemParams, ref currentIndex);
			
			isNext = currentIndex < param.itemParams.Count;
			appearCardGroupX5.Open(
				isNext,
                param.autoEquip,
                param.btnEquipText,
                param.btnOkText,
                param.btnNextText,
                param.receiveWindSound,				
                param.cardReceiveSound, 
				false,
				param.isMaterialCard);
		}

		private void AppearCardX10Layout()
		{
			this.state = STATE.Card10X;
			Params param = (Params)paramBuffer;

			appearCardGroupX10.Refresh(param.itemParams, ref currentIndex);

			isNext = currentIndex < param.itemParams.Count;
			appearCardGroupX10.Open(
				isNext, 
                param.autoEquip,
                param.btnEquipText,
                param.btnOkText,
                param.btnNextText,
                param.receiveWindSound,                
                param.cardReceiveSound,
				false,
				param.isMaterialCard);
		}

		private void OnEquip()
		{
			Result ret = (Result)retBuffer;
			ret.isEquip = true;
		}

		#region OnButton
		public void OnAppearClick(GameObject go)
		{
			SoundFx.Play(SelectSound);

			OnNext();
		}

		public void OnAppearEquip(GameObject go)
		{
			Params param = (Params)paramBuffer;
			SoundFx.Play(param.equipSound);

			// Only the group on screen has its equip button turned off. In the Back stage no
			// button changes, but the result is still marked.
			switch(state)
			{
			case STATE.Card1X: appearCardGroupX1.BtnEquipEnable = false; break;
			case STATE.Card5X: appearCardGroupX5.BtnEquipEnable = false; break;
			case STATE.Card10X: appearCardGroupX10.BtnEquipEnable = false; break;
			}

			OnEquip();
		}

		private void OnNext()
		{
			switch(state)
			{
			case STATE.Back: 	NextBack(); break;
			case STATE.Card1X: NextCard1X(); break;
			case STATE.Card5X: NextCard5X(); break;
			case STATE.Card10X: NextCard10X(); break;
			}
		}

		private void NextBack()
		{
			Params param = (Params)paramBuffer;

			switch(type)
			{
			case TYPE.One:
				// While the intro view loops, a tap only starts its opening via OnTouch. A later
				// tap closes it and moves on to the cards.
				if(openCardOne.State == OpenCardOneView.STATE.Loop)
				{
					openCardOne.OnTouch();
					return;
				}
				else
				{
					openCardOne.Close();
				}
				break;

			case TYPE.Normal:
				if(openCardPackNormal.State == OpenCardPackView.STATE.Loop)
				{
					openCardPackNormal.OnTouch();
					return;
				}
				else
				{
					openCardPackNormal.Close();
				}
				break;

			case TYPE.Premium:
				if(openCardPackPremium.State == OpenCardPackView.STATE.Loop)
				{
					openCardPackPremium.OnTouch();
					return;
				}
				else
				{
					openCardPackPremium.Close();
				}
				break;
			}

			HideAll();

			// The first group size depends on how many cards are left: 12 cards start with the
			// ten-card group, 7 with the five-card group, and 3 with the one-card group.
			int remainCount = param.itemParams.Count - currentIndex;

			if(10 <= remainCount)
			{
				AppearCardX10Layout();
			}
			else if(5 <= remainCount)
			{
				AppearCardX5Layout();
			}
			else
			{
				AppearCardX1Layout();
			}
		}

		private void NextCard1X()
		{
			// Taps are ignored until the group reports IsDone. Then either the next group is shown
			// or, with no cards left, the sequence ends.
			if (appearCardGroupX1.IsDone)
			{
				if (isNext)
				{
					SoundFx.Play(SelectSound);

					HideAll();
					AppearCardX1Layout();
				}
				else
				{
					NextEnd();
				}
			}
		}

		private void NextCard5X()
		{
			Params param = (Params)paramBuffer;

			if (appearCardGroupX5.IsDone)
			{
				if (isNext)
				{
					SoundFx.Play(SelectSound);
					
					HideAll();
				
					// After a five-card group, only five-card or one-card groups follow, never
					// ten.
					int remainCount = param.itemParams.Count - currentIndex;
					if (5 <= remainCount)
					{
						AppearCardX5Layout();
					}
					else
					{
						AppearCardX1Layout();
					}
				}
				else
				{
					NextEnd();
				}
			}
		}

		private void NextCard10X()
		{
			Params param = (Params)paramBuffer;
			
			if (appearCardGroupX10.IsDone)
			{
				if (isNext)
				{
					SoundFx.Play(SelectSound);

					HideAll();

					int remainCount = param.itemParams.Count - currentIndex;
					if (10 <= remainCount)
					{
						AppearCardX10Layout();
					}
					else if (5 <= remainCount)
					{
						AppearCardX5Layout();
					}
					else
					{
						AppearCardX1Layout();
					}
				}
				else
				{
					NextEnd();
				}
			}
		}

		private void NextEnd()
		{
			Ok();
		}
		#endregion
	}
}
