/*
 * A single mission tile. Initialize stores the mission JSON and fills the text and icon.
 * SetReceivedBadge plays a sound and a badge pop, then hands the mission id to the caller's
 * callback. The pointer handlers read the stored JSON: hovering an incomplete mission shows a
 * tooltip, and clicking one jumps to the screen chosen by its "destination" code. Initialize must
 * run before any pointer event, because every handler indexes missionData.
 */
using Quavibex.Commands;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using Uween;

namespace Quavibex
{
    public class MissionPanel : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        private Button button;

        /// <summary>
        /// Returns the cached field when set. Otherwise it looks up the Button on this object each
        /// time.
        /// </summary>
        public Button Button
        {
            get { return button == null ? GetComponent<Button>() : button; }
        }


        /// <summary> ミッション </summary>
        [SerializeField]
        private Text mission;

        /// <summary> 進捗 </summary>
        [SerializeField]
        private Text progress;

        /// <summary> 数量 </summary>
        [SerializeField]
        private Text quantity;

        /// <summary> 報酬アイコン </summary>
        [SerializeField]
        private SwitchableImage prizeIcon;

        /// <summary> 達成アイコン </summary>
        [SerializeField]
        private GameObject achievementBackground;

        /// <summary> 達成アイコン </summary>
        [SerializeField]
        private Image achievementIcon;

        /// <summary> ツールチップ </summary>
        [SerializeField]
        private MissionPanelToolTip toolTip;

        /// <summary> ミッションデータ </summary>
        private JsonObject missionData;

        /// <summary> ミッション状況監視ストリーム </summary>
        private System.IDisposable stream;


