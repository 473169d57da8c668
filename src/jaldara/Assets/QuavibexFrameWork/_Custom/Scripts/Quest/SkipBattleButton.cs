/*
 * Controls the skip-battle toggle on the quest screen. Setup shows up to two ruby markers and
 * applies the current lock state. Callers then raise or clear failure flags with SetCondition and
 * UnSetCondition. Those flags live in one bit mask, conditionType, and each change unchecks the
 * toggle and reruns CheckBattleButton, which either unlocks the toggle or greys it out and puts
 * the reason in the tooltip. Awake must run before Setup, because Awake builds the ruby array and
 * hooks the toggle, whose changes are forwarded to onSkipEvent.
 */
using Quavibex.Development;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class SkipBattleButton : MonoBehaviour
    {
        [SerializeField]
        private CheckBoxButton skipButton;

        [SerializeField]
        private DeckRiseRuby ruby1;

        [SerializeField]
        private DeckRiseRuby ruby2;

        [SerializeField]
        private ButtonScaleAnimation buttonAnimation;

        [SerializeField]
        private TooltipShowerExist tooltipShower;

        [SerializeField]
        private SkipBattleTooltipWindow tooltipWindow;

        [SerializeField]
        private Text needLevelText;

        [SerializeField]
        private Text labelText;

        [SerializeField]
        private Image[] grayOutImage;

        [SerializeField]
        private Material grayScaleMaterial;

        /// <summary>
        /// Number of the two ruby markers that Setup activates: 0 hides both, 1 shows only ruby1,
        /// and 2 or more shows both.
        /// </summary>
        private int needRubyCount;

        private int needLevel;
        private DeckRiseRuby[] rubyList;

        /// <summary>
        /// Bit mask of unmet conditions taken from Constants; 0 (ConditionOk) is the only value
        /// that unlocks the toggle.
        /// </summary>
        private int conditionType = 0;

        private bool isJewel = false;

        /// <summary>
        /// Starts as an empty lambda, so OnClickSkipButton can invoke it before anyone subscribes;
        /// it receives the new checked state.
        /// </summary>
        public System.Action<bool> onSkipEvent = (b) => { };

        /// <summary>
        /// Each failure flag is its own bit, so several can be set at once; ConditionMax is all
        /// three bits, 7, and UnSetCondition subtracts from it to build a clearing mask.
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// 成立
            /// </summary>
            public const int ConditionOk = 0;

            /// <summary>
            /// 紫玉足らない
            /// </summary>
            public const int ConditionJewel = (1 << 0);

            /// <summary>
            /// レベル足らない
            /// </summary>
            public const int ConditionLevel = (1 << 1);

            /// <summary>
            /// スコア足らない
            /// </summary>
            public const int ConditionScore = (1 << 2);

            /// <summary>
            /// Max
            /// </summary>
            public const int ConditionMax = ConditionJewel | ConditionLevel | ConditionScore;

            // メッセージ
            public const string ConditionMessageJewel = "紫玉が不足しております";
            public const string ConditionMessageLevel = "部隊Lv{0}以上の必要があります";
            public const string ConditionMessageScore = "評価「松」で討伐完了しておりません";
        }

        public bool IsSkip {
            get { return this.skipButton.Checked; }
        }

        void Awake()
        {
            needLevel = 0;
            isJewel = false;
            conditionType = Constants.ConditionOk;
            needRubyCount = 0;

            skipButton.OnCheckChanged = OnClickSkipButton;

            // Fixed two-slot array indexed by position in Setup and in the ruby loops, so ruby1 is
            // always slot 0.
            rubyList = new DeckRiseRuby[2] { ruby1, ruby2};
        }

        /// <summary>
        /// Does not touch conditionType, so flags set earlier survive; if any flag is still on,
        /// CheckBattleButton overwrites the white label and plain images set here.
        /// </summary>
        public void Setup(int rubyCount, int needLevel)
        {
            needRubyCount = rubyCount;

            this.needLevel = needLevel;

            labelText.color = Color.white;

            foreach (var image in grayOutImage)
            {
                image.material = null;
            }

            for (int i = 0; i < rubyList.Length; i++)
            {
                // Every marker gets Setup with its index, whether visible or not; only the first
                // needRubyCount are then activated, so the visible markers form a prefix of the
                // array.
                rubyList[i].Setup(i);

                if (i < needRubyCount)
                {
                    rubyList[i].gameObject.SetActive(true);
                }
                else
                {
                    rubyList[i].gameObject.SetActive(false);
                }
            }

            // チェック
            CheckBattleButton();
        }

        /// <summary>
        /// Restores a saved checked state only while no condition flag is set; it never unchecks.
        /// </summary>
        public void SetSaveData(bool isSave)
        {
            if (conditionType == Constants.ConditionOk && isSave)
            {
                skipButton.Checked = true;
            }
        }

        public void SetRuby()
        {
            isJewel = true;
            // Stops at the first inactive marker and relies on the prefix of active markers that
            // Setup leaves; e.g. with needRubyCount 1 only ruby1 is marked.
            for (int i = 0; i < rubyList.Length; i++)
            {
                if (rubyList[i].gameObject.activeSelf)
                {
                    rubyList[i].SetRuby();
                }
                else
                {
                    break;
                }
            }
        }

        public void UnSetRuby()
        {
            isJewel = false;
            for (int i = 0; i < rubyList.Length; i++)
            {
                if (rubyList[i].gameObject.activeSelf)
                {
                    rubyList[i].UnsetRuby();
                }
                else
                {
                    break;
                }
            }
        }

        public bool CheckJewel()
        {
            //紫玉の場合はチェックから外す
            return isJewel;
        }

        /// <summary>
        /// Acts only when none of the given bits is already set: with mask 1, SetCondition(2) gives
        /// 3, but SetCondition(3) does nothing because bit 1 overlaps. On a change the toggle is
        /// unchecked and the display refreshed.
        /// </summary>
        public void SetCondition(int conditionType)
        {
            // チェック対象でなければ
            if ((this.conditionType & conditionType) == Constants.ConditionOk)
            {
                // チェック対象にして
                this.conditionType |= conditionType;

                // スキップチェックを外す
                skipButton.Checked = false;

                // チェック
                CheckBattleButton();
            }
        }

        /// <summary>
        /// Acts only when all the given bits are set, then masks them off; e.g. with mask 3,
        /// UnSetCondition(2) computes 3 &amp; (7 - 2 = 5) = 1 and leaves only the jewel flag.
        /// </summary>
        public void UnSetCondition(int conditionType)
        {
            // 指定した条件がチェックに含まれていて
            if ((this.conditionType & conditionType) == conditionType)
            {
                // チェック対象から外して
                this.conditionType &= (Constants.ConditionMax - conditionType);

                // スキップチェックを外す
                skipButton.Checked = false;

                // チェック
                CheckBattleButton();
            }
        }

        /// <summary>
        /// Any nonzero mask locks and greys the toggle. The tooltip shows a single reason, in the
        /// order score, then level, then jewel, so mask 3 (jewel and level) shows the level text
        /// formatted with needLevel.
        /// </summary>
        private void CheckBattleButton()
        {
            // 条件が成立していたら
            if (conditionType == Constants.ConditionOk)
            {
                skipButton.Toggle.interactable = true;    // ボタンを発動可能にして
                buttonAnimation.SetButtonActive(false);
                tooltipShower.SetViewTutorial(false);

                foreach (var image in grayOutImage)
                {
                    image.material = null;
                }
                labelText.color = Color.white;
            }
            else // 成立してない場合
            {
                tooltipShower.SetViewTutorial(true);
                skipButton.Toggle.interactable = false;   // 不可能にし
                buttonAnimation.SetButtonActive(true);

                foreach (var image in grayOutImage)
                {
                    image.material = grayScaleMaterial;
                }
                labelText.color = Color.gray;
                // メッセージを変更
                // 条件に応じたメッセージを出し分ける
                if ((conditionType & Constants.ConditionScore) == Constants.ConditionScore)
                {
                    tooltipWindow.Setup(Constants.ConditionMessageScore);
                }
                else if ((conditionType & Constants.ConditionLevel) == Constants.ConditionLevel)
                {
                    tooltipWindow.Setup(string.Format(Constants.ConditionMessageLevel, needLevel.ToString()));
                }
                else if ((conditionType & Constants.ConditionJewel) == Constants.ConditionJewel)
                {
                    tooltipWindow.Setup(Constants.ConditionMessageJewel);
                }
            }
        }

        public int GetBattleButtonState()
        {
            return this.conditionType;
        }

        /// <summary>
        /// Wired in Awake as the toggle's change callback; it forwards the current checked state.
        /// </summary>
        private void OnClickSkipButton()
        {
            onSkipEvent(skipButton.Checked);
        }
    }
}
