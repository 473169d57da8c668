/*
 * Runs a character talk screen as a small state machine driven by scene. A single dropped card
 * first gets a timed reveal: a chain of tweens plays a drop effect, particles and a rarity sound,
 * then fades the character in over 13 frame steps before showing its drop message. A card pair
 * instead shows both characters at once, with a background chosen by window type and a love value
 * display. In both cases each press of the next button shows the next queued message and voice.
 * Once the queue is empty, the view moves through optional love-up and quest-open popups, whose
 * close callbacks advance it again, and then removes itself.
 */
namespace Quavibex {
    using System.Collections;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    public class DailyTalkView : ViewBase
    {
        private static class Constants
        {
            /// <summary>
            /// Local x positions of the left and right characters in a pair; a single character
            /// sits at the origin.
            /// </summary>
            public const float CharaLeftX = -275f;
            public const float CharaRightX = 305f;

            //動作シーン
            public const int SceneInit = 0;       //初期状態
            /// <summary>
            /// These values, after SceneInit, are the steps of scene and are taken strictly in
            /// ascending order; CheckScene skips a step by incrementing and calling itself.
            /// </summary>
            public const int SceneTalk = 1;       //メッセージ表示
            public const int SceneLoveUp = 2;     //親愛度UP
            public const int SceneLoveOpen = 3;   //絆クエスト開放
            public const int SceneEnd = 4;        //終了

            /// <summary>
            /// Frames per second used to turn frame counts into seconds for the reveal timers, e.g.
            /// 7 frames = 7/30 ≈ 0.23 s.
            /// </summary>
            public const int FlashFrameRate = 30;
        }

        //会話種類
        public enum TalkType
        {
            /// <summary>
            /// Single shows one dropped card with a reveal, and Double shows a card pair along with
            /// love changes.
            /// </summary>
            Single,  //単体
            Double   //カードペア
        }

        //演出ウィンドウ
        public enum WindowType
        {
            /// <summary>
            /// Picks the background and, for Single, which NEXT animation is used; Quest keeps the
            /// background already set on the image.
            /// </summary>
            Quest,   //クエスト
            Expedition, // 遠征
            Pavilion,      //親愛度
            Smithy,       //鍛冶
            Garden        //四阿
        }

        //コンテキスト
        public class Context : ViewContext
        {
            //個別会話で必要
            public Quavibex.Models.DropCard dropCard;
            //親愛度で必要
            public Quavibex.Models.Love love;
            /// <summary>
            /// Called from OnViewWillRemove, if set, when the view is being removed.
            /// </summary>
            public OnClickColse onClickClose;
            /// <summary>
            /// Selects the flow in Setup: Single reads dropCard, and Double reads love.
            /// </summary>
            public TalkType    eTalkType;
            public WindowType  eWinType;
        }

        //閉じる処理
        public delegate void OnClickColse();

        //会話用
        private class TalkData
        {
            public DailyTalkCharacter talkChara;  //メッセージを喋るキャラ
            public string message;                //会話メッセージ
            public long voiceKey;                 //会話ボイスキー
            public long cardId;                   //カードID
        }

        [SerializeField]
        private DailyTalkCharacter character1;
        [SerializeField]
        private DailyTalkCharacter character2;
        [SerializeField]
        private DailyMessageFrame messageFrame;
        [SerializeField]
        private GameObject loveObject;      //親愛度欄
        [SerializeField]
        private Text loveText;              //親愛度値
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private UILWFPlayer loveLwfPlayer;  // おしゃれLove演出

        [SerializeField]
        private RawImage backGroundImage;   // 背景
        [SerializeField]
        private Texture expeditionTexture;  // 遠征背景
        [SerializeField]
        private Texture pavilionTexture;    // 四阿背景
        [SerializeField]
        private Texture smithyTexture;      // 鍛冶背景
        [SerializeField]
        private Texture gardenTexture;      // ガーデン背景

        [SerializeField]
        private UILWFPlayer questCharDropNextAnimePlayer; // 名動詞ドロップ時 「NEXT」表示演出
        [SerializeField]
        private UILWFPlayer expeditionCharDropNextAnimePlayer; // 名動詞ドロップ時 「NEXT」表示演出

        [SerializeField]
        private UILWFPlayer charDropEffectAllPlayer;      // 名動詞ドロップ時演出

        [SerializeField]
        private GameObject particle1;
        [SerializeField]
        private GameObject particle2;

        /// <summary>
        /// Queue of messages still to show. Each talk step shows and removes the head, and the
        /// Single reveal reads the head's card id before that happens.
        /// </summary>
        private List<TalkData> talkCharas;
        private List<DailyTalkCharacter> m_loadCharList;
        private Quavibex.Models.Love love;
        private Quavibex.Models.DropCard dropCard;
        private TalkType eTalkType = TalkType.Single;
        private WindowType eWinType = WindowType.Quest;
        private Context context;
        /// <summary>
        /// The current step, one of the Constants scene values.
        /// </summary>
        private int scene;
        /// <summary>
        /// Set when the love LWF movie first renders; PlayLoveAnimation and StopLoveAnimation check
        /// it.
        /// </summary>
        private bool isLoad;
        /// <summary>
        /// Set when the quest or expedition NEXT movie first renders; PlayCharDropNextAnime waits
        /// for it.
        /// </summary>
        private bool isNextAnimeLoad;
        /// <summary>
        /// Set when the drop effect movie first renders; PlaycharDropEffectAllAnime waits for it.
        /// </summary>
        private bool isEffectAll;
        /// <summary>
        /// Counts the 1/13 alpha steps applied to character1's tint during the reveal.
        /// </summary>
        private int m_setCharClearCount;

        //初期処理

        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            // Both flows start from SceneInit; Double advances past it at the end of Setup, Single
            // at the end of the reveal.
            scene = Constants.SceneInit;
            // The context must be a DailyTalkView.Context, since its fields are read straight
            // away.
            this.context = viewLoadEvent.Context as DailyTalkView.Context;

            love = context.love;
            dropCard = context.dropCard;
            eTalkType = context.eTalkType;
            eWinType = context.eWinType;

            // Clicks only act while scene is SceneTalk; see OnNextClick.
            nextButton.OnClickAsObservable().Subscribe(_ => OnNextClick());

            yield return Setup();
        }