        /// <summary>
        /// ミッション情報をセットする
        /// </summary>
        public void Initialize(JsonObject missionData, bool isReceived)
        {
            // Kept for the pointer handlers and SetReceivedBadge, which read it later.
            this.missionData = missionData;

            mission.text = missionData["description"].ToString().Replace(@"\n", "\n");
            // For example, a progress of 3 and a threshold of 5 displays "3/5".
            progress.text = string.Format("{0}/{1}", missionData["progress"], missionData["threshold"]);
            quantity.text = missionData["disp_word"];
            // The achievement background is shown only for missions already received. A new
            // receipt is revealed later by SetReceivedBadge.
            achievementBackground.SetActive(isReceived);

            // A non-empty "icon_id" is used as the texture key. Otherwise "prize_category" is
            // used.
            var iconId = !string.IsNullOrEmpty(missionData["icon_id"])
                             ? missionData["icon_id"]
                             : missionData["prize_category"];
            prizeIcon.ChangeTexture(iconId.ToString());

            // When the key matched no texture, the sprite is loaded as an item icon from
            // "icon_id".
            if (prizeIcon.Image.sprite == null)
            {
                prizeIcon.Image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetItemIconPath((long)missionData["icon_id"]), BundleCacheLevel.MIN);
            }
        }

        /// <summary>
        /// 受取バッジをセットする
        /// </summary>
        public void SetReceivedBadge(System.Action<int> callback)
        {
            // The sound is preloaded by the mission page on load.
            SingletonComponent<SoundService>.Instance.PlaySe("_10350001");

            achievementBackground.SetActive(true);
            // Starts at 2.5 times size so that the tween below shrinks it to normal size over 0.5
            // s with an ease-out.
            achievementIcon.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);

            TweenSXY.Add(achievementIcon.gameObject, 0.5f, Vector2.one)
                .EaseOutQuint()
                .Then(() =>
                {
                    // The mission id is passed only after the animation ends. The mission page
                    // uses it to find the matching prize.
                    callback((int) missionData["mission_id"]);
                });
        }
        #region IPointerEnterHandler member

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Completed missions show no tooltip.
            if (!missionData["completed"])
            {
                toolTip.Setup(missionData["tool_tip"].ToString());
            }
        }
        #endregion


        #region IPointerExitHandler member

        public void OnPointerExit(PointerEventData eventData)
        {
            // Hides the tooltip on every exit, whether or not it was shown.
            toolTip.gameObject.SetActive(false);
        }
        #endregion


        #region IPointerClickHandler member

        public void OnPointerClick(PointerEventData eventData)
        {
            // Completed missions do not navigate.
            if (missionData["completed"])
            {
                return;
            }

            // Each "destination" code maps to one screen. Codes 8 to 10 share the gacha view, and
            // 18 to 20 open the quest view on tabs 0, 1 and 2. Code 5 and unknown codes do
            // nothing.
            switch ((int) missionData["destination"])
            {
                case 1:
                    SingletonComponent<ViewService>.Instance.ChangeView(new FacilityView.Context());
                    break;
                case 2:
                    SingletonComponent<ViewService>.Instance.ChangeView(new PavilionView.Context());
                    break;
                case 3:
                    // The garden, smithy and strategy screens open only when their status object
                    // exists and its state is not "1". Otherwise the click is ignored.
                    if (null != SingletonComponent<UserService>.Instance.status.garden &&
                        "1" != SingletonComponent<UserService>.Instance.status.garden.state)
                    {
                        SingletonComponent<ViewService>.Instance.ChangeView(new GardenView.Context());
                    }
                    break;
                case 4:
                    if (null != SingletonComponent<UserService>.Instance.status.smithy &&
                        "1" != SingletonComponent<UserService>.Instance.status.smithy.state)
                    {
                        SingletonComponent<ViewService>.Instance.ChangeView(new SmithyView.Context());
                    }
                    break;
                case 5:
                    break;
                case 6:
                    if (null != SingletonComponent<UserService>.Instance.status.strategy &&
                        "1" != SingletonComponent<UserService>.Instance.status.strategy.state)
                    {
                        SingletonComponent<ViewService>.Instance.ChangeView(new StrategyView.Context());
                    }
                    break;
                case 7:
                    SingletonComponent<ViewService>.Instance.ChangeView(new WorshipView.Context());
                    break;
                case 8:
                case 9:
                case 10:
                    SingletonComponent<ViewService>.Instance.ChangeView(new GachaView.Context());
                    break;
                case 11:
                    SingletonComponent<ViewService>.Instance.ChangeView(new CollectionView.Context());
                    break;
                case 12:
                    SingletonComponent<ViewService>.Instance.ChangeView(new CardCollectionView.Context());
                    break;
                case 13:
                    SingletonComponent<ViewService>.Instance.ChangeView(new CardLoveView.Context());
                    break;
                case 14:
                    // Codes 14, 21 and 22 check their own opened flags, and the click is ignored
                    // while the flag is false.
                    if (SingletonComponent<UserService>.Instance.status.isCardGiftOpened)
                    {
                        SingletonComponent<ViewService>.Instance.ChangeView(new CardGiftSelectCardView.Context());
                    }
                    break;
                case 15:
                    SingletonComponent<ViewService>.Instance.ChangeView(new ScenarioCollectionView.Context());
                    break;
                case 16:
                    SingletonComponent<ViewService>.Instance.ChangeView(new FormationView.Context());
                    break;
                case 17:
                    SingletonComponent<ViewService>.Instance.ChangeView(new AllUnitView.Context());
                    break;
                case 18:
                    SingletonComponent<ViewService>.Instance.ChangeView(new QuestView.Context {memory = new QuestView.SelectMemory {
                        partId = "0",
                        questId = null,
                        selectIdType = 0,
                        tabId = 0 }});
                    break;
                case 19:
                    SingletonComponent<ViewService>.Instance.ChangeView(new QuestView.Context {memory = new QuestView.SelectMemory {
                        partId = "0",
                        questId = null,
                        selectIdType = 0,
                        tabId = 1 }});
                    break;
                case 20:
                    SingletonComponent<ViewService>.Instance.ChangeView(new QuestView.Context {memory = new QuestView.SelectMemory {
                        partId = "0",
                        questId = null,
                        selectIdType = 0,
                        tabId = 2 }});
                    break;
                case 21:
                    if (SingletonComponent<UserService>.Instance.status.isExpeditionOpened)
                    {
                        SingletonComponent<ViewService>.Instance.ChangeView(new QuestView.Context{eStartWindow = QuestView.StartWindowType.Expedition});
                    }
                    break;
                case 22:
                    if (SingletonComponent<UserService>.Instance.status.isCardQuestOpened)
                    {
                        SingletonComponent<ViewService>.Instance.ChangeView(new QuestView.Context{eStartWindow = QuestView.StartWindowType.Lore});
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
