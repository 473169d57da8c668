/*
 * Shows the affinity between one card and each partner: the card on the left, the current partner
 * on the right, the affinity value and the story entries for that pair. OnViewDidLoad fills the
 * left side and fetches the love list over RPC. Initialize then builds the lists and picks the
 * starting pair, SubscribeStream wires the controls, and the LWF movie starts loading. Paging by
 * button or flick moves pos through currentList with wraparound, and SetupStories rebuilds the
 * right side, the value and the stories. OnUpdateByMailBox refetches the cards and the love list
 * and runs Initialize again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Quavibex.Commands;
using Quavibex.Models;
using LWF;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 卍キャラクター伝承画面
    /// </summary>
    public class CardLoveDetailView : ViewBase
    {
        [SerializeField] private CardLoveDetailInfo leftSide;
        [SerializeField] private CardLoveDetailInfo rightSide;
        [SerializeField] private CheckBoxButton checkButton;
        [SerializeField] private Text quavibexdo;
        [SerializeField] private GameObject storyBlock;
        [SerializeField] private GameObject storyContainer;
        [SerializeField] private CardLoveDetailStory cardLoveStoryPrefab;
        [SerializeField] private Button characterPagerLeft;
        [SerializeField] private Button characterPagerRight;
        [SerializeField] private Text characterCountText;
        [SerializeField] private Button backButton;
        [SerializeField] private UILWFPlayer loveLwfPlayer;

        [SerializeField]
        private FlickHandler flick;

        /// <summary>
        /// Set true after the affinity LWF movie first renders; the animation methods wait or do
        /// nothing until then.
        /// </summary>
        private bool m_isLoad;
        /// <summary>
        /// The card being viewed; its card_id is skipped when looking for the partner.
        /// </summary>
        private JsonObject card;
        private JsonCollection cards;
        private List<JsonObject> hasQuestList;
        /// <summary>
        /// Holds the whole fetched collection with no filter and is used when the checkbox is off.
        /// </summary>
        private List<JsonObject> hasNotQuestList;
        /// <summary>
        /// Either hasQuestList or hasNotQuestList; pos indexes into it.
        /// </summary>
        private List<JsonObject> currentList;
        /// <summary>
        /// Index of the shown pair in currentList; reset to 0 when the list switches.
        /// </summary>
        private int pos;

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var responce = rpc.ObtainResponse();
            var context = viewLoadEvent.GetContext<Context>();
            card = context.card;
            cards = context.cards;
            leftSide.Setup(card);

            // The left side is filled before the request, so it shows while waiting. A primitive
            // result counts as failure, shows an error and stops loading.
            yield return rpc.CallWait(CardLove.GetLoveList((int)card["card_id"]), responce);
            if (responce.result.IsPrimitive)
            {
                SingletonComponent<ErrorService>.Instance.ShowError(-1, "英傑の取得に失敗しました。");
                yield break;
            }
            Initialize(responce.result.collection, context.partnerId);
            SubscribeStream();

            // Its callback hooks the render event that sets m_isLoad.
            loveLwfPlayer.Load(OnLoadLwfPlayer);

        }

        private void Initialize(JsonCollection characterStoriesList, JsonObject partnerId = null)
        {
            // Only entries with has_quest equal to 1 go into the default, checked list.
            hasQuestList = characterStoriesList.FindAll(i => ((int) i["has_quest"] == 1));
            hasNotQuestList = characterStoriesList;
            currentList = hasQuestList;
            checkButton.Checked = true;

            // With a partner given, pos becomes the entry pairing this card with partnerId in
            // either id order. Without one, pos keeps its current value.
            if (partnerId != null)
            {
                pos = currentList.FindIndex(i => 
                {
                    return i["card_id_1"].ToString() == card["card_id"].ToString() && i["card_id_2"].ToString() == partnerId.ToString()
                            || i["card_id_2"].ToString() == card["card_id"].ToString() && i["card_id_1"].ToString() == partnerId.ToString();
                });
            }
            SetupStories();
            flick.SetLister(OnFlick);
        }

        public void OnUpdateByMailBox()
        {
            // Runs as a coroutine so the two RPC calls can be awaited in order.
            StartCoroutine(_OnUpdateByMailBox());
        }

        private IEnumerator _OnUpdateByMailBox()
        {
            var rpc = SingletonComponent<RpcService>.Instance;
            var responce = rpc.ObtainResponse();
            // The cards are refetched first, so the partner lookups in SetupStories search the
            // updated list.
            yield return rpc.CallWait(CardBox.GetCardsAll(false), responce);
            if (responce.result.IsPrimitive)
            {
                SingletonComponent<ErrorService>.Instance.ShowError(-1, "英傑の取得に失敗しました。");
                yield break;
            }
            cards = responce.result.collection;
            yield return rpc.CallWait(CardLove.GetLoveList((int)card["card_id"]), responce);
            if (responce.result.IsPrimitive)
            {
                SingletonComponent<ErrorService>.Instance.ShowError(-1, "英傑の取得に失敗しました。");
                yield break;
            }
            // No partnerId is passed, so pos carries over into the rebuilt lists, while
            // currentList goes back to the quest-only list with the box checked.
            Initialize(responce.result.collection);
        }

        private void SubscribeStream()
        {
            // The Where filters drop pager clicks on an empty list, so GetPrevCard and GetNextCard
            // never index an empty list.
            characterPagerLeft.OnClickAsObservable().Where(_ => 0 < currentList.Count)
                .Subscribe(_ =>
                {
                    // The right side is filled from the returned card, then SetupStories fills it
                    // again from pos along with everything else.
                    rightSide.Setup(GetPrevCard());
                    SetupStories();
                });

            characterPagerRight.OnClickAsObservable().Where(_ => 0 < currentList.Count)
                .Subscribe(_ =>
                {
                    rightSide.Setup(GetNextCard());
                    SetupStories();
                });

            // Every frame, the pager and count visibility is recomputed from the size of
            // currentList, so a single-entry list hides them even after SetupStories showed them.
            this.UpdateAsObservable().Subscribe(_ =>
            {
                characterPagerLeft.gameObject.SetActive(1 < currentList.Count);
                characterPagerRight.gameObject.SetActive(1 < currentList.Count);
                characterCountText.gameObject.SetActive(1 < currentList.Count);
            });

            // Switching lists resets pos to 0 so it is in range for the new list, then relabels
            // the checkbox and redraws.
            checkButton.OnCheckChanged = () =>
            {
                pos = 0;
                currentList = checkButton.Checked ? hasQuestList : hasNotQuestList;
                checkButton.Text.text = "卍傑伝承　" + (checkButton.Checked ? "有" : "無");
                SetupStories();
            };

            backButton.OnClickAsObservable().Subscribe(_ => RemoveSelf());
        }

        private JsonObject GetPrevCard()
        {
            // Wraps from the first entry to the last: with 3 entries pos goes 0, 2, 1, 0.
            pos = pos == 0 ? currentList.Count-1 : pos-1;
            var partner = currentList[pos];
            // The partner is the first card whose id matches either id of the pair and is not the
            // viewed card.
            return cards.Find(i => i["card_id"].ToString() != card["card_id"].ToString()
                && (i["card_id"].ToString() == partner["card_id_1"].ToString() || i["card_id"].ToString() == partner["card_id_2"].ToString()));
        }

        private JsonObject GetNextCard()
        {
            // Wraps from the last entry back to 0.
            pos = pos == currentList.Count-1 ? 0 : pos+1;
            var partner = currentList[pos];
            return cards.Find(i => i["card_id"].ToString() != card["card_id"].ToString() 
                && (i["card_id"].ToString() == partner["card_id_1"].ToString() || i["card_id"].ToString() == partner["card_id_2"].ToString()));
        }
        /// <summary>
        /// ストーリー情報のセットアップと相手の情報をセット
        /// </summary>
        private void SetupStories()
        {
            // An empty list hides the story block and the right side and skips the rest.
            if (currentList.Count == 0)
            {
                storyBlock.SetActive(false);
                rightSide.SetActive(false);
                return;
            }

            storyBlock.SetActive(true);
            rightSide.SetActive(true);

            if (1 < currentList.Count)
            {
                characterPagerLeft.gameObject.SetActive(true);
                characterPagerRight.gameObject.SetActive(true);
                characterCountText.gameObject.SetActive(true);
                // The count is shown 1-based: pos 0 of 4 entries reads 1/4.
                characterCountText.text = "英傑数 " + (pos + 1) + "/" + currentList.Count;
            }

            var c = currentList[pos];

            // 相手の情報をセット
            JsonObject partnerInfo = null;
            // Scans all cards, and a later match replaces an earlier one. The last matching card
            // other than the viewed one becomes the partner, and partnerInfo stays null if none
            // matches.
            for (int i=0; i<cards.Count; i++)
            {
                if (cards[i]["card_id"].ToString() != card["card_id"].ToString())
                {
                    partnerInfo = (cards[i]["card_id"].ToString() == c["card_id_1"].ToString() || cards[i]["card_id"].ToString() == c["card_id_2"].ToString())
                        ? cards[i] : partnerInfo;
                }
            }
            rightSide.Setup(partnerInfo);

            var love = c == null ? 0 : (int) c["card_love"];
            quavibexdo.text = love.ToString();
            // Below 50 the animation stops; at 50 or more a coroutine starts that waits for the
            // movie to load.
            if (love < 50)
            {
                StopLoveAnimation();
            }
            else
            {
                StartCoroutine(PlayLoveAnimation());
            }

            // 既存データを削除
            foreach (Transform child in storyContainer.transform)
            {
                Destroy(child.gameObject);
            }

            if (c != null && (bool)c["has_quest"])
            {
                var col = (JsonCollection)c["quest_list"];
                col.ForEach(story =>
                {
                    var it = Instantiate(cardLoveStoryPrefab);
                    it.transform.SetParent(storyContainer.transform);
                    it.transform.localPosition = Vector3.zero;
                    it.transform.localScale = Vector3.one;
                    it.transform.SetAsLastSibling();
                    // Each entry gets the partner's card_id so its click can open the talk view
                    // for this pair.
                    it.Setup(story, card, cards, partnerInfo["card_id"]);
                });
            }
        }

        /// <summary>
        /// 卍傑度が50以上の場合に卍にエフェクトを付ける処理
        /// </summary>
        private IEnumerator PlayLoveAnimation()
        {
            // Polls every 0.2 seconds until the movie's first render has set m_isLoad.
            while (!m_isLoad)
            {
                yield return new WaitForSeconds(0.2f);
            }
            // Switches to additive blending, then plays the "roop" label.
            loveLwfPlayer.OnSetBlendMode("add");
            loveLwfPlayer.GotoAndPlay("roop");
        }

        private void StopLoveAnimation()
        {
            // Before the movie loads there is nothing to stop, so this returns early.
            if (!m_isLoad)
                return;
            loveLwfPlayer.GotoAndStop("normal");
        }

        private void OnLoadLwfPlayer(Movie movie)
        {
            // The handler clears itself on the first render, so m_isLoad is set from a single
            // event.
            loveLwfPlayer.CurrentMovie.lwf._root.AddEventHandler("render", moviePlayer =>
            {
                moviePlayer.lwf._root.ClearEventHandler("render");
                m_isLoad = true;
            });
        }

        private void OnFlick(FlickHandler.Param param)
        {
            if (currentList.Count == 0) return;

            // A left flick moves to the next pair and a right flick to the previous one, using a
            // 30 threshold. The two checks are separate ifs, not an else chain.
            if (FlickHandler.isLeft(param, 30.0f))
            {
                rightSide.Setup(GetNextCard());
                SetupStories();
            }

            if (FlickHandler.isRight(param, 30.0f))
            {
                rightSide.Setup(GetPrevCard());
                SetupStories();
            }
        }

        /// <summary>
        /// Data from the opener: the viewed card, an optional partner id to start on, and the card
        /// list used to find partners.
        /// </summary>
        public class Context : ViewContext
        {
            public JsonObject card;
            public JsonObject partnerId;
            public JsonCollection cards;
        }

    }

}