        /// <summary>
        /// Runs the caller's close callback from the context, if one was given, whenever the view
        /// is removed.
        /// </summary>
        public override void OnViewWillRemove()
        {
            if (context.onClickClose != null)
            {
                context.onClickClose();
            }
        }

        //初期設定
        private IEnumerator Setup()
        {
            // Starts loading the love movie for both flows; OnLoadLwfPlayer sets isLoad once it
            // first renders.
            loveLwfPlayer.Load(OnLoadLwfPlayer);
            talkCharas = new List<TalkData>();

            isNextAnimeLoad = false;
            isEffectAll = false;

            // The child particle systems are stopped up front so they only play when
            // QuestResultSceen2 starts them; every child must carry a ParticleSystem.
            foreach (Transform iconGo in particle1.transform)
            {
                iconGo.GetComponent<ParticleSystem>().Stop();
            }

            foreach (Transform iconGo in particle2.transform)
            {
                iconGo.GetComponent<ParticleSystem>().Stop();
            }

            switch (eTalkType)
            {
                //単体処理
                case TalkType.Single:
                    // Only Quest and Expedition load a NEXT movie, and only Expedition swaps the
                    // background.
                    if (eWinType == WindowType.Quest)
                    {
                        questCharDropNextAnimePlayer.Load(OnLoadQuestCharDropLwfPlayer);
                    }
                    else if (eWinType == WindowType.Expedition)
                    {
                        backGroundImage.texture = expeditionTexture;
                        expeditionCharDropNextAnimePlayer.Load(OnLoadExpeditionCharDropLwfPlayer);
                    }

                    // Resets the reveal step counter so the 13 tint steps go from 1/13 up to 1.
                    m_setCharClearCount = 0;
                    charDropEffectAllPlayer.Load(OnLoadCharDropEffectAllPlayerLwfPlayer);

                    //親愛度非表示
                    loveObject.SetActive(false);

                    //キャラクター情報

                    var singleData = new TalkData();

                    character1.gameObject.SetActive(true);
                    // A single card stands centred, and character2 is hidden.
                    character1.transform.localPosition = Vector3.zero;
                    character2.gameObject.SetActive(false);

                    // Waits for the card's character to be built before its name and tint are
                    // used.
                    yield return character1.Setup(dropCard.card);

                    singleData.talkChara = character1;
                    singleData.message = dropCard.dropMessage;
                    singleData.voiceKey = 10060011;
                    singleData.cardId = dropCard.card.cardId;

                    talkCharas.Add(singleData);

                    // The character starts fully transparent; the reveal chain raises the tint
                    // back to opaque.
                    Color frameColor = new Color(1, 1, 1, 0);
                    character1.GetUiCharacter().Tint = frameColor;

                    // Runs alongside the timers below: it waits until the NEXT movie has rendered
                    // once, then plays it.
                    StartCoroutine(PlayCharDropNextAnime());


                    // The message frame stays hidden until QuestResultSceen16, so no message shows
                    // before the reveal ends.
                    messageFrame.gameObject.SetActive(false);

                    // The reveal chain begins after 1.6 s. Scene is still SceneInit, so the next
                    // button does nothing until the chain ends.
                    Uween.TweenNull.Add(gameObject, 1.6f)
                                   .Then(QuestResultSceen1);

                    break;
                case TalkType.Double:
                    // Garden, Pavilion and Smithy each pick a background; other window types keep
                    // the current one.
                    if (eWinType == WindowType.Garden)
                    {
                        backGroundImage.texture = gardenTexture;
                    }
                    else if (eWinType == WindowType.Pavilion)
                    {
                        backGroundImage.texture = pavilionTexture;
                    }
                    else if (eWinType == WindowType.Smithy)
                    {
                        backGroundImage.texture = smithyTexture;
                    }

                    //親愛度用
                    loveObject.SetActive(true);

                    // A love value of 50 or more loops the love movie; below 50 it is held on its
                    // normal frame. The text below shows the value before this talk's gain, e.g.
                    // cardLove 55 with addValue 5 shows 50.
                    if (love.cardLove < 50)
                    {
                        // 絆に届かない場合は止める
                        StopLoveAnimation();
                    }
                    else
                    {
                        // 絆に届く場合はずっと再生したい
                        StartCoroutine(PlayLoveAnimation());
                    }
                    //親愛度設定⇒演出動作後に値を動かす。
                    loveText.text = (love.cardLove - love.addValue).ToString();

                    //キャラクター情報
                    var doubleData1 = new TalkData();
                    var doubleData2 = new TalkData();

                    character1.gameObject.SetActive(true);
                    character2.gameObject.SetActive(true);

                    // The pair stands on the left and right positions from Constants.
                    character1.transform.localPosition = new Vector3(Constants.CharaLeftX, 0, 0);
                    character2.transform.localPosition = new Vector3(Constants.CharaRightX, 0, 0);

                    // Both characters are set up in turn before their names are queued.
                    yield return character1.Setup(love.card1);
                    yield return character2.Setup(love.card2);

                    doubleData1.talkChara = character1;
                    doubleData1.message = love.message1;
                    doubleData1.voiceKey = love.voiceKey1;
                    doubleData1.cardId = love.card1.cardId;

                    doubleData2.talkChara = character2;
                    doubleData2.message = love.message2;
                    doubleData2.voiceKey = love.voiceKey2;
                    doubleData2.cardId = love.card2.cardId;

                    // Queued left then right, so character1 speaks first.
                    talkCharas.Add(doubleData1);
                    talkCharas.Add(doubleData2);

                    // Pair talks skip the reveal and go straight to SceneTalk, which shows the
                    // first message now.
                    scene++;
                    CheckScene();

                    break;
            }

        }

