/*
 * Shows a player's profile parts: face, tier badge, lock and new markers and a name. locking,
 * newItem and profileName may be left unassigned, since each is null-checked. IsDone lets waiters
 * poll loading and reports false while the object is active and the face RawImage is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Ext.Unity3D;
using Ext.Unity3D.UI;
using com.quaretra.project.app.control.contents;
using Ext.Unity3D.Cdn;

namespace com.quaretra.project.app.view.sub
{
  public class Profile : View, IWaitable
  {
    [SerializeField]
    private Texture2D faceTexture;
    [SerializeField]
    private RawImage face;
    [SerializeField]
    private SpritesComponent tierSprites;
    [SerializeField]
    private Image tier;
    [SerializeField]
    private Image locking;
    [SerializeField]
    private Image newItem;
    [SerializeField]
    private Text profileName;
    [SerializeField]
    private float imageWidth;

    [SerializeField]
    private float imageHeight;

    public Profile()
    { }

    /// <summary>
    /// A null path shows the default faceTexture. Otherwise the CDN texture is requested with
    /// faceTexture passed along. Size is fixed to imageWidth by imageHeight when both are positive,
    /// and native size otherwise.
    /// </summary>
    public void UpdateFace(WWWFile.DownloadPath path)
    {
      if (path != null)
      {
        face.SetCdnTexture(path, faceTexture);
      }
      else
      {
        face.texture = faceTexture;
      }

      if (0 < imageWidth && 0 < imageHeight)
      {
        var faceRectTransform = face.GetComponent<RectTransform>();
        faceRectTransform.SetWidth(imageWidth);
        faceRectTransform.SetHeight(imageHeight);
      }
      else
      {
        face.SetNativeSize();
      }
    }

    public void UpdateTier(int index)
    {
      // An index with no sprite leaves the current tier sprite and size in place.
      var sprite = tierSprites.GetSprite(index);
      if (sprite == null) return;
      tier.sprite = sprite;
      tier.SetNativeSize();
    }

    public void UpdateTierColor(Color32 color) 
    {
      this.tier.color = color;
    }

    public void UpdateFaceColor(Color32 color)
    {
      this.face.color = color;
    }

    public void UpdateLocking(bool locking) 
    {
      if (this.locking != null)
      {
        this.locking.gameObject.SetActive(locking);
      }
    }

    public void UpdateProfileName(String artist)
    {
      if (this.profileName != null)
      {
        this.profileName.text = artist;
      }
    }

    public bool IsLocking(){
      if(this.locking != null)
      {
        return this.locking.gameObject.activeSelf;
      }
      return false;
    }

    public void UpdateNew(bool isNew)
    {
      if (this.newItem != null)
      {
        this.newItem.gameObject.SetActive(isNew);
      }
    }

    /// <summary>
    /// Enabling restores full opacity on face and tier; disabling sets alpha 0x33 (51 of 255, about
    /// 20%). Each branch also toggles a child named Press, if one is found.
    /// </summary>
    public void SetEnalbe(bool enable)
    {
      if (enable)
      {
        this.UpdateFaceColor(new Color32(0xFF, 0xFF, 0xFF, 0xFF));
        this.UpdateTierColor(new Color32(0xFF, 0xFF, 0xFF, 0xFF));

        // 강제 리셋
        GameObject pressObject = this.FindObject("Press");
        if (pressObject != null)
        {
          pressObject.SetActive(true);
        }

      }
      else
      {
        this.UpdateFaceColor(new Color32(0xFF, 0xFF, 0xFF, 0x33));
        this.UpdateTierColor(new Color32(0xFF, 0xFF, 0xFF, 0x33));

        // 강제 리셋
        GameObject pressObject = this.FindObject("Press");
        if (pressObject != null)
        {
          pressObject.SetActive(false);
        }

      }
    }

    public bool IsDone    // 로딩 완료 체크..
    {
      get
      {
        // Unity's bool check treats a destroyed object as false, so a destroyed or hidden profile
        // counts as done.
        if (this && this.gameObject && this.gameObject.activeSelf)
        {
          if (!face.enabled)
            return false;
        }
        return true;
      }
    }
  }
}
