/*
 * Tracks a row of owned jewel slots and four groups of rise buttons, and moves jewels one at a
 * time between the slots and a group. Setup lays the slots out from a QuestJewel model and hides
 * full jewels already spent on buttons or on battle skips. After that, button clicks, the SetSave
 * methods and ResetJewel shift jewels by pairing RemoveRuby or AddRuby on a slot with SetRuby or
 * UnsetRuby on a button. battleSkipCount carries jewels taken by RemoveHaveRubys into later calls
 * to Setup or UpdateJewel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;
using System.Linq;

namespace Quavibex
{
    public class DeckSelectJewel : MonoBehaviour
    {
        /// <summary>
        /// Raised by the buy button through OnBuyClick.
        /// </summary>
        public event System.Action onClickBuyEvent;
        /// <summary>
        /// Raised at the end of OnRiseRubyClick, after each move and also after a return move that
        /// found no empty slot.
        /// </summary>
        public event System.Action onClickRuby;

        [SerializeField]
        private Button buyButton = null;

        /// <summary>
        /// Owned jewel slots in display order. Setup fills slot i from jewel i of the model and
        /// locks every slot past the model's jewel count.
        /// </summary>
        [SerializeField]
        private DeckRubyImage[] haveRubys = null;

        /// <summary>
        /// Each of the four groups is wired by RiseRubySetup. A group's buttons are filled from the
        /// front and emptied from the back, whichever index was clicked.
        /// </summary>
        [SerializeField]
        private DeckRiseRubyButton[] riseMoneyRubys = null;

        [SerializeField]
        private DeckRiseRubyButton[] riseExpRubys = null;

        [SerializeField]
        private DeckRiseRubyButton[] riseGetRubys = null;

        [SerializeField]
        private DeckRiseRubyButton[] riseSortieRubys = null;

        [SerializeField]
        private Text needJewelWarningText = null;

        [SerializeField]
        private Text jewelMaxWarningText = null;

        public DeckRiseRubyButton[] RiseMoneyRubys { get { return riseMoneyRubys; } }
        public DeckRiseRubyButton[] RiseExpRubys { get { return riseExpRubys; } }
        public DeckRiseRubyButton[] RiseGetRubys { get { return riseGetRubys; } }
        public DeckRiseRubyButton[] RiseSortieRubys { get { return riseSortieRubys; } }

        private Quavibex.Models.QuestJewel jewelData;

        /// <summary>
        /// Recomputed at the end of every Setup and read through GetJewelMaxFlag.
        /// </summary>
        private bool isMaxJewel = false;

        /// <summary>
        /// Jewels taken by RemoveHaveRubys minus those given back by AddHaveRubys. Setup hides this
        /// many extra full jewels so a refresh does not show them again.
        /// </summary>
        private int battleSkipCount = 0;

        private void Awake()
        {
            // ??鯉數の垢ū
            battleSkipCount = 0;

            // 括荒局芦の垟孳
            isMaxJewel = false;

            // Runs from Awake so each button gets its handlers wired once.
            Initialization();
        }

        private void Initialization()
        {
            buyButton.OnClickAsObservable().Subscribe(_ => { OnBuyClick(); });

            RiseRubySetup(riseMoneyRubys);
            RiseRubySetup(riseExpRubys);
            RiseRubySetup(riseGetRubys);
            RiseRubySetup(riseSortieRubys);
        }

        private void RiseRubySetup(DeckRiseRubyButton[] riseRubys)
        {
            if (riseRubys == null) return;

            // The closure captures this group's array, so OnRiseRubyClick knows which group to
            // fill or empty. One delegate is shared by every button in the group.
            System.Action<int, bool> onClickRubyButton = (int index, bool setRubyFlag) =>
            {
                OnRiseRubyClick(riseRubys, index, setRubyFlag);
            };

            for (int i = 0; i < riseRubys.Length; ++i)
            {
                // Event登録
                riseRubys[i].onClickEvent += onClickRubyButton;

                riseRubys[i].Setup(i);
            }
        }

        /// <summary>
        /// 局芦の撹孔楕軍鯉
        /// </summary>
        /// <param name="jewel"></param>
        /// <param name="setSortieJewel"></param>
        public void Setup(Quavibex.Models.QuestJewel jewel, Quavibex.Models.QuestStage questStage = null, bool setSortieJewel = false)
        {
            // A null model is replaced by one built over a null JsonDictionary, so the rest of
            // Setup and later calls still have a jewelData to read.
            if (jewel == null)
            {
                jewelData = new Quavibex.Models.QuestJewel(new JsonDictionary(null));
            }
            else
            {
                jewelData = jewel;
            }

            // 塚鯉數
            int setRubyCount = GetTotalSetJewelCount() + battleSkipCount;

            // ??撹孔数
            int haveRubyCount = jewelData.jewels.Count;

            // Stays true only while every owned jewel is full, so it also stays true when there
            // are no jewels. The warning at the end additionally needs the jewel count to reach
            // the slot count.
            bool isJewelMax = true;

            int removeCount = 0;

            // Walks from the last slot down, so hidden full jewels come from the highest indices
            // first. Example: 5 slots, 4 full jewels, 2 jewels on buttons and battleSkipCount 0
            // give setRubyCount 2. Slot 4 is locked, slots 3 and 2 are set up and then hidden, and
            // slots 1 and 0 stay shown.
            for (int i = haveRubys.Length - 1; i >= 0; --i)
            {
                if (i < haveRubyCount)
                {
                    // ??撹孔楕軍鯉
                    haveRubys[i].Setup(i, jewelData.jewels[i]);

                    // A jewel that is not full clears the max flag and is never hidden by this
                    // loop.
                    if (jewelData.jewels[i].status != (int)Quavibex.Models.QuestJewel.Constants.JewelTypeFull)
                    {
                        isJewelMax = false;
                    }
                    else
                    {
                        if (removeCount < setRubyCount)
                        {
                            haveRubys[i].RemoveRuby();

                            removeCount++;
                        }
                    }
                }
                else
                {
                    // 血緩棋

                    Quavibex.Models.QuestJewel.Jewel lockJewel = new Quavibex.Models.QuestJewel.Jewel();
                    // A slot beyond the model's jewel count gets a placeholder jewel with status
                    // JewelTypeNon at its own position.
                    lockJewel.position = i;
                    lockJewel.status = (int)Quavibex.Models.QuestJewel.Constants.JewelTypeNon;

                    // Setup
                    haveRubys[i].Setup(i, lockJewel);
                }
            }

            // 兆儂鯉の垟孳
            if (questStage != null)
            {
                // Only the first needQuestBet sortie buttons stay active. Without a questStage the
                // sortie group is left as it was.
                for (int i = 0; i < riseSortieRubys.Length; ++i)
                {
                    // 兆儂繍侭鯉數の禰指
                    riseSortieRubys[i].gameObject.SetActive(i < questStage.needQuestBet);
                }

                // 兆儂繍侭數?
                if (setSortieJewel)
                {
                    // When every jewel is full, hiding starts from the last owned jewel, otherwise
                    // one index lower. Example: 5 full jewels and needQuestBet 2 hide slots 4 and
                    // 3. With one jewel not full, slots 3 and 2 are hidden instead.
                    int removeJewelCount = isJewelMax ? haveRubyCount : haveRubyCount - 1;
                    for (int i = 0; i < questStage.needQuestBet; i++)
                    {
                        riseSortieRubys[i].Setup(i);
                        // A sortie button is filled only when the jewel at the same index exists
                        // and is full. Otherwise it keeps the state Setup(i) gave it.
                        if (jewelData.jewels.Count <= i || jewelData.jewels[i].status != (int)Quavibex.Models.QuestJewel.Constants.JewelTypeFull)
                        {
                            continue;
                        }
                        riseSortieRubys[i].SetRuby();
                        // 撹孔楕嶷
                        haveRubys[(removeJewelCount) - (1 + i)].RemoveRuby();
                    }
                }
            }

            // Jewel垢ū
            // スQuestJewel.??Jewelズから垢ū?
            if (haveRubyCount >= haveRubys.Length && isJewelMax)
            {
                // The warning shows and the buy button is disabled only when the slot count is
                // reached and every jewel is full.
                jewelMaxWarningText.enabled = true;
                buyButton.interactable = false;

                isMaxJewel = true;
            }
            else
            {
                jewelMaxWarningText.enabled = false;
                buyButton.interactable = true;
                isMaxJewel = false;
            }
        }

        /// <summary>
        /// Ī査用局芦撹孔楕軍鯉
        /// </summary>
        /// <param name="jewel"></param>
        public void UpdateJewel(Quavibex.Models.QuestJewel jewel)
        {
            // Leaves questStage null, so the sortie group's visibility and contents are not
            // touched. battleSkipCount still applies.
            Setup(jewel);
        }

        /// <summary>
        /// 魂垟鯉の垟
        /// </summary>
        public void ResetJewel()
        {
            // 塚鯉鯉數?
            int setRubyCount = GetTotalSetJewelCount();

            // 魂垟鯉の垟核??
            for (int i = 0; i < haveRubys.Length; ++i)
            {
                // The button total is read before the groups are unset below. That many empty
                // slots, lowest index first, then get their jewel back. battleSkipCount is left
                // unchanged.
                if (setRubyCount <= 0) break;
                if (!haveRubys[i].GetSetRuby())
                {
                    haveRubys[i].AddRuby();
                    setRubyCount--;
                }
            }

            ResetJewel(riseMoneyRubys);
            ResetJewel(riseExpRubys);
            ResetJewel(riseGetRubys);
            ResetJewel(riseSortieRubys);
        }

        private void ResetJewel(DeckRiseRubyButton[] riseRubys)
        {
            if (riseRubys == null) return;
            foreach (var ruby in riseRubys)
            {
                ruby.UnsetRuby();
            }
        }

        /// <summary>
        /// ??の孀鷏鯉聞咎を譜棋
        /// </summary>
        /// <returns></returns>
        private bool RemoveHaveRuby()
        {
            // Takes the highest-index slot that still holds its jewel. Returns false when none is
            // left, which lets a caller refuse the move.
            var removeHaveRuby = haveRubys.LastOrDefault(i => i.GetSetRuby());
            if (removeHaveRuby != null)
            {
                removeHaveRuby.RemoveRuby();
            }
            return removeHaveRuby != null;
        }

        /// <summary>
        /// ??の孀鷏鯉聞咎を毛棋
        /// </summary>
        /// <returns></returns>
        public bool RemoveHaveRubys(int count)
        {
            bool result = false;

            // All or nothing: set slots are gathered from the last index down and removed only if
            // enough were found, each adding one to battleSkipCount. Example: count 2 with only
            // slot 0 set returns false and changes nothing.
            List<DeckRubyImage> removeJewels = new List<DeckRubyImage>();
            // ??鯉鯉數?
            for (int i = haveRubys.Length - 1; i >= 0; --i)
            {
                if (haveRubys[i].GetSetRuby())
                {
                    removeJewels.Add(haveRubys[i]);
                    // 晩軒した?
                    if (count <= removeJewels.Count)
                        break;
                }
            }

            // 芦鯉數?
            if (removeJewels.Count >= count)
            {
                result = true;

                // 芦鯉の嶷
                foreach (DeckRubyImage jewel in removeJewels)
                {
                    jewel.RemoveRuby();

                    battleSkipCount++;
                }
            }

            return result;
        }

        /// <summary>
        /// ??の輝紗質⇧鯉聞咎を頚棋
        /// </summary>
        /// <returns></returns>
        private bool AddHoveRuby()
        {
            // Refills the lowest-index empty slot, and returns false when every slot is already
            // set.
            var addHaveRuby = haveRubys.FirstOrDefault(i => !i.GetSetRuby());
            if (addHaveRuby != null)
            {
                addHaveRuby.AddRuby();
            }
            return addHaveRuby != null;
        }

        public bool AddHaveRubys(int count)
        {
            bool result = false;

            // Gathers at most count empty slots from the lowest index and fills them only if count
            // were found, subtracting one from battleSkipCount for each. A count of 0 gathers
            // nothing and returns true.
            List<DeckRubyImage> addJewels = new List<DeckRubyImage>();
            // ??鯉鯉數?
            for (int i = 0; i < haveRubys.Length; ++i)
            {
                if (!haveRubys[i].GetSetRuby())
                {
                    // 晩軒した?
                    if (count <= addJewels.Count)
                        break;

                    addJewels.Add(haveRubys[i]);
                }
            }

            // 芦鯉數?
            if (addJewels.Count >= count)
            {
                result = true;

                // 芦鯉の嶷
                foreach (DeckRubyImage jewel in addJewels)
                {
                    jewel.AddRuby();

                    battleSkipCount--;
                }
            }

            return result;
        }

        /// <summary>
        /// 塚鯉數を蛍誓
        /// </summary>
        /// <returns></returns>
        public int GetTotalSetJewelCount()
        {
            // A null group counts as zero through GetSetJewel.
            return GetSetJewel(riseMoneyRubys) + GetSetJewel(riseExpRubys) + GetSetJewel(riseGetRubys) + GetSetJewel(riseSortieRubys);
        }
        public int GetSetJewel(DeckRiseRubyButton[] rubys)
        {
            if (rubys == null) return 0;
            return rubys.Count(i => i.GetSetRuby());
        }

        /// <summary>
        /// 鯉鯉が鯉りない匯背の?
        /// </summary>
        /// <param name="isMessage"></param>
        public void SetNeedJewelWarningMessage(bool isMessage)
        {
            needJewelWarningText.enabled = isMessage;
        }

        /// <summary>
        /// 鯉鯉括荒の?
        /// </summary>
        /// <returns></returns>
        public bool GetJewelMaxFlag()
        {
            return isMaxJewel;
        }

        /// <summary>
        /// 塚鯉數
        /// </summary>
        /// <returns></returns>
        public int GetUseJewel()
        {
            // Counts slots that still show their jewel, whereas GetTotalSetJewelCount counts
            // jewels placed on buttons.
            int useJewelCount = 0;

            foreach (var rubyImg in haveRubys)
            {
                if (rubyImg.GetSetRuby()) useJewelCount++;
            }

            return useJewelCount;
        }

        public void SetSaveJewelEvent(int needRubyCount)
        {
            // 魂垟鯉の垟核?
            ResetJewel();

            // 鯉鯉のSET(? 撹孔楕箔鐚
            int i = 0;
            for (i = 0; i < needRubyCount; i++)
            {
                // Indices past the sortie group's length are skipped, while the removal loop below
                // still runs needRubyCount times. Each RemoveHaveRuby does nothing once no slot is
                // set.
                if (riseSortieRubys.Length > i)
                {
                    riseSortieRubys[i].SetRuby();
                }
            }

            // ??の孀鷏鯉聞咎を譜棋(? 撹孔楕箔鐚
            i = 0;
            for (i = 0; i < needRubyCount; i++)
            {
                RemoveHaveRuby();
            }
        }

        /// <summary>
        /// Restores a saved layout. It resets, fills the first moneyRubyCount, expRubyCount and
        /// getRubyCount buttons of their groups, then takes the sum of the three from the highest
        /// set slots. Example: 1, 2 and 0 fill one money and two exp buttons and empty the last
        /// three set slots.
        /// </summary>
        public void SetSaveJewel(int moneyRubyCount, int expRubyCount, int getRubyCount)
        {
            // 魂垟鯉の垟核?
            ResetJewel();
            int i = 0;

            // 撹孔楕のSET警?
            i = 0;
            for (i = 0; i < moneyRubyCount; i++)
            {
                if (riseMoneyRubys.Length > i)
                {
                    riseMoneyRubys[i].SetRuby();
                }
            }
            // 鯉鯉のSET(? 撹孔楕犬齢
            i = 0;
            for (i = 0; i < expRubyCount; i++)
            {
                if (riseExpRubys.Length > i)
                {
                    riseExpRubys[i].SetRuby();
                }
            }
            // 鯉鯉のSET(?? 撹孔楕報離
            i = 0;
            for (i = 0; i < getRubyCount; i++)
            {
                if (riseGetRubys.Length > i)
                {
                    riseGetRubys[i].SetRuby();
                }
            }

            // ??の孀鷏鯉聞咎を譜棋(? 
            i = 0;
            for (i = 0; i < moneyRubyCount + expRubyCount + getRubyCount; i++)
            {
                RemoveHaveRuby();
            }
        }

        /// <summary>
        /// With setRubyFlag true, a jewel moves back: the lowest empty slot is refilled, and only
        /// if that works is the group's last set button unset. With it false, the highest set slot
        /// is emptied first, and if there is none the method returns before any event fires. The
        /// clicked index is not used.
        /// </summary>
        private void OnRiseRubyClick(DeckRiseRubyButton[] riseRubys, int index, bool setRubyFlag)
        {
            if (setRubyFlag)
            {
                // 撹孔楕頚棋
                if (AddHoveRuby())
                {
                    var removeRuby = riseRubys.LastOrDefault(i => i.GetSetRuby());
                    if (removeRuby != null)
                    {
                        removeRuby.UnsetRuby();
                    }
                }
            }
            else
            {
                // 撹孔楕減棋
                if (!RemoveHaveRuby()) return;

                var addRuby = riseRubys.FirstOrDefault(i => !i.GetSetRuby());
                if (addRuby != null)
                {
                    addRuby.SetRuby();
                }
            }

            if (onClickRuby != null) onClickRuby();

            // The tutorial checkpoint is advanced after every click that gets this far.
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();//チュートリアル進行
        }

        private void OnBuyClick()
        {
            if (onClickBuyEvent != null) onClickBuyEvent();
        }

        private void OnJewelMaxJewelWarningConfirmClick()
        {
        }
    }
}
