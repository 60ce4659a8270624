/*
 * Shows an album star item in one of three states chosen by the sign of dayInterval: zero shows
 * today's album, negative the regular album, positive a lock view. Each Refresh leaves only one of
 * the three visible.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;

namespace com.quaretra.project.app.view.sub {
public class SelectMusicStarItemView : com.quaretra.project.app.view.View {

        [SerializeField]
        private RectTransform contentsBaseTransform;

        [SerializeField]
        private AlbumStarItemView albumToday;

        [SerializeField]
        private AlbumStarItemView album;

        [SerializeField]
        private AlbumLockView lockView;

        [SerializeField]
        private RectTransform reflectionTransform;

        [SerializeField]
        private Button changeMusic;

        public Button ChangeButton { get { return changeMusic; } }

        /// <summary>
        /// itemParams is read in every branch, so it must be set. dayInterval matters only by its
        /// sign.
        /// </summary>
        public class Params {
            public int dayInterval;
            public WWWFile.DownloadPath albumPath;
            public AlbumStarItemView.Params itemParams;
        }

        public void Refresh(Params p) {
            if (p.dayInterval == 0) {
                albumToday.Active();
                albumToday.Refresh(p.itemParams, true);
                album.Inactive();
                lockView.gameObject.SetActive(false);
            } else if (p.dayInterval < 0) {
                albumToday.Inactive();
                album.Active();
                album.Refresh(p.itemParams,true);
                lockView.gameObject.SetActive(false);
            } else {
                albumToday.Inactive();
                album.Inactive();

                AlbumLockView.Params lockParams = new AlbumLockView.Params();
                // The lock shows a one-based day: item index 0 reads as day 1.
                lockParams.day = p.itemParams.index + 1;
                lockParams.addScore = p.itemParams.addScore;
                lockView.gameObject.SetActive(true);
                lockView.Refresh(lockParams);
            }
        }
}
}
