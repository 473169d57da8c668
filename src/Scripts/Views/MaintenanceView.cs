/*
 * Shows the maintenance period, taken from the Context or, when that is null, fetched from
 * Engine.GetMaintenance, and fetches again whenever the frame button is tapped. OnViewDidAdd must
 * run first: it stores the context and keeps the scene's schedule text as a format template whose
 * {0} receives either the period or the pending message. A maintenance value of boolean false
 * means maintenance is over, and the view switches to MaintenanceEndView.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

#pragma warning disable 0649

namespace Quavibex
{
    public sealed class MaintenanceView : ViewBase
    {
        public class Context : ViewContext
        {
            // 任意メンテ情報
            public JsonObject Maintenance;
        }

        [SerializeField]
        private Button frame;

        [SerializeField]
        private Text schedule;

        [SerializeField]
        // メンテナンス期間
        private string termMessage = "{0} 〜 {1}";

        [SerializeField]
        // メンテナンス中で終了時間未定
        private string pendingMessage = "終了時間は未定です。";

        private string scheduleTextSrc;
        /// <summary>
        /// True while a fetch is running, so taps made during it start no second request.
        /// </summary>
        private bool loading = false;
        private Context context;

        public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
        {
            this.context = viewLoadEvent.GetContext<Context>();

            // シーンの定義を取得
            this.scheduleTextSrc = schedule.text;
            // Cleared so that the raw template is not shown before a schedule is set.
            schedule.text = string.Empty;
        }

        public override void OnViewDidChange()
        {
            if (this.context.Maintenance == null)
            {
                this.UpdateSchedule();
            }
            else
            {
                this.SetSchedule(this.context.Maintenance);
            }

            // 再取得
            this.frame.onClick.AddListener(() =>
            {
                this.UpdateSchedule();
            });
        }

        /// <summary>
        /// スケジュールを更新する
        /// </summary>
        private Coroutine UpdateSchedule()
        {
            return this.StartCoroutine(this.UpdateScheduleCoroutine());
        }

        private IEnumerator UpdateScheduleCoroutine()
        {
            if (this.loading)
            {
                yield break;
            }
            this.loading = true;

            // loading is cleared only after the coroutine returned by GetMaintenance has
            // completed.
            yield return SingletonComponent<Engine>.Instance.GetMaintenance((result) =>
            {
                this.SetSchedule(result);
            });
            this.loading = false;
        }

        private void SetSchedule(JsonObject maintenance)
        {
            int beginAt = 0;
            int endAt = 0;
            // A primitive false ends maintenance; true or null fall through to the period check.
            if (maintenance != null && maintenance.IsPrimitive && !(bool)maintenance)
            {
                SingletonComponent<ViewService>.Instance.ChangeView(new MaintenanceEndView.Context());
                return;
            }

            // Only a dictionary supplies times; any other shape leaves both at zero and shows the
            // pending message.
            if (maintenance != null && maintenance.IsDictionary)
            {
                beginAt = (int)maintenance["begin_at"];
                endAt = (int)maintenance["end_at"];
            }

            // 日時の定義があるかチェック
            if (beginAt <= 0 && endAt <= 0)
            {
                // 期間未定
                schedule.text = string.Format(this.scheduleTextSrc, this.pendingMessage);
            }
            else
            {
                // Reached when either end is positive, so begin_at 0 with a positive end_at still
                // shows a period; both ends go through TimeHelper.GetLocalTimeString.
                string term =
                    string.Format("{0} 〜 {1}",
                        Helpers.TimeHelper.GetLocalTimeString(beginAt),
                        Helpers.TimeHelper.GetLocalTimeString(endAt));
                schedule.text = string.Format(this.scheduleTextSrc, term);
            }
        }
    }
}