        /// <summary>
        /// Acts on the current scene: it shows one queued message, opens a popup or removes the
        /// view. When a step has nothing to do, it increments scene and calls itself, so several
        /// empty steps pass in one call. Steps that open a popup stop here and resume from the
        /// popup's close callback.
        /// </summary>
        private void CheckScene()
        {
            bool isNext = false;

            switch (scene)
            {
                case Constants.SceneInit:
                    isNext = true;
                    break;
                case Constants.SceneTalk:
                    //会話終了
                    if (talkCharas.Count > 0)
                    {
                        // Takes the head of the queue, shows its name and message, plays its voice
                        // by card id and key, then removes it, so each call consumes exactly one
                        // message.
                        string name = talkCharas[0].talkChara.GetName();
                        string message = talkCharas[0].message;

                        messageFrame.SetMessage(name, message);
                        messageFrame.StartMessage();
                        SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(talkCharas[0].cardId, talkCharas[0].voiceKey);
                        talkCharas.RemoveAt(0);
                    }
                    else
                    {
                        // With the queue empty, the view moves on to the love-up step within this
                        // same call.
                        isNext = true;
                    }
                    break;
                case Constants.SceneLoveUp:
                    //親愛度UP
                    if (eTalkType == TalkType.Double)
                    {
                        // Only a positive addValue opens the love-up popup; OnCloseClick then
                        // moves on to SceneLoveOpen. Single talks always skip this step.
                        if (love.addValue > 0)
                        {
                            PavilionLoveUpPopUp.Context loveCtx = new PavilionLoveUpPopUp.Context();

                            loveCtx.onCloseEvent += OnCloseClick;
                            loveCtx.love = love;

                            SingletonComponent<ViewService>.Instance.AddView(loveCtx);
                        }
                        else
                        {
                            isNext = true;
                        }
                    }
                    else
                    {
                        isNext = true;
                    }
                    break;
                case Constants.SceneLoveOpen:
                    //クエスト開放
                    if (eTalkType == TalkType.Double)
                    {
                        // Only a positive questOpened count opens the quest-open popup;
                        // OnOpenCloseClick then moves on to SceneEnd. Single talks always skip
                        // this step.
                        if (love.questOpened > 0)
                        {
                            OpenLovePopUp.Context openCtx = new OpenLovePopUp.Context();

                            openCtx.onClickClose += OnOpenCloseClick;
                            openCtx.love = love;

                            SingletonComponent<ViewService>.Instance.AddView(openCtx);
                        }
                        else
                        {
                            isNext = true;
                        }
                    }
                    else
                    {
                        isNext = true;
                    }
                    break;
                // Removes the view and returns, so the chain of recursive calls ends here.
                case Constants.SceneEnd:
                    //終了処理
                    RemoveSelf();
                    return;
            }

            if (isNext)
            {
                scene++;
                CheckScene();
            }
        }

