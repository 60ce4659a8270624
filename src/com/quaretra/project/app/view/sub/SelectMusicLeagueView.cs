/*
 * Shows the league's remaining time, ranking and total score, and exposes the text fields for
 * callers to fill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.quaretra.project.app.view.sub {
  public class SelectMusicLeagueView : View {
    [SerializeField]
    private Text remainingTime;
    [SerializeField]
    private Text ranking;
    [SerializeField]
    private Text totalScore;

    public Text RemainingTime {
      get { return remainingTime; }
    }

    public Text Ranking {
      get { return ranking; }
    }

    public Text TotalScore {
      get { return totalScore; }
    }

    private void Start() {
    }

    public void UpdateRemainingTime(System.TimeSpan time) {
      // Each part is padded to two digits; for example, 1 day 2 h 3 min 4 s becomes "01:02:03:04".
      remainingTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", time.Days, time.Hours, time.Minutes, time.Seconds);
    }
  }
}
