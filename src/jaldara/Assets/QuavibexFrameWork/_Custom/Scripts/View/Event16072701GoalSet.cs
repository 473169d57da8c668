/*
 * Fills one mission row of the event goal list. SetupInfo copies a MissionChild into the gauge,
 * the description and the progress and threshold numbers. When the mission is completed, the
 * number display is replaced by an achievement icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 目標情報
    /// </summary>
    public class Event16072701GoalSet : MonoBehaviour
    {
        /// <summary>
        /// スライダー
        /// </summary>
        [SerializeField]
        Event16072701GoalGage gage;

        /// <summary>
        /// 名前テキスト
        /// </summary>
        [SerializeField]
        Text descriptionText;

        /// <summary>
        /// アチーブメントアイコンアイコン
        /// </summary>
        [SerializeField]
        GameObject achivementIcon;

        /// <summary>
        /// アチーブメント番号表示
        /// </summary>
        [SerializeField]
        GameObject achivementNum;

        /// <summary>
        /// 終了
        /// </summary>
        [SerializeField]
        Text thresholdText;

        /// <summary>
        /// 途中
        /// </summary>
        [SerializeField]
        Text progressText;

        //-----------------------

        /// <summary>
        /// 情報を設定する
        /// </summary>
        public void SetupInfo(Models.Event16072701.Mission.MissionChild missionInfo)
        {
            // The gauge takes progress divided by threshold, e.g. 3 of 10 gives a slider value of
            // 0.3.
            gage.SetVAlue(missionInfo.progress, missionInfo.threshold);

            descriptionText.text = missionInfo.description;

            // アチーブメントインリーズド
            achivementIcon.SetActive(missionInfo.completed);
            // The two objects are set to opposite states, so exactly one of them is active.
            achivementNum.SetActive(!missionInfo.completed);

            thresholdText.text = missionInfo.threshold.ToString();
            progressText.text = missionInfo.progress.ToString();
        }
    }
}
