/*
 * Shows the player's history screen. On load it wires the close button and waits for the history
 * RPC to finish. The JSON reply is wrapped in a HistoryData, then every text field and the main
 * character display are filled from it and from the user status. Setup reads the history field
 * that AnalysisJson sets, so it has to run after the request coroutine has completed. Closing only
 * removes the view.
 */
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using Uween;
using System;
using System.Collections;
using Quavibex.Commands;
using UniRx;

namespace Quavibex
{
    public class HistoryView : ViewBase
    {
        public delegate void OnCloseEvent();

        public class Context : ViewContext
        {
            public PavilionBedExpandPopUp.OnCloseEvent onCloseEvent;
        }

        [SerializeField] private Text            mainCharaNameText;       // 代表キャラの名前
        [SerializeField] private Text            playerNameText;          // プレイヤーの表示名
        [SerializeField] private Text            playerLvText;            // プレイヤーのレベル数
        [SerializeField] private Text            playerStartText;         // プレイヤースタート
        [SerializeField] private Text            playerPlayText;          // プレイ日数
        [SerializeField] private Text            questCountText;          // 退魔数
        [SerializeField] private Text            bestQuestCharaName;      // ベストのキャラ
        [SerializeField] private Text            bestGeneralCharaName;    // ベストのキャラ
        [SerializeField] private Text            bestKnockCharaName;      // ベストのキャラ
        [SerializeField] private Text            questCompCountText;      // 討伐戦回数
        [SerializeField] private Text            expeditionCompCountText; // 巡歴数
        [SerializeField] private Text            castleQuestText;         // 対戦数
        [SerializeField] private Text            progressionText;         // 進行状況
        [SerializeField] private Text            hierarchyText;           // 上官の任期
        [SerializeField] private Text            specialRecipeCountText;  // 特別な調理法の取得数
        [SerializeField] private Text            clearUmeText;            // 梅クリア数
        [SerializeField] private Text            clearTakeText;           // 竹クリア数
        [SerializeField] private Text            clearMatsuText;          // 松クリア数
        [SerializeField] private Text            openCharaText;           // キャラ開放数
        [SerializeField] private Text            openPairText;            // ペア開放数
        [SerializeField] private Text            swordsmanText;
        [SerializeField] private Text            demonText;
        [SerializeField] private Text            samuraiText;
        [SerializeField] private Text            heavenText;
        [SerializeField] private Text            musicianText;
        [SerializeField] private Text            shamanText;
        [SerializeField] private Text            starText;
        [SerializeField] private Text            shinobiText;
        [SerializeField] private Text            allCharaText;            // 全キャラ
        [SerializeField] private UICharacterUp   uiCharacter;             // キャラクター

        [SerializeField] private Button          closeButton;             // 閉じるボタン

        /// <summary>
        /// Lists the requests CallRequest and AnalysisJson know how to send and parse. Each new
        /// value needs a case in both switches.
        /// </summary>
        private enum eRequestType
        {
            GetHistory,     // けんきょう歴取得
        }

        // けんきょう歴情報
        private HistoryData history;