        //ループ用パターンが3つ限定とのことなので、normalの変化系では対応出来ない。
        private IEnumerator PlayLoveAnimation()
        {
            // Polls every 0.2 s until the love movie has rendered once, then loops the "roop"
            // label with additive blending.
            while (!isLoad)
            {
                yield return new WaitForSeconds(0.2f);
            }

            loveLwfPlayer.OnSetBlendMode("add");
            loveLwfPlayer.GotoAndPlay("roop");
        }

        /// <summary>
        /// Waits the same way for the NEXT movie, then shows and plays the player that matches the
        /// window type.
        /// </summary>
        private IEnumerator PlayCharDropNextAnime()
        {
            while (!isNextAnimeLoad)
            {
                yield return new WaitForSeconds(0.2f);
            }

            if (eWinType == WindowType.Quest)
            {
                questCharDropNextAnimePlayer.gameObject.SetActive(true);
                questCharDropNextAnimePlayer.Play();
            }
            else if (eWinType == WindowType.Expedition)
            {
                expeditionCharDropNextAnimePlayer.gameObject.SetActive(true);
                expeditionCharDropNextAnimePlayer.Play();
            }
        }

        /// <summary>
        /// Waits the same way for the drop effect movie, then shows and plays it.
        /// </summary>
        private IEnumerator PlaycharDropEffectAllAnime()
        {
            while (!isEffectAll)
            {
                yield return new WaitForSeconds(0.2f);
            }

            charDropEffectAllPlayer.gameObject.SetActive(true);
            charDropEffectAllPlayer.Play();
        }

