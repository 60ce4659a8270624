/*
 * Acts as one reusable cell of an EnhancedScroller list that draws a folding header (open or
 * closed), a song item or a star song item. The first SetSlot clones the four template subviews as
 * children and stores the data and click handlers. Each later SetSlot or scroller-driven
 * RefreshCellView asks the data handler for a Param by dataIndex, shows only the matching subview
 * and rewires the click button. One Param is kept per cell and handed out again through GetParam.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
  public class SelectMusicSlotCellView : EnhancedScrollerCellView {
    public enum EVENT {
        Change = 0
    }

    public enum TYPE {
        Header = 0,
        Music = 1,
        MusicStar = 2,
    }

    /// <summary>
    /// Only the params field matching type is read; the others may stay null.
    /// </summary>
    public class Param : IDisposable {
      public TYPE type;
      public bool isOpened;
      public SelectMusicFoldingView.Param headerParams;
      public SelectMusicItemView.Params itemParams;
      public SelectMusicStarItemView.Params itemStarParams;

      public void Dispose() {
        type         = default(TYPE);
        isOpened     = false;
        headerParams = null;
        itemParams   = null;
        itemStarParams = null;
      }
    }

    protected Param paramBuffer;

    /// <summary>
    /// Must return a non-null Param for the index, since RefreshCellView reads its type at once.
    /// </summary>
    public delegate Param OnEventListener(SelectMusicSlotCellView view,int dataIndex);

    [SerializeField]
    private Button button;
    [SerializeField]
    private SelectMusicFoldingView foldingOpen;
    [SerializeField]
    private SelectMusicFoldingView foldingClose;
    [SerializeField]
    private SelectMusicItemView item;
    [SerializeField]
    private SelectMusicStarItemView itemStar;
    [SerializeField]
    private bool isInstantiate;

    private OnEventListener onEventListener;
    private Action<GameObject> onClickListener;

    /// <summary>
    /// Returns the same buffer each time after Dispose clears it, creating it on the first call, so
    /// a caller must finish with its contents before the next call.
    /// </summary>
    public Param GetParam() {
      if (paramBuffer == null) {
        return paramBuffer = new Param();
      }
      else {
        paramBuffer.Dispose();
        return paramBuffer;
      }
    }

    void Awake()
    {
        // Clears any serialized or copied flag so each new instance clones its own subviews on its
        // first SetSlot.
        isInstantiate = false;
    }

    public override void RefreshCellView() {
      if(onEventListener != null) {
        Param p = onEventListener.Invoke(this,dataIndex);

        // All four subviews are hidden first so a reused cell shows only the one for its current
        // type.
        foldingOpen.gameObject.SetActive(false);
        foldingClose.gameObject.SetActive(false);
        item.gameObject.SetActive(false);
        itemStar.gameObject.SetActive(false);

        switch(p.type) {
          case TYPE.Header:
            if(p.isOpened) {
              foldingOpen.gameObject.SetActive(true);
              foldingOpen.Refresh(p.headerParams);
            }
            else {
              foldingClose.gameObject.SetActive(true);
              foldingClose.Refresh(p.headerParams);
            }
            break;
          case TYPE.Music:
            item.gameObject.SetActive(true);
            item.Refresh(p.itemParams);
            break;
          case TYPE.MusicStar:
            itemStar.gameObject.SetActive(true);
            itemStar.Refresh(p.itemStarParams);
            break;
        }
        // A star item takes clicks through its own ChangeButton, so the cell's own Button is
        // disabled.
        if (p.type == TYPE.MusicStar) {
          var btnComponent = base.GetComponent<Button>();
          if (btnComponent)
          {
            btnComponent.enabled = false;
          }
          button = itemStar.ChangeButton;
        }
        else
        {
            button = base.GetComponent<Button>();
        }
        if (button) {
            button.enabled = true;
          // Removing old listeners first keeps repeated refreshes from stacking click handlers.
          button.onClick.RemoveAllListeners();
          button.onClick.AddListener(() => {
            if (onClickListener != null) {
              onClickListener(gameObject);
            }
          });
        }

        // Keeps the handler's Param as this cell's buffer for later GetParam calls.
        paramBuffer = p;
      }
    }

    public void SetSlot(OnEventListener handler, Action<GameObject> onClickListener = null)
    {
        if(foldingOpen == null || foldingClose == null || item == null || itemStar == null) {
          return;
        }

        // After the first setup only a refresh is done, and the handlers passed now are ignored.
        if(isInstantiate) {
          RefreshCellView();
          return;
        }

        // Each Set call swaps a template field for a new child clone, and this must happen before
        // RefreshCellView uses those fields.
        SetFoldingOpen();
        SetFoldingClose();
        SetItem();
        SetItemStar();

        onEventListener = handler;
        this.onClickListener = onClickListener;
        isInstantiate = true;

        RefreshCellView();
    }

    private void SetFoldingOpen() {
      GameObject go = Instantiate(this.foldingOpen.gameObject);
      if (go == null) {
        return;
      }

      go.name = this.foldingOpen.name;
      // The clone is reparented after creation, so its scale and position are reset to sit at the
      // cell's origin. Copying the template's name drops the "(Clone)" suffix Unity adds.
      go.transform.SetParent(transform);
      go.transform.localScale = Vector3.one;
      go.transform.localPosition = Vector3.zero;

      SelectMusicFoldingView foldingOpen = go.GetComponent<SelectMusicFoldingView>();
      // If the clone lacks the component, the field keeps pointing at the template.
      if (foldingOpen == null) {
        return;
      }

      this.foldingOpen = foldingOpen;
    }

    private void SetFoldingClose() {
      GameObject go = Instantiate(this.foldingClose.gameObject);
      if (go == null) {
          return;
      }

      go.name = this.foldingClose.name;
      go.transform.SetParent(transform);
      go.transform.localScale = Vector3.one;
      go.transform.localPosition = Vector3.zero;

      SelectMusicFoldingView foldingClose = go.GetComponent<SelectMusicFoldingView>();
      if (foldingClose == null) {
          return;
      }

      this.foldingClose = foldingClose;
    }

    private void SetItem() {
      GameObject go = Instantiate(this.item.gameObject);
      if (go == null) {
        return;
      }

      go.name = this.item.name;
      go.transform.SetParent(transform);
      go.transform.localScale = Vector3.one;
      go.transform.localPosition = Vector3.zero;

      SelectMusicItemView item = go.GetComponent<SelectMusicItemView>();
      if (item == null) {
        return;
      }

      this.item = item;
    }

    private void SetItemStar() {
        GameObject go = Instantiate(itemStar.gameObject);
        if (go == null) {
            return;
        }

        go.name = itemStar.name;
        go.transform.SetParent(transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        SelectMusicStarItemView item = go.GetComponent<SelectMusicStarItemView>();
        if (item == null) {
            return;
        }

        this.itemStar = item;
    }
  }
}
