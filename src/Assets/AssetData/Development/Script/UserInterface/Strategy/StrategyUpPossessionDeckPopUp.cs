/*
 * Shows a confirmation pop-up that spends magic to raise deck capacity, using a facility
 * building's strategy data. On load it keeps the context, reads the user's resource and status,
 * wires the inherited decision, buy and close buttons, and fills the labels. The decision button
 * sends an expand request. A non-null result opens a completion pop-up and updates the building's
 * strategy data. The caller hears back through onDecisionEvent once the completion pop-up closes,
 * or through onCloseEvent when this pop-up is closed directly.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    public class StrategyUpPossessionDeckPopUp : FacilityPurchasePopUpBase
    {
        [SerializeField]
        private Text needMagicText;
        [SerializeField]
        private Text beforeCapacityText;
        [SerializeField]
        private Text afterCapacityText;
        [SerializeField]
        private Text beforeHaveMagicText;
        [SerializeField]
        private Text afterHaveMagicText;

        [SerializeField]
        private UILWFPlayer arrow1Lwf;
        [SerializeField]
        private UILWFPlayer arrow2Lwf;

        private Models.FacilityBuilding info;
        private Models.UserResource userResource;
        private Models.UserStatus userStatus;
        /// <summary>
        /// Capacity increase handed to the completion pop-up; reset to 0 on load, then set from the
        /// building data in Setup.
        /// </summary>
        private int updateCapacity;

        private Context context;

        #region Context
        public class Context : ViewContext
        {
            public OnDecisionEvent onDecisionEvent;
            public OnCloseEvent onCloseEvent;
            public Models.FacilityBuilding data;
        }

        public delegate void OnCloseEvent();

        public delegate void OnDecisionEvent(Models.FacilityBuilding data);
        #endregion

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            updateCapacity = 0;

            var _context = viewLoadEvent.GetContext<Context>();

            context = _context;

            info = context.data;

            // Both are read once here; after the magic purchase pop-up closes, only the resource
            // is read again.
            userResource = SingletonComponent<UserService>.Instance.resource;
            userStatus = SingletonComponent<UserService>.Instance.status;

            decisionButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnDecisionClick();
            });

            buyButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnBuyClick();
            });

            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnCloseClick();
            });

            // The subscriptions are made here and not in Setup, because Setup runs again after a
            // purchase and would add another listener on each run.
            Setup();

            yield break;
        }

        private void Setup()
        {
            arrow1Lwf.Load(OnLoadLwfArror1Player);
            arrow2Lwf.Load(OnLoadLwfArror2Player);

            updateCapacity = info.strategyData.updateDeckCapacity;

            needMagicText.text = info.strategyData.needMagicExpandDeck.ToString();

            // Example: deckMax 20 and updateDeckCapacity 5 give a before label of 20 and an after
            // label of "25(+5)", with the increase in a colored rich-text tag.
            beforeCapacityText.text = userStatus.deckMax.ToString();

            afterCapacityText.text = string.Format("{0}(<color=#6C47FFFF>+{1}</color>)", (userStatus.deckMax + info.strategyData.updateDeckCapacity).ToString(), info.strategyData.updateDeckCapacity.ToString());

            // With magic 100 and a cost of 30 this reads "100(-30)".
            beforeHaveMagicText.text = string.Format("{0}(<color=red>-{1}</color>)", userResource.magic.ToString(), info.strategyData.needMagicExpandDeck.ToString());

            // Equal amounts still enable the decision: magic 30 against a cost of 30 shows 0 in
            // yellow. Magic 20 disables the button and shows a fixed red message in place of a
            // number.
            if (userResource.magic >= info.strategyData.needMagicExpandDeck)
            {
                decisionButton.interactable = true;

                afterHaveMagicText.color = Color.yellow;
                afterHaveMagicText.text = (userResource.magic - info.strategyData.needMagicExpandDeck).ToString();
            }
            else
            {
                decisionButton.interactable = false;

                afterHaveMagicText.color = Color.red;
                afterHaveMagicText.text = "不足しています";
            }
        }

        /// <summary>
        /// リクエストを飛ばす.
        /// </summary>
        /// <returns>The request.</returns>
        private IEnumerator CallRequest()
        {
            var _rpc = SingletonComponent<RpcService>.Instance;

            var _response = _rpc.ObtainResponse();

            var _request = Commands.Facility.ExpandDeckCapacity(info.strategyData.updateDeckCapacity);

            yield return _rpc.CallWait(_request, _response);

            // A null result opens no completion pop-up and leaves the building data unchanged.
            if (_response.result != null)
            {
                AnalysisJson(_response.result);
            }
        }

        /// <summary>
        /// レスポンスjsonを解析.
        /// </summary>
        /// <param name="jsonObj">Json object.</param>
        private void AnalysisJson(JsonObject jsonObj)
        {
            var _context = new FacilityExpandCompletionPopUp.Context();
            _context.data = info;
            _context.updateCapacity = updateCapacity;
            _context.expandType = FacilityExpandCompletionPopUp.ExpandType.Deck;

            // Closing the completion pop-up removes this pop-up and then reports to the caller.
            _context.onCloseEvent += OnClickCompleteCloseButton;

            SingletonComponent<ViewService>.Instance.AddModalView(_context);

            // The response dictionary updates the strategy data after the completion pop-up is
            // added, so the info passed on through onDecisionEvent carries the update.
            info.UpdateStrategy(jsonObj.dictionary);
        }

        protected override void OnDecisionClick()
        {
            StartCoroutine(CallRequest());
        }

        protected override void OnBuyClick()
        {
            var _context = new MagicView.Context();
            // When the purchase pop-up closes, labels and the decision button are recomputed
            // against the new magic amount.
            _context.onCloseEvent += OnClickBuyPopUpCloseButton;
            SingletonComponent<ViewService>.Instance.AddModalView(_context);
        }

        protected override void OnCloseClick()
        {
            // The pop-up is removed before the optional close callback runs.
            RemoveSelf(); 
            if (context.onCloseEvent == null)
            {
                return;
            }
            context.onCloseEvent();
        }

        protected override void OnClickBuyPopUpCloseButton()
        {
            userResource = SingletonComponent<UserService>.Instance.resource;
            Setup();
        }

        private void OnClickCompleteCloseButton()
        {
            RemoveSelf();

            if (context.onDecisionEvent == null)
            {
                return;
            }
            // The caller receives the building data as updated from the expand response.
            context.onDecisionEvent(info);
        }

        private void OnLoadLwfArror1Player(LWF.Movie movie)
        {

        }

        private void OnLoadLwfArror2Player(LWF.Movie movie)
        {

        }
    }
}