        private void StopLoveAnimation()
        {
            // Does nothing if the love movie hasn't rendered yet; Setup calls this right after
            // starting the load.
            if (!this.isLoad)
            {
                return;
            }
            loveLwfPlayer.GotoAndStop("normal");
        }

        /// <summary>
        /// Only the talk step reacts to the button; presses during the reveal or while a popup is
        /// open are ignored.
        /// </summary>
        public void OnNextClick()
        {
            switch (scene)
            {
                case Constants.SceneTalk:
                    // Each press shows the next message, or moves past the talk once the queue is
                    // empty.
                    CheckScene();
                    // チュートリアル付近で送っているので、このタイミングに置いとく
                    SingletonComponent<TutorialService>.Instance.OnCheckPoint();
                    break;
            }
        }

        //親愛度UP画面クローズ
        private void OnCloseClick()
        {
            // Closing the love-up popup continues with the quest-open step.
            scene++;
            CheckScene();
        }

        //絆クエスト開放画面クローズ
        private void OnOpenCloseClick()
        {
            // Closing the quest-open popup continues with SceneEnd, which removes the view.
            scene++;
            CheckScene();
        }

        private void OnLoadLwfPlayer(LWF.Movie movie)
        {
            // Adds a one-shot render handler that clears itself on the first render and marks the
            // movie ready.
            loveLwfPlayer.CurrentMovie.lwf._root.AddEventHandler("render", (m) =>
            {
                m.lwf._root.ClearEventHandler("render");
                this.isLoad = true;
            });
        }

        private void OnLoadQuestCharDropLwfPlayer(LWF.Movie movie)
        {
            // Adds the same one-shot render hook; the NEXT player is then stopped and hidden until
            // PlayCharDropNextAnime plays it.
            questCharDropNextAnimePlayer.CurrentMovie.lwf._root.AddEventHandler("render", (m) =>
            {
                m.lwf._root.ClearEventHandler("render");
                this.isNextAnimeLoad = true;
                questCharDropNextAnimePlayer.Stop();
                questCharDropNextAnimePlayer.gameObject.SetActive(false);
            });
        }
        private void OnLoadExpeditionCharDropLwfPlayer(LWF.Movie movie)
        {
            expeditionCharDropNextAnimePlayer.CurrentMovie.lwf._root.AddEventHandler("render", (m) =>
            {
                m.lwf._root.ClearEventHandler("render");
                this.isNextAnimeLoad = true;
                expeditionCharDropNextAnimePlayer.Stop();
                expeditionCharDropNextAnimePlayer.gameObject.SetActive(false);
            });
        }