        /// <summary>
        /// yield return on StartCoroutine suspends this load until the request coroutine, including
        /// JSON parsing, has finished. Only then does Setup run.
        /// </summary>
        public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
        {
            this.closeButton.OnClickAsObservable().Subscribe(_ => this.OnCloseClick());

            // HITORY取得
            yield return StartCoroutine(this.CallRequest(eRequestType.GetHistory));

            this.Setup();
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        private void Setup()
        {
            // キャラクター
            long cardId = SingletonComponent<UserService>.Instance.status.mainCardId;
            // Displays the user's main card rather than anything from the history data, and uses
            // the same id for the voice played at the end of Setup.
            this.uiCharacter.ShowCharacter(cardId);
            var cardIdInfo = new CardHelper.CardIdInfo(cardId);
            // Rarity is parsed from its string form to get a number. 5 or more plays the "rare"
            // effect, 3 or 4 plays "normal", and lower stops any effect. For example, rarity 4
            // gives "normal".
            var rarity = int.Parse(cardIdInfo.Rarity.ToString());
            if (rarity >= 5)
            {
                this.uiCharacter.PlayEffect("rare");
            }
            else if (rarity >= 3)
            {
                this.uiCharacter.PlayEffect("normal");
            }
            else
            {
                this.uiCharacter.StopEffect();
            }
            this.mainCharaNameText.text = this.history.mainCardName;
            string nickname = SingletonComponent<UserService>.Instance.status.nickName;
            // Names longer than 13 characters are cut to their first 13 plus "...". A 15-character
            // name shows 13 characters and the dots, while exactly 13 is shown unchanged.
            if (nickname.Length > 13)
            {
                nickname = string.Format("{0}...", nickname.Substring(0, 13));
            }
            this.playerNameText.text               = nickname;
            this.playerLvText.text                 = this.history.level.ToString();
            this.playerStartText.text              = this.history.createAt;
            // The "#,0" format groups thousands, so 1234 days shows as "1,234日".
            this.playerPlayText.text               = string.Format("{0:#,0}日",  this.history.dataDiff);
            this.questCountText.text               = string.Format("{0:#,0}体",  this.history.monsterAllKillCount);
            this.bestQuestCharaName.text           = this.history.cardQuestCount.cardName;
            this.bestGeneralCharaName.text         = this.history.cardLeaderQuestCount.cardName;
            this.bestKnockCharaName.text           = this.history.cardMonsterKillCount.cardName;
            this.questCompCountText.text           = string.Format("{0:#,0}回", this.history.questCount.ToString());
            this.expeditionCompCountText.text      = string.Format("{0:#,0}回", this.history.expeditionFinishCount);
            this.castleQuestText.text              = string.Format("{0:#,0}回", 0);
            // Progress is joined as part, chapter and stage. For example, 2, 3 and 5 gives
            // "2部3章5話".
            this.progressionText.text              = string.Format("{0}部{1}章{2}話", this.history.questProgress.partId.ToString(), this.history.questProgress.chapterId.ToString(), this.history.questProgress.stageId.ToString());
            this.hierarchyText.text                = string.Format("{0:#,0}間", 0);
            this.specialRecipeCountText.text       = string.Format("{0:#,0}種", this.history.recipeCount);
            // The three labels read the ranks in reverse order: ume uses rank3Count, take uses
            // rank2Count and matsu uses rank1Count.
            this.clearUmeText.text                 = string.Format("{0:#,0}達成", this.history.questTargetCount.rank3Count);
            this.clearTakeText.text                = string.Format("{0:#,0}達成", this.history.questTargetCount.rank2Count);
            this.clearMatsuText.text               = string.Format("{0:#,0}達成", this.history.questTargetCount.rank1Count);
            this.openCharaText.text                = string.Format("{0:#,0}開放", this.history.cardQuestOpenedCount);
            this.openPairText.text                 = string.Format("{0:#,0}開放", this.history.couplingQuestOpenedCount);
            // Each category shows collected over total, for example "12/40", read from the
            // matching collectCardCounts entry.
            this.swordsmanText.text                = string.Format("{0}/{1}", this.history.collectCardCounts.swordsman.collectCount.ToString(), this.history.collectCardCounts.swordsman.totalCount.ToString());
            this.demonText.text                    = string.Format("{0}/{1}", this.history.collectCardCounts.demon.collectCount.ToString(), this.history.collectCardCounts.demon.totalCount.ToString());
            this.samuraiText.text                  = string.Format("{0}/{1}", this.history.collectCardCounts.samurai.collectCount.ToString(), this.history.collectCardCounts.samurai.totalCount.ToString());
            this.heavenText.text                   = string.Format("{0}/{1}", this.history.collectCardCounts.heaven.collectCount.ToString(), this.history.collectCardCounts.heaven.totalCount.ToString());
            this.musicianText.text                 = string.Format("{0}/{1}", this.history.collectCardCounts.musician.collectCount.ToString(), this.history.collectCardCounts.musician.totalCount.ToString());
            this.shamanText.text                   = string.Format("{0}/{1}", this.history.collectCardCounts.shaman.collectCount.ToString(), this.history.collectCardCounts.shaman.totalCount.ToString());
            this.starText.text                     = string.Format("{0}/{1}", this.history.collectCardCounts.star.collectCount.ToString(), this.history.collectCardCounts.star.totalCount.ToString());
            this.shinobiText.text                  = string.Format("{0}/{1}", this.history.collectCardCounts.shinobi.collectCount.ToString(), this.history.collectCardCounts.shinobi.totalCount.ToString());
            // The all-characters line uses the same collected-over-total pattern as the
            // per-category lines.
            this.allCharaText.text                 = string.Format("{0}/{1}", this.history.collectCardCounts.allChara.collectCount.ToString(), this.history.collectCardCounts.allChara.totalCount.ToString());

            // サウンド
            SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(cardId, 10040001);
        }

        /// <summary>
        /// リクエストを投げる
        /// </summary>
        /// <returns></returns>
        private IEnumerator CallRequest(eRequestType requestType)
        {
            // ObtainResponse gives an empty response object, and CallWait fills it before the
            // coroutine resumes. The switch picks which RPC to send for the request type.
            var rpc = SingletonComponent<RpcService>.Instance;
            var response = rpc.ObtainResponse();
            switch( requestType )
            {
            case eRequestType.GetHistory:
                yield return rpc.CallWait(History.GetAll(), response);
                break;
            }

            // A null result skips parsing, so history keeps its previous value.
            if (response.result != null)
            {
                this.AnalysisJson(requestType, response.result);
            }
        }

        /// <summary>
        /// リストを紐付ける
        /// </summary>
        /// <param name="jsonObj"></param>
        private void AnalysisJson(eRequestType requestType, JsonObject jsonObj)
        {
            // Builds the model from the JSON object's dictionary. This is the only place the
            // history field is assigned.
            switch (requestType)
            {
            case eRequestType.GetHistory:
                this.history = new HistoryData(jsonObj.dictionary);
                break;
            }
        }

        // 閉じるボタン
        private void OnCloseClick()
        {
            // Closing runs no context callback and only removes the view.
            this.RemoveSelf();
        }
    }
}
