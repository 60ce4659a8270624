/*
 * Drives a staggered reveal of a fixed list of card units. Open hides every unit and locks both
 * buttons, then Update starts one unit per appearTimeInterval and plays a sound for each. Every
 * frame it recounts how many units have finished appearing. Once that count equals the list size,
 * each unit switches to its looping effect and the buttons become clickable. Refresh assigns card
 * data beforehand, and the Open flags decide the OK button's text and position and whether the
 * equip button shows.
 */
namespace com.quaretra.project.app.view.sub
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using Ext.Unity3D;
	using Ext.Unity3D.UI;

    public class AppearCardGroupView : View
	{
        [SerializeField] private ButtonCache btnEquip;
        [SerializeField] private ButtonCache btnOk;

        [SerializeField] private List<AppearCardUnitView> unitCards;
        [SerializeField] private float btnOkPosX;
        [SerializeField] private float appearTimeInterval;

		private string receiveWindSound;
		private string cardReceiveSound;


		private int appearCurrentIndex;
		private int appearCompleteIndex;
		private float appearCheckTime;
		private bool isSelect;

		// 모두 출현 완료
		public bool IsDone { get { return unitCards.Count == appearCompleteIndex; } }

		/// <summary>
		/// Uses one entry per unit starting at index and advances the caller's index. With three
		/// units and index 4, entries 4, 5 and 6 are used and index ends at 7, so itemParams needs
		/// at least that many entries.
		/// </summary>
		public void Refresh(List<CardLargeView.Params> itemParams, ref int index)
		{
			for (int i = 0; i < unitCards.Count; i++)
            {
                var uc = unitCards[i];

                uc.Refresh(itemParams[index++]);
            }
		}

		public void Open(bool isNext, bool autoEquip, string equipText, string okText, string nextText, string receiveWindSound, string cardReceiveSound, bool isSelect=false, bool isMaterialCard=false)
		{
			gameObject.SetActive(true);

            for (int i = 0; i < unitCards.Count; i++)
            {
                var uc = unitCards[i];
                if (uc != null)         uc.ReadyToAppear();
            }

            btnEquip.Interactable = false;
            btnOk.Interactable = false;

            // A next step shows only a centred OK button. Otherwise auto-equip also centres it,
            // and only manual equip shows both buttons with OK at btnOkPosX. A material card
            // afterwards forces the centred single-button layout.
            if (isNext)
            {
                btnOk.Text = nextText;
                btnOk.transform.SetLocalPositionX(0f);
                btnEquip.gameObject.SetActive(false);
            }
            else
            {
                btnOk.Text = okText;
                btnEquip.Text = equipText;

                if (autoEquip)
                {
                    btnOk.transform.SetLocalPositionX(0f);
                    btnEquip.gameObject.SetActive(false);
                }
                else
                {
                    btnOk.transform.SetLocalPositionX(btnOkPosX);
                    btnEquip.gameObject.SetActive(true);
                }
            }

			if (isMaterialCard)
			{
				btnOk.transform.SetLocalPositionX(0f);
				btnEquip.gameObject.SetActive(false);
			}

			this.receiveWindSound = receiveWindSound;
			this.cardReceiveSound = cardReceiveSound;

			appearCurrentIndex = 0;
			appearCompleteIndex = 0;
			// Starting the clock here makes the first card appear one interval after Open.
			appearCheckTime = Time.time;
			this.isSelect = isSelect;

			SoundFx.Play(this.receiveWindSound);
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}

		private void Update()
		{
			if (!IsDone)
			{
				if (appearCurrentIndex < unitCards.Count)
				{
					var term = Time.time - appearCheckTime;
					if (term >= appearTimeInterval)
					{
						// The clock restarts from the current frame time rather than adding the
						// interval, so frame overshoot delays later cards. With a 0.2 s interval
						// and a frame at 0.21 s, the next card waits until at least 0.41 s.
						appearCheckTime = Time.time;
                        var uc = unitCards[appearCurrentIndex++];
                        if(uc != null)
                        {
                            SoundFx.Play(cardReceiveSound);
                            uc.StartAppear();
                        }
					}
				}

				// The count is rebuilt from zero each frame because each unit reports completion
				// by itself once its animation stops.
				appearCompleteIndex = 0;
                for(int i = 0; i < unitCards.Count; i++)
                {
                    var uc = unitCards[i];
                    if(uc != null && uc.IsAppearComplete)
                    {
                        appearCompleteIndex++;
                    }
                }

				if (IsDone)
				{
                    for (int i = 0; i < unitCards.Count; i++)
                    {
                        var uc = unitCards[i];
                        if (uc != null)            uc.StartLoop(isSelect);
                    }

                    btnEquip.Interactable = true;
                    btnOk.Interactable = true;
                }
			}
		}

		public bool BtnEquipEnable
		{
			get
			{
				if (btnEquip && btnEquip.Button)		return btnEquip.Interactable;
				return false;
			}
			
			set
			{
                if (btnEquip && btnEquip.Button)		btnEquip.Interactable = value;
			}
		}
	}
}