        private void OnLoadCharDropEffectAllPlayerLwfPlayer(LWF.Movie movie)
        {
            // Adds the same one-shot render hook; the drop effect player is then stopped and
            // hidden until QuestResultSceen1 starts it.
            charDropEffectAllPlayer.CurrentMovie.lwf._root.AddEventHandler("render", (m) =>
            {
                m.lwf._root.ClearEventHandler("render");
                this.isEffectAll = true;
                charDropEffectAllPlayer.Stop();
                charDropEffectAllPlayer.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Raises character1's tint alpha by one step of 1/13; after the 13 calls from
        /// QuestResultSceen3 to QuestResultSceen15 it reaches 13/13 = 1.
        /// </summary>
        private void ChengeChildCharClear()
        {
            m_setCharClearCount++;
            Color frameColor = new Color(1, 1, 1, (1.0f / 13) * m_setCharClearCount);
            character1.GetUiCharacter().Tint = frameColor;
        }

        /// <summary>
        /// First reveal step: it starts waiting for and playing the drop effect, then continues
        /// after 7 frames, about 0.23 s.
        /// </summary>
        private void QuestResultSceen1()
        {
            StartCoroutine(PlaycharDropEffectAllAnime());

            Uween.TweenNull.Add(gameObject, 7.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen2);
        }

        private void QuestResultSceen2()
        {
            // Hides the NEXT animation for the window type.
            if (eWinType == WindowType.Quest)
            {
                questCharDropNextAnimePlayer.gameObject.SetActive(false);
            }
            else if (eWinType == WindowType.Expedition)
            {
                expeditionCharDropNextAnimePlayer.gameObject.SetActive(false);
            }

            // Reads the rarity from the queued card's id, which is still at the head because the
            // talk step hasn't consumed it yet.
            CardHelper.CardIdInfo cardInfo = new CardHelper.CardIdInfo(talkCharas[0].cardId);
            int rarity;

            char rareTmp = cardInfo.Rarity;

            // The rarity is a single character, and int.Parse throws a FormatException if it is
            // not a digit.
            rarity = int.Parse(rareTmp.ToString());

            // A rarity of 2 or below plays one sound, 3 to 5 another, and anything above 5 plays
            // none.
            if (rarity <= 2)
            {
                SingletonComponent<SoundService>.Instance.PlaySe("_10840001");
            }
            else if (rarity <= 5)
            {
                SingletonComponent<SoundService>.Instance.PlaySe("_10850001");
            }

            // Starts every child particle system that Setup stopped.
            particle1.SetActive(true);
            foreach (Transform iconGo in particle1.transform)
            {
                iconGo.GetComponent<ParticleSystem>().Play();
            }
            particle2.SetActive(true);
            foreach (Transform iconGo in particle2.transform)
            {
                iconGo.GetComponent<ParticleSystem>().Play();
            }

            // Fades the character image to full alpha over 13 frames, about 0.43 s, while the tint
            // steps run alongside.
            Uween.TweenA.Add(character1.GetUiCharacter().GetImage().gameObject, 13.0f / Constants.FlashFrameRate, 1.0f);

            // Each following step waits one frame, 1/30 s, before the next.
            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen3);
        }

        private void QuestResultSceen3()
        {
            // Steps 3 to 15 each add 1/13 to the tint alpha, one frame apart.
            ChengeChildCharClear();

            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen4);
        }

        private void QuestResultSceen4()
        {
            ChengeChildCharClear();

            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen5);
        }

        private void QuestResultSceen5()
        {
            ChengeChildCharClear();

            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen6);
        }

        private void QuestResultSceen6()
        {
            ChengeChildCharClear();

            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen7);
        }

        private void QuestResultSceen7()
        {
            ChengeChildCharClear();

            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen8);
        }

        private void QuestResultSceen8()
        {
            ChengeChildCharClear();

            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen9);
        }

        private void QuestResultSceen9()
        {
            ChengeChildCharClear();

            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen10);
        }

        private void QuestResultSceen10()
        {
            ChengeChildCharClear();

            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen11);
        }

        private void QuestResultSceen11()
        {
            ChengeChildCharClear();

            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen12);
        }

        private void QuestResultSceen12()
        {
            ChengeChildCharClear();

            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen13);
        }

        private void QuestResultSceen13()
        {
            ChengeChildCharClear();

            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen14);
        }

        private void QuestResultSceen14()
        {
            ChengeChildCharClear();

            Uween.TweenNull.Add(gameObject, 1.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen15);
        }

        private void QuestResultSceen15()
        {
            ChengeChildCharClear();

            // After the last tint step, the chain holds for 20 frames, about 0.67 s, before
            // showing the message.
            Uween.TweenNull.Add(gameObject, 20.0f / Constants.FlashFrameRate)
                           .Then(QuestResultSceen16);
        }

        private void QuestResultSceen16()
        {
            // Shows the frame, moves from SceneInit to SceneTalk and shows the drop message; from
            // here on the next button works.
            messageFrame.gameObject.SetActive(true);
            scene++;
            CheckScene();
        }

    }
}
