/*
 * Fills one ranking row from a Params object: a highlight box colored by row type, a rank shown as
 * a laurel, number or percentage, an emblem, a profile face, a nickname, a score or no-record
 * text, and a small card. GetParam hands out one reusable Params per item, reset on each call,
 * which the caller fills and passes to Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Ext.String;
using Ext.Unity3D.UI;
using Ext.Unity3D.Cdn;
using com.quaretra.project.app.control.contents;

namespace com.quaretra.project.app.view.sub
{
  public class RankingItem : View
  {
    private Params paramBuffer;

    [SerializeField]
    private Image selectedBox;
    [SerializeField]
    private Color32 myBoxColor;
    [SerializeField]
    private Color32 promoteBoxColor;
    [SerializeField]
    private Color32 degradeBoxColor;
    [SerializeField]
    private SpritesComponent laurelSprites;
    [SerializeField]
    private Text noRanking;
    [SerializeField]
    private Image laurel;
    [SerializeField]
    private Text count;
    [SerializeField]
    private Emblem emblem;
    [SerializeField]
    private Profile profile;
    [SerializeField]
    private Text nickname;
    [SerializeField]
    private Text score;
    [SerializeField]
    private Text noRecord;
    [SerializeField]
    private CardSmallView card;

    public RankingItem()
    { }
    
    /// <summary>
    /// After the first call this returns the same instance, cleared by Dispose, so any earlier
    /// holder sees its values wiped.
    /// </summary>
    public Params GetParam()
    {
      if (paramBuffer == null)
      {
        return paramBuffer = new Params();
      }
      else
      {
        paramBuffer.Dispose();
      }
      return paramBuffer;
    }

    public Color32 MyBoxColor
    {
      get { return myBoxColor; }
      set { myBoxColor = value; }
    }
    public Color32 PromoteBoxColor
    {
      get { return promoteBoxColor; }
      set { promoteBoxColor = value; }
    }
    public Color32 DegradeBoxColor
    {
      get { return degradeBoxColor; }
      set { degradeBoxColor = value; }
    }

    public void Refresh(Params p)
    {
      if (p == null)
      {
        return;
      }

      // 박스
      if (selectedBox!= null && selectedBox.gameObject)
      {
        // The box shows for every type but None; only My, Promote and Degrade recolor it, and the
        // other types keep its current color.
        if (p.type != TYPE.None)
        {
          selectedBox.gameObject.SetActive(true);
          switch (p.type)
          {
            case TYPE.My:
              // A color set on Params overrides myBoxColor, but only for My rows.
              if (p.color != null)
              {
                selectedBox.color = p.color.Value;
              }
              else
              {
                selectedBox.color = myBoxColor;
              }
              break;
            case TYPE.Promote:
              selectedBox.color = promoteBoxColor;
              break;
            case TYPE.Degrade:
              selectedBox.color = degradeBoxColor;
              break;
          }
        }
        else
        {
          selectedBox.gameObject.SetActive(false);
        }
      }

      // rank is zero-based. A negative rank shows the no-ranking label, 0 to 2 pick laurel sprites
      // 0 to 2, and 3 and up show text.
      if (p.rank < 0)
      {
        if(noRanking != null && noRanking.gameObject != null) noRanking.gameObject.SetActive(true);
        this.laurel.gameObject.SetActive(false);
        this.count.gameObject.SetActive(false);
      }
      else if (p.rank < 3)
      {
        if (noRanking != null && noRanking.gameObject != null) noRanking.gameObject.SetActive(false);
        this.laurel.gameObject.SetActive(true);
        this.count.gameObject.SetActive(false);
        this.laurel.sprite = this.laurelSprites.GetSprite(p.rank);
      }
      else
      {
        if (noRanking != null && noRanking.gameObject != null) noRanking.gameObject.SetActive(false);
        this.laurel.gameObject.SetActive(false);
        this.count.gameObject.SetActive(true);
        // Past SuperstarLeagueControl.RankingSeparate with a positive rate, the rate shows to one
        // decimal, e.g. 12.34 as 12.3 with a small % sign; otherwise the one-based rank shows,
        // e.g. rank 9 as "10".
        if (p.rate > 0 && p.rank > SuperstarLeagueControl.RankingSeparate)
        {
          this.count.text = String.Format("{0:F1}<size=20>%</size>", p.rate);
        }
        else
        {
          this.count.text = (p.rank + 1).ToCommaSeparatedStringI();
        }
      }

      this.emblem.UpdateEmblem(p.emblemPath, Emblem.DIRECTION.Center);
      this.profile.UpdateFace(p.profilePath);
      this.nickname.text = p.nickname;
      // A positive score always shows. A score of zero or less shows the noRecord text, unless
      // that text is empty.
      if (0 < p.score || string.IsNullOrEmpty(p.noRecord))
      {
        this.score.gameObject.SetActive(true);
        this.noRecord.gameObject.SetActive(false);
        this.score.text = p.score.ToCommaSeparatedStringL();
      }
      else
      {
        this.score.gameObject.SetActive(false);
        this.noRecord.gameObject.SetActive(true);
        this.noRecord.text = p.noRecord;
      }
      card.Refresh(p.cardParams);
    }

    public class Params : IDisposable
    {
      public Params()
      { }

      public RankingItem.TYPE type;
      public int rank;
      public double rate;
      public WWWFile.DownloadPath emblemPath;
      public WWWFile.DownloadPath profilePath;
      public string nickname;
      public long score;
      public string noRecord;
      public CardSmallView.Params cardParams;
      public Color? color;

      /// <summary>
      /// Resets fields so GetParam can reuse the object; type goes back to My, not None.
      /// </summary>
      public void Dispose()
      {
        this.type = TYPE.My;
        this.rank = 0;
        this.emblemPath = null;
        this.profilePath = null;
        this.nickname = null;
        this.score = 0;
        this.noRecord = null;
        this.cardParams = null;
        this.color = null;
      }
    }

    public enum TYPE
    {
      My,
      Promote,
      Degrade,
      None,
      Player,
      Ranker,
      Normal,
      Me
    }
  }
}
