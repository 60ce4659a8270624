/*
 * Shows a reward tier and its item icons. Refresh shows a top badge for grades 1 to 3, or a text
 * label for a grade or percentage range, and then loads each item icon from the CDN. Every load
 * callback, success or failure, increments itemDoneCount. IsDone stays false while the object is
 * active until that count equals itemCount.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.String;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using Ext.Unity3D.Cdn;
using com.quaretra.project.app.control.contents;

namespace com.quaretra.project.app.view.sub
{
  public class RewardItems : View, IWaitable
  {
    [SerializeField]
    private GameObject rankTop;
    [SerializeField]
    private GameObject rankOther;
    [SerializeField]
    private SpritesComponent rankSprites;
    [SerializeField]
    private Image rankImage;
    [SerializeField]
    private SpritesComponent lightSprites;
    [SerializeField]
    private Image lightImage;
    [SerializeField]
    private Text rankText;
    [SerializeField]
    private GameObject[] rewardItem;
    [SerializeField]
    private RawImage[] rewardIcons;
    [SerializeField]
    private Text[] rewardValues;
    [SerializeField]
    private int rewardItemWidth;

    private int itemCount;
    /// <summary>
    /// Starting at -1 keeps IsDone false on an active object until Refresh first sets both
    /// counters.
    /// </summary>
    private int itemDoneCount = -1;

    public RewardItems()
    { }
    
    public void Refresh(Params p)
    {
      rankTop.SetActive(false);
      rankOther.SetActive(false);

      if (p.rankGradeMax >= 1 && p.rankGradeMax <= 3)
      {
        rankTop.SetActive(true);

        // Grades 1 to 3 map to sprite indices 0 to 2.
        rankImage.sprite = rankSprites.GetSprite(p.rankGradeMax - 1);
        lightImage.sprite = lightSprites.GetSprite(p.rankGradeMax - 1);
      }
      else
      {
        rankOther.SetActive(true);

        // A positive rankGradeMax takes precedence over the percentage range; if both are zero or
        // less, the label keeps its old text.
        if (p.rankGradeMax > 0)
        {
          if (p.rankGradeMin == p.rankGradeMax)
          {
            rankText.text = p.rankGradeMax.ToString();
          }
          else
          {
            // With min 3 and max 10 this shows "4 ~ 10".
            rankText.text = p.rankGradeMin + 1 + "<size=18> ~ </size>" + p.rankGradeMax;
          }
        }
        else if (p.rankRangeMax > 0)
        {
          if (p.rankRangeMin == p.rankRangeMax)
          {
            rankText.text = p.rankRangeMax + "%";
          }
          else
          {
            rankText.text = p.rankRangeMin + "<size=18>% ~ </size>" + p.rankRangeMax + "<size=18>%</size>";
          }
        }
      }

      this.itemCount = p.itemCount;
      this.itemDoneCount = 0;

      if (rewardIcons == null || rewardValues == null) return;

      // itemCount must not exceed the slot arrays or the rewardIconPath and rewardValue arrays.
      for (int i = 0; i < p.itemCount; i++)
      {
        this.rewardItem[i].SetActive(true);
        SetIconPos(i, p.rewardIconPath[i], p.rewardValue[i]);
      }

      // Hides the slots left unused; rewardIcons.Length sets how many slots exist.
      for (int i = p.itemCount; i< this.rewardIcons.Length; i++)
      {
        this.rewardItem[i].SetActive(false);
      }
    }

    private void SetIconPos(int index, WWWFile.DownloadPath iconPath, int value)
    {
      var rewardIcon = rewardIcons[index];
      var rewardValue = rewardValues[index];
      rewardIcon.SetCdnTexture(iconPath, null, (isSuccess) =>
      {
        // A failed load hides both the icon and the value but still counts as done.
        if (isSuccess == false)
        {
          rewardIcon.gameObject.SetActive(false);
          rewardValue.gameObject.SetActive(false);
          this.itemDoneCount++;
          return;
        }

        rewardIcon.gameObject.SetActive(true);
        rewardValue.gameObject.SetActive(true);
        rewardIcon.SetNativeSize();

        var rewardIconRectTransform = rewardIcon.GetComponent<RectTransform>();
        var rewardValueRectTransform = rewardValue.GetComponent<RectTransform>();

        var width = rewardIconRectTransform.GetWidth();
        float valueWidth;
        if (0 < value)
        {
          rewardValue.text = "X " + ((long)value).ToCommaSeparatedStringL();
          valueWidth = rewardValue.preferredWidth;
        }
        else
        {
          // A value of zero or less hides the count, and the math below then centers the icon
          // alone: width 200 with icon 60 gives x = 0.
          rewardValue.gameObject.SetActive(false);
          valueWidth = 0;
        }

        float x;
        // Centers the icon and value as one group inside rewardItemWidth. With width 200, icon 60
        // and value 40, margin is 100, so the icon sits at x = -20 and the value at 30.
        var margin = rewardItemWidth - (width + valueWidth);

        x = (-rewardItemWidth + width + margin) / 2;
        rewardIconRectTransform.anchoredPosition = new Vector2(x, 0);

        if (0 < valueWidth)
        {
          x = (rewardItemWidth - valueWidth - margin) / 2;
          rewardValueRectTransform.anchoredPosition = new Vector2(x, 0);
        }
        this.itemDoneCount++;
      }, true);
    }

    public bool IsDone    // 로딩 완료 체크..
    {
      get
      {
        if (this && this.gameObject && this.gameObject.activeSelf)
        {
          if (itemDoneCount != itemCount)
          {
            return false;
          }
        }
        return true;
      }
    }

    public class Params
    {
      public int rankGradeMin;
      public int rankGradeMax;
      public int rankRangeMin;
      public int rankRangeMax;
      public int itemCount;
      public WWWFile.DownloadPath[] rewardIconPath;
      public int[] rewardValue;
    }
  }
}
