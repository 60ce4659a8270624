/*
 * Shows the selected song's party and bonus summary: small card views laid out by member count, a
 * grade bonus line and a theme line. A null Params disables the button and hides the card row and
 * the bar.
 */
using Ext.String;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
  public class SelectMusicInfoView : View {
    public class Params {
      public int memberCount;
      public List<CardSmallView.Params> cardParams;
      public bool isGrade;
      public string gradeBonusSign;
      public int gradeBonusValue;
      public string themeText;
    }

    [SerializeField]
    private Button button;
    [SerializeField]
    private GameObject cardListBase;
    [SerializeField]
    private List<GameObject> cardBaseList;
    [SerializeField]
    private List<CardSmallView> cardList;
    [SerializeField]
    private GameObject barBase;
    [SerializeField]
    private Image gradeIcon;
    [SerializeField]
    private GameObject gradeLight;
    [SerializeField]
    private Text grade;
    [SerializeField]
    private Image themeIcon;
    [SerializeField]
    private GameObject themeLight;
    [SerializeField]
    private Text theme;

    [SerializeField]
    private float cardInterval = (8 * 8);
    [SerializeField]
    private float cardArea = (8 * 8) * 6;

    [SerializeField]
    private Color32 enabledColor;
    [SerializeField]
    private Color32 disabledColor;

    public void Refresh(Params p) {
      if (p != null) {
        button.interactable = true;

        cardListBase.SetActive(true);
        barBase.SetActive(true);

        CardListAllocatePosition(p.memberCount);

        // cardList and p.cardParams must each hold at least memberCount entries.
        for (int i = 0 ; i < p.memberCount ; i++) {
          cardList[i].Refresh(p.cardParams[i]);
        }

        UpdateGrade(p);
        UpdateTheme(p);
      }
      else {
        button.interactable = false;

        cardListBase.SetActive(false);
        barBase.SetActive(false);
      }
    }

    private void UpdateGrade(Params p) {
      gradeLight.SetActive(false);
      if (p.isGrade == true) {
        gradeIcon.color = enabledColor;
        gradeLight.SetActive(true);
        // The sign and the formatted value are joined with no space between them.
        grade.text = string.Format("{0}{1}", p.gradeBonusSign, p.gradeBonusValue.ToCommaSeparatedStringI(3));
      }
      else {
        gradeIcon.color = disabledColor;
        grade.text = "-";
      }
    }

    private void UpdateTheme(Params p) {
      // The theme light is left off on both branches.
      themeLight.SetActive(false);
      if (!string.IsNullOrEmpty(p.themeText)) {
        themeIcon.color = enabledColor;
        theme.text = p.themeText;
      }
      else {
        themeIcon.color = disabledColor;
        theme.text = "-";
      }
    }

    private void CardListAllocatePosition(int memberCount) {
      // This step is only used when memberCount is above 6, so the result for 1 member is never
      // read. With the default cardArea of 384 and 8 members, the step is 384 / 7 ≈ 54.9.
      float correction = cardArea / (memberCount - 1); // 보정값.
      for (int i = 0 ; i < cardBaseList.Count ; i++) {
        // Up to 6 members use the fixed cardInterval, 64 by default, so 6 cards span x 0 to 320.
        // More members are squeezed so the last card lands at x = cardArea.
        float x = (6 < memberCount) ? (i * correction) : (i * cardInterval);
        cardBaseList[i].transform.localPosition = new Vector3(x, 0, 0);
        // Slots beyond memberCount are still placed but hidden.
        cardBaseList[i].SetActive(i < memberCount);
      }
    }
  }
}
