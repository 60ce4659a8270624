/*
 * Sets up one song cell in the music list. It plays or stops a selection animation based on
 * isSelectedFunc, then shows exactly one of four looks, checked in this order: mission, challenge,
 * locked, plain album.
 */
using Ext.Unity3D;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
  public class SelectMusicItemView : View {
    public class Params {
      public short musicCode;
      public Func<short,bool> isSelectedFunc;
      public bool isMission;
      public bool isChallenge;
      public bool isLocked;
      public string missionText;
      public string challengeText;
      public int challengeCount;
      public WWWFile.DownloadPath albumPath;
      public AlbumItemView.Params itemParams;
    }

    [SerializeField]
    private AnimationClips anim;
    [SerializeField]
    private RectTransform contentsBaseTransform;
    [SerializeField]
    private AlbumItemView album;
    [SerializeField]
    private GameObject lockBase;
    [SerializeField]
    private RawImage lockAlbum;
    [SerializeField]
    private GameObject missionBase;
    [SerializeField]
    private Text mission;
    [SerializeField]
    private GameObject challengeBase;
    [SerializeField]
    private Text challenge;
    [SerializeField]
    private SpritesComponent challengeCountSprites;
    [SerializeField]
    private Image challengeCount;
    [SerializeField]
    private RectTransform reflectionTransform;

    public void Refresh(Params p) {
      bool isSelected = p.isSelectedFunc(p.musicCode);
      if (isSelected) {
        // The animation only starts from the unscaled state, with x scale exactly 1, so refreshing
        // an already selected cell does not restart it.
        if (contentsBaseTransform.localScale.x == 1f) {
          anim.Ani.ForcePlay(true);
        }
      }
      else {
        // A deselected cell is stopped if it is still scaled or still animating.
        if ((contentsBaseTransform.localScale.x != 1f) || anim.Ani.isPlaying) {
          anim.Ani.ForceStop(true);
        }
      }

      // All overlays are hidden first so a refresh with a different song leaves none of the
      // previous song's overlays showing.
      lockBase.SetActive(false);
      missionBase.SetActive(false);
      challengeBase.SetActive(false);

      if (p.isMission) {
        album.Active();
        album.Refresh(p.itemParams, true);
        missionBase.SetActive(true);
      }
      else if (p.isChallenge && (0 < p.challengeCount)) {
        album.Active();
        album.Refresh(p.itemParams, true);
        challengeBase.SetActive(true);
        // Sprites are indexed from zero, so a count of 1 uses sprite 0.
        challengeCount.sprite = challengeCountSprites.GetSprite(p.challengeCount - 1);
      }
      else if (p.isLocked) {
        album.Inactive();
        lockBase.SetActive(true);
        WWWManaged.SetCdnTexture(lockAlbum, p.albumPath);
      }
      else {
        album.Active();
        album.Refresh(p.itemParams, false);
      }
    }
  }
}
