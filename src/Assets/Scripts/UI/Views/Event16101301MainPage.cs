/*
 * Event main page. On load it asks the server, in order, whether the quest period is open, then
 * fetches all facility buildings, then starts a request for the event currency counts and wires
 * the buttons. After that it checks for first access and, if so, opens the second description
 * popup before starting the page BGM. Facility data decides whether the smithy button can be
 * clicked. The currency counts arrive through a callback that fills both the labels and the fields
 * later passed to the shop context. Closing replays the BGM whose dispId is 1 from the user's
 * status list.
 */
namespace Quavibex
{
    using System;
    using System.Collections;
    using LWF;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using UniRx;

    public class Event16101301MainPageView : ViewBase
    {

        [SerializeField]
        private Button description1Button;

        [SerializeField]
        private Button description2Button;

        [SerializeField]
        private Event16101301TooltipButton shopButton;

        [SerializeField]
        private Event16101301TooltipButton smithyButton;

        [SerializeField]
        private Event16101301TooltipButton questButton;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private GameObject eventEndBg;

        [SerializeField]
        private Text stoneCountText;

        [SerializeField]
        private Text totalStoneCountText;


        /// <summary>
        /// Filled from GetAllBuildings in OnViewDidLoad; Initialized reads its smithy entry, so
        /// this must be set first.
        /// </summary>
        private Models.FacilityInfo m_facilityInfo;

        /// <summary>
        /// Event currency and its running total, written only by the CurrencyUpdate callback; both
        /// stay 0 until that callback has run.
        /// </summary>
        private long m_currency;

        private long m_totalCurrency;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            // The same response object is passed to all three CallWait calls, and each value is
            // read right after its own call.
            RpcService.Response responce = rpc.ObtainResponse();
            yield return rpc.CallWait(Quavibex.Commands.Event16101301.IsQuestPeriod(), responce);
            // A missing key reads as false, which shows the event-end background.
            var isPeriod = responce.result.dictionary.GetValue("is_period", false);

            this.eventEndBg.SetActive(!isPeriod);

            yield return rpc.CallWait(Quavibex.Commands.Facility.GetAllBuildings(), responce);
            this.m_facilityInfo = new Quavibex.Models.FacilityInfo(responce.result.dictionary);

            // Not awaited: CurrencyUpdate passes a callback to Call, and the labels are set inside
            // that callback.
            this.CurrencyUpdate();

            // Must follow GetAllBuildings, because Initialized reads m_facilityInfo.smithy.
            this.Initialized();
            
            yield return rpc.CallWait(Quavibex.Commands.Event16101301.IsFirstAccess(), responce);
            var isFirst = responce.result.dictionary.GetValue("is_first_access", false);

            // The popup is opened only when the server reports first access; its empty context
            // carries no close callback.
            if(isFirst)
            {
                SingletonComponent<ViewService>.Instance.AddModalView(new Event16101301Description2View.Context());
            }
            SingletonComponent<SoundService>.Instance.Play(BgmKeys.AutumnPage);

        }

        private void Initialized()
        {
            this.description1Button.OnClickAsObservable().Subscribe(_ => this.OnDescription1Button());
            this.description2Button.OnClickAsObservable().Subscribe(_ => this.OnDescription2Button());
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnClickCloseButton());
            this.shopButton.onClickEvent += this.OnShopButton;
            this.questButton.onClickEvent += this.OnQuestButton;

            // The smithy button is disabled when there is no smithy or when its current state is
            // the string "1". Only otherwise is the click handler attached.
            if (this.m_facilityInfo.smithy == null)
            {
                this.smithyButton.SetInteractable(false);
            }
            else if (this.m_facilityInfo.smithy.current.state == "1")
            {
                this.smithyButton.SetInteractable(false);
            }
            else
            {
                this.smithyButton.onClickEvent += this.OnSmithyButton;
            }

        }

        private void CurrencyUpdate()
        {
            RpcService rpc = SingletonComponent<RpcService>.Instance;
            rpc.Call(Quavibex.Commands.Event16101301.GetEventProgress(),
                delegate (JsonObject result)
                {
                    var dictionary = result.dictionary;

                    // A null dictionary leaves the previous counts and labels unchanged.
                    if(dictionary == null)
                    {
                        return;
                    }
                    // Missing keys fall back to 0.
                    this.m_currency = dictionary.GetValue("event_currency_counts", 0L);
                    this.m_totalCurrency = dictionary.GetValue("total_event_currency_counts", 0L);

                    this.stoneCountText.text = this.m_currency.ToString();
                    this.totalStoneCountText.text = this.m_totalCurrency.ToString();
                });
        }

        /// <summary>
        /// Used as the shop's close callback, so the counts are fetched again after the shop
        /// closes.
        /// </summary>
        private void CloseShopView()
        {
            this.CurrencyUpdate();
        }

        private void OnDescription1Button()
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new Event16101301Description1View.Context());
        }

        private void OnDescription2Button()
        {
            SingletonComponent<ViewService>.Instance.AddModalView(new Event16101301Description2View.Context());
        }

        private void OnShopButton()
        {
            // The shop receives the counts held at click time, which are still 0 if CurrencyUpdate
            // has not yet returned.
            Event161013ShopView.Context context = new Event161013ShopView.Context();
            context.onCloseEvent += this.CloseShopView;
            context.currency = this.m_currency;
            context.totallCurrency = this.m_totalCurrency;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        private void OnQuestButton()
        {
            // Opens the quest screen through ChangeView rather than as a modal. It is preselected
            // on part "6" with the part id type, tab 2 and no quest id.
            QuestView.SelectMemory selectMemory = new QuestView.SelectMemory();
            selectMemory.partId = "6";
            selectMemory.questId = null;
            selectMemory.selectIdType = (byte)QuestView.Constants.QuestIdTypePart;
            selectMemory.tabId = 2;
            QuestView.Context context = new QuestView.Context();
            context.memory = selectMemory;
            SingletonComponent<ViewService>.Instance.ChangeView(context);
        }

        private void OnSmithyButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new SmithyView.Context());
        }

        private void OnClickCloseButton()
        {
            // Searches the user's BGM status list for the first entry with dispId 1 and plays its
            // file. If none matches, no BGM is started before the page is removed.
            for (int i = 0; i < SingletonComponent<UserService>.Instance.status.bgmPlayerStatusList.Count; i++)
            {
                if (SingletonComponent<UserService>.Instance.status.bgmPlayerStatusList[i].dispId == 1)
                {
                    SingletonComponent<SoundService>.Instance.Play(SingletonComponent<UserService>.Instance.status.bgmPlayerStatusList[i].bgmFileName, string.Empty);
                    break;
                }
            }
            RemoveSelf();
        }
    }

}
