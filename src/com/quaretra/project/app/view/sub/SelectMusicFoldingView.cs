/*
 * Fills a folding header row from a Param with three texts, a star sprite picked by difficulty,
 * and an emblem loaded from a CDN path or replaced by a lock texture.
 */
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
  public class SelectMusicFoldingView : View {
    public class Param : IDisposable {
      public WWWFile.DownloadPath emblemPath;
      public int difficult;
      public string starCount;
      public string playListHeader;
      public int playListCount;

      /// <summary>
      /// Resets every field so the same Param object can be filled again for another row.
      /// </summary>
      public void Dispose() {
        emblemPath = null;
        difficult = default(int);
        starCount = null;
        playListHeader = null;
        playListCount = default(int);
      }
    }

    [SerializeField]
    private Texture2D lockTexture;
    [SerializeField]
    private RawImage emblem;
    [SerializeField]
    private SpritesComponent starSprites;
    [SerializeField]
    private Image star;
    [SerializeField]
    private Text starCount;
    [SerializeField]
    private Text playListHeader;
    [SerializeField]
    private Text playListCount;

    public void Refresh(Param p) {
      if (p.emblemPath != null) {
        WWWManaged.SetCdnTexture(emblem, p.emblemPath, lockTexture);
      }
      else {
        emblem.texture = lockTexture;
        emblem.SetNativeSize();
      }
      // difficult is used directly as the sprite index in starSprites.
      star.sprite = starSprites.GetSprite(p.difficult);
      starCount.text = p.starCount;
      playListHeader.text = p.playListHeader;
      playListCount.text = p.playListCount.ToString();
    }
  }
}
