/*
 * Drives the screen that chooses between quest, expedition and lore modes before QuestView opens.
 * On load it starts the map music and wires the three mode buttons to open QuestView with the
 * matching start window. It enables two of those buttons from user status, then waits on the
 * expedition list request to decide whether to show the expedition alert badge. Next it spawns one
 * QuestSelectEventBadge per event badge entry meant for this screen. Finally it wires the return
 * and back buttons to the home view.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavibex.Models;
using Quavibex.Commands;
using UniRx;

namespace Quavibex
{
    public class QuestSelectView : ViewBase
    {
        public class Context : ViewContext { }

        [SerializeField]
        private Button questButton;

        [SerializeField]
        private Button expeditionButton;

        [SerializeField]
        private Button loreButton;

        [SerializeField]
        private UILWFPlayer expeditionInformationBadge;

        [SerializeField]
        private HomeButtonSub returnButton;

        [SerializeField]
        private Button backButton;

        [SerializeField]
        private GameObject eventBadgeBase;

        [SerializeField]
        private QuestSelectEventBadge eventBadgePrefab;

        [SerializeField]
        private EventPointsManager eventPointsManager;

        private QuestExpedition questExpedition;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var soundServiceInstance = SoundService.Instance;
            soundServiceInstance.Play(BgmKeys.Map, string.Empty);

            // These subscriptions are made before the RPC wait below, so the buttons already
            // respond while the expedition list is loading.
            questButton.OnClickAsObservable().Subscribe(_ => ChangeQuestView(QuestView.StartWindowType.Quest));
            expeditionButton.OnClickAsObservable().Subscribe(_ => ChangeQuestView(QuestView.StartWindowType.Expedition));
            loreButton.OnClickAsObservable().Subscribe(_ => ChangeQuestView(QuestView.StartWindowType.Lore));

            var userService = UserService.Instance;
            // The lore and expedition buttons can't be clicked until the matching user status flag
            // is true. The quest button's interactable state is not changed here.
            this.loreButton.interactable = userService.status.isCardQuestOpened;
            expeditionButton.interactable = userService.status.isExpeditionOpened;

            var rpc = RpcService.Instance;
            var response = rpc.ObtainResponse();
            yield return rpc.CallWait(Expedition.GetExpeditionList(), response);
            this.questExpedition = new QuestExpedition(response.result.dictionary);


            // 探索画面　期限切れ　アイコン表示を分岐
            if (this.questExpedition.status.Any(b => b.state == 2))
            {
                // The alert badge LWF is loaded only when some expedition has state 2; otherwise
                // it is not loaded in this view. The render handler clears itself on its first
                // call, so SetRayCast(false) runs once, after the first frame is drawn.
                this.expeditionInformationBadge.Load((_movie) =>
                {
                    this.expeditionInformationBadge.CurrentMovie.lwf._root.AddEventHandler("render", (movie) =>
                    {
                        // 一応一回で止める
                        movie.lwf._root.ClearEventHandler("render");

                        this.expeditionInformationBadge.SetRayCast(false);
                    });
                });
            }

            // イベント等の時に表示するマスターバッジを作成
            for (int i = 0; i < SingletonComponent<UserService>.Instance.status.eventBadges.Count; i++)
            {
                // タブの種類　クエスト画面のタブが 3
                if (SingletonComponent<UserService>.Instance.status.eventBadges[i].viewId == 3)
                {
                    // Each entry with viewId 3 gets its own badge instance under eventBadgeBase.
                    // Setup runs after parenting, so the localPosition it sets is relative to
                    // eventBadgeBase.
                    var badga = GameObject.Instantiate(this.eventBadgePrefab);
                    badga.transform.SetParent(eventBadgeBase.transform, false);
                    badga.Setup(
                        SingletonComponent<UserService>.Instance.status.eventBadges[i].generalId1,
                        SingletonComponent<UserService>.Instance.status.eventBadges[i].setId);
                }
            }

            // The shared return button and the back button both lead to the same home view
            // transition.
            returnButton.onClickEvent += OnClickReturnButton;
            backButton.OnClickAsObservable().Subscribe(_ => OnClickReturnButton());
            returnButton.Setup();
            eventPointsManager.Setup();
        }

        private void ChangeQuestView(QuestView.StartWindowType startWindow)
        {
            // Setting memory to null makes QuestView start without a remembered selection. The
            // tutorial checkpoint is reported after the view change is requested.
            SingletonComponent<ViewService>.Instance.ChangeView(new QuestView.Context() { eStartWindow = startWindow, memory = null });
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }

        private void OnClickReturnButton()
        {
            SingletonComponent<ViewService>.Instance.ChangeView(new HomeView.Context());
        }
    }
}
