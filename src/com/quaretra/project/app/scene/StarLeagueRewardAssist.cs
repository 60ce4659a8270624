/*
 * Opens a popup listing star league reward tiers, fills each row from
 * SuperstarLeagueRewardControl, and reports the pressed button through a callback. Open creates a
 * shared instance on first use and starts it; Start builds the popup parameters and a row-filling
 * callback, and the popup result goes to Complete. Close clears the shared instance.
 */
using UnityEngine;
using Ext.Unity3D;
using static Ext.Unity3D.Cdn.WWWFile;
using UnityEngine.UI;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.contents;
using com.quaretra.project.app.view;
using com.quaretra.project.app.view.popup;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.scene {
public class StarLeagueRewardAssist {
    /// <summary>
    /// Reused by every Open call until Close sets it back to null.
    /// </summary>
    private static StarLeagueRewardAssist Instance = null;

    private CompleteCallback completeCallback = null;

    public static void
    Open(CompleteCallback callback)
    {
        if (Instance == null) {
            Instance = new StarLeagueRewardAssist();
        }

        Instance.Start(callback);
    }

    public static void
    Close()
    {
        Instance = null;
    }

    private void
    Complete(bool isOk)
    {
        // The callback fires at most once per Start because it is cleared right after the call.
        if (completeCallback != null) {
            completeCallback(isOk);
        }
        completeCallback = null;
    }

    private void
    Start(CompleteCallback callback)
    {
    completeCallback = callback;

    StarLeagueRewardPopup.Params param = new StarLeagueRewardPopup.Params();
    param.icon       = LocaleControl.GetString(21700030);
    param.title      = LocaleControl.GetString(21700031);
    param.message    = LocaleControl.GetString(21700032);
    param.btnOkText  = LocaleControl.GetString(21700033);
    // The popup asks for one row per reward map entry; rows 0 to Count-1 are looked up by index.
    param.itemCount  = SuperstarLeagueRewardControl.Map.Count;
    param.createItemCallback = (Popup pop, int index, GameObject item) =>
        {
            var obj = item.FindComponent<RewardItems>("RewardItems");
            if (obj != null) {
                var reward = SuperstarLeagueRewardControl.Find((short)index);
                // If no reward matches the row index, the row is left as the prefab built it.
                if (reward != null) {
                    var param_i = new RewardItems.Params();
                    param_i.rankGradeMin  = reward.GradeMin; 
                    param_i.rankGradeMax  = reward.GradeMax;
                    param_i.rankRangeMin  = reward.RangeMin; 
                    param_i.rankRangeMax  = reward.RangeMax;
                    param_i.itemCount     = reward.GetItemCount();
                    // Icon paths and values are parallel arrays, so slot i of each belongs to the
                    // same reward item.
                    param_i.rewardIconPath= new DownloadPath[param_i.itemCount];
                    param_i.rewardValue   = new int[param_i.itemCount];
                    for (int i = 0; i < param_i.itemCount; ++i) {
                        param_i.rewardIconPath[i] = reward.GetIconPath(i);
                        param_i.rewardValue[i]    = reward.GetRewardValue(i);
                    }
                    obj.Refresh(param_i);
                }
            }
        };
    // Only the OK flag of the pressed button reaches the caller.
    ViewControl.OpenPopup("Custom/Popup_StarLeague_Reward", param, (Popup pop, Popup.Result btn) => {
        Complete(btn.isOk);
    }, null);
    }

    public delegate void            CompleteCallback        (bool isOk);
}
}
