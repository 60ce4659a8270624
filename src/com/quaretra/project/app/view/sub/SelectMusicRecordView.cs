/*
 * Shows one record entry, the world record or the player's own, in a color picked by that kind. It
 * shows the profile face, nickname and score, plus a loading icon that spins between ShowLoading
 * and HideLoading.
 */
using Ext.String;
using Ext.Unity3D.Cdn;
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
  public class SelectMusicRecordView : View {
    public class Params {
      public bool isWorldRecord;
      public bool isLoading;
      public WWWFile.DownloadPath profilePath;
      public string nickname;
      public int score;
      public string noRecord;
    }

    [SerializeField]
    private Profile profile;
    [SerializeField]
    private Text nickname;
    [SerializeField]
    private Text score;
    [SerializeField]
    private Text noRecord;
    [SerializeField]
    private Image loading;

    [SerializeField]
    private Color32 worldRecordColor;
    [SerializeField]
    private Color32 myRecordColor;

    private float rotate;
    [SerializeField]
    private float rotateSpeed = 10f;

    private void Awake() {
      // Registers profile with the base View under the key "profile".
      AddView("profile",profile);
      if(loading != null) {
        loading.gameObject.SetActive(false);
      }
    }

    private void Update() {
      if(loading != null && loading.gameObject.activeSelf) {
        // The angle drops by rotateSpeed per frame, not per second, and wraps into 0..360; with
        // speed 10 it goes 0, 350, 340 and on.
        rotate -= rotateSpeed;
        if(rotate < 0) {
          rotate += 360;
        }
        Quaternion quaternion = Quaternion.identity;
        quaternion.eulerAngles = new Vector3(0,0,rotate);
        loading.transform.localRotation = quaternion;
      }
    }

    public void ShowLoading() {
      loading.gameObject.SetActive(true);
      Quaternion quaternion = Quaternion.identity;
      quaternion.eulerAngles = new Vector3(0, 0, 0);
      loading.transform.localRotation = quaternion;
      // Resets the stored angle so the spin restarts from the zero rotation just applied.
      rotate = 0;
    }

    public void HideLoading() {
      loading.gameObject.SetActive(false);
    }

    public void Refresh(Params p) {
      Color32 color = p.isWorldRecord ? worldRecordColor : myRecordColor;

      profile.UpdateFace(p.profilePath);
      profile.UpdateTierColor(color);

      nickname.text = p.nickname;
      nickname.color = color;

      // The score shows when it is positive or when there is no message; a zero score with a
      // message shows the message instead.
      if (0 < p.score || string.IsNullOrEmpty(p.noRecord)) {
        score.gameObject.SetActive(true);
        noRecord.gameObject.SetActive(false);
        score.text = p.score.ToCommaSeparatedStringI(3);
        score.color = color;
      }
      else {
        score.gameObject.SetActive(false);
        noRecord.gameObject.SetActive(true);
        noRecord.text = p.noRecord;
        noRecord.color = color;
      }
    }
  }
}
