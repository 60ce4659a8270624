/*
 * Builds a music ranking popup with an album header and one MusicRankingItem row per
 * RankingItem.Params, creating rows lazily as the user scrolls rather than all at once. OnBuild
 * stores the params and callback, allocates an empty slot array, creates the first ten rows and
 * sizes the scrollable content. Update then reads the scroll offset every frame and calls
 * CreateRankingItems to fill further slots. lastCreateIndex marks where the next creation pass
 * starts, and each row's click comes back through itemClickedCallback together with the popup.
 */
using UnityEngine;
using System;
using com.quaretra.project.app.view.sub;
using Ext.Unity3D;

namespace com.quaretra.project.app.view.popup
{
    public class MusicRankingPopup : Popup
    {
        public new class Params : Popup.Params
        {
            public AlbumItemView.Params musicParam;
            public RankingItem.Params[] itemParams;
            public System.Action<MusicRankingPopup, GameObject> itemClickedCallback;
        }

        public enum EVENT {
            Item,
        }

        [SerializeField] private AlbumItemView album;
        [SerializeField] private Transform ranking;
        [SerializeField] private Color32 myColor;
        [SerializeField] private MusicRankingItem musicRankingItem;
        [SerializeField] private float startPosition = 183.0f;
        [SerializeField] private float itemSpace = 95.0f;
        [SerializeField] private float bottomPadding = 187.0f;
        
        private MusicRankingItem[] musicRankingItems;
        private RankingItem.Params[] itemParams;
        private Action<MusicRankingPopup, GameObject> itemClickedCallback;

        private int lastCreateIndex = 0;

        protected override void OnBuild()
        {
            base.OnBuild();

            var p = (MusicRankingPopup.Params)(paramBuffer);

            itemParams = p.itemParams;
            itemClickedCallback = p.itemClickedCallback;

            album.Refresh(p.musicParam, false);

            var musicRankingItemLength = itemParams.Length;
            
            musicRankingItems = new MusicRankingItem[musicRankingItemLength];
            
            CreateRankingItems(0, 10);
            
            
            // スクロールの調整
            var contentsHeight = startPosition + itemSpace * musicRankingItemLength + bottomPadding;
            // Height covers every row even if not yet created, e.g. 20 rows give 183 + 95 × 20 +
            // 187 = 2270; it is never set below the default height.
            ContentsHeight = contentsHeight < ContentsDefaultHeight ? ContentsDefaultHeight : contentsHeight;
            
            // 定期より背景のほうが小さい場合はスクロールできなくする
            scroller.enabled = contentsHeight > ContentsDefaultHeight;
        }

        public override void Show()
        {
            culler.enabled = true;
            transform.ShowTransform();
        }

        public override void Hide()
        {
            culler.enabled = false;
            transform.HideTransform();
        }

        private void CreateRankingItems(int index, int range = 1)
        {
            // Without a template, no rows are made and lastCreateIndex stays unchanged.
            if (musicRankingItem == null) {
                return;
            }

            // Clamped to the item count, so a request past the end creates only up to the last
            // row.
            int l = System.Math.Min(index + range, itemParams.Length);

            for (int i = lastCreateIndex; i < l; i++)
            {
                // Filled slots are skipped, so a pass that starts at a lower lastCreateIndex does
                // not rebuild rows.
                if (musicRankingItems[i] == null) {
                    var go = Instantiate(musicRankingItem.gameObject);
                    go.SetActive(false);
                    go.name = i.ToString();
                    go.transform.SetParent(ranking);
                    go.transform.localScale = Vector3.one;
                    // Rows stack downward by itemSpace, e.g. row 3 sits at y = -285.
                    go.transform.localPosition = new Vector3(0, i * -itemSpace, 0);
                    go.transform.localRotation = Quaternion.identity;

                    culler.Add(go.GetComponent<RectTransform>());
                    go.SetActive(true);

                    musicRankingItems[i] = go.GetComponent<MusicRankingItem>();
                    musicRankingItems[i].SetItem(itemParams[i], (GameObject itemGo) => {
                        if (itemClickedCallback != null) {
                            itemClickedCallback(this, itemGo);
                        }
                    });
                }
            }

            lastCreateIndex = l;
        }

        private void Update() {
            var scrollY = scroller.content.anchoredPosition.y;

            // Nothing more is created until the content has scrolled past 350; at scrollY 540,
            // itemY is 190 and itemIndex is 2, so rows up to index 12 are requested.
            var itemY = scrollY - 350.0f;

            if (0.0f <= itemY) {
                var itemIndex = (int)(itemY / itemSpace);

                CreateRankingItems(itemIndex + 10);
            }
        }
    }
}
