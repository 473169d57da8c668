/*
 * Builds the gacha result screen for the card in context.drawCard. A derived view stores the
 * context and runs the Initialize coroutine. Initialize starts the music and the character
 * animation, wires the back, retry and home buttons, fills the stat texts and the job and tribe
 * icons, and creates the rune icons; derived classes supply the skill icons through SetSkillIcon.
 * Each skill and rune icon starts its effect load and is faded to zero alpha. A chain of timed
 * tweens then reveals up to two skills and then up to two runes, one at a time, placing each under
 * its base object. Rune icons report pointer enter and exit back here so a shared tooltip can be
 * shown above them, and on removal the sprite sheets and the character's bundle are unloaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine.UI;
using Uween;
using Quavibex;
using Quavibex.Models;
using Quavibex.Queries;
using LWF;

namespace Quavibex{
    /// <summary>
    /// ガチャ結果画面のベースビュー
    /// </summary>
    public class GachaResultBaseView : ViewBase {

        /// <summary>
        /// 定数クラス
        /// </summary>
        protected static class BaseConstants
        {
            /// <summary>
            /// フラッシュのフレーム間隔
            /// </summary>
            public const int FlashFrameRate = 30;
            /// <summary>
            /// ルーンツールチップX初期位置
            /// </summary>
            public const float DefoRuneToolThipX = 203.0f;
            /// <summary>
            /// ルーンツールチップY初期位置
            /// </summary>
            public const float DefoRuneToolThipY = -30.0f;
            /// <summary>
            /// ルーンイメージX
            /// </summary>
            public const float RuneSizeX = 50f;
        }

        #region UIパーツ

        /// <summary>
        /// ホームボタン
        /// </summary>
        [SerializeField] protected HomeButtonSub homeButton;

        /// <summary>
        /// リトライボタン
        /// </summary>
        [SerializeField] protected Button retryButton;

        /// <summary>
        /// 戻るボタン
        /// </summary>
        [SerializeField] protected Button backButton;

        /// <summary>
        /// 名前
        /// </summary>
        [SerializeField] protected Text nameText;

        /// <summary>
        /// ソウル
        /// </summary>
        [SerializeField] protected Text soulText;

        /// <summary>
        /// レベル
        /// </summary>
        [SerializeField] protected Text levelText;

        /// <summary>
        /// 経験値
        /// </summary>
        [SerializeField] protected Text expText;

        /// <summary>
        /// Hp
        /// </summary>
        [SerializeField] protected Text hpText;

        /// <summary>
        /// 筋力
        /// </summary>
        [SerializeField] protected Text strText;

        /// <summary>
        /// 耐久力
        /// </summary>
        [SerializeField] protected Text vitText;

        /// <summary>
        /// 知力
        /// </summary>
        [SerializeField] protected Text inteText;

        /// <summary>
        /// 技力
        /// </summary>
        [SerializeField] protected Text dexText;

        /// <summary>
        /// 敏捷力
        /// </summary>
        [SerializeField] protected Text agiText;

        /// <summary>
        /// 運
        /// </summary>
        [SerializeField] protected Text lukText;

        /// <summary>
        /// 固有スキル
        /// </summary>
        [SerializeField] protected Text specialSkillText;

        /// <summary>
        /// 経験値ゲージ
        /// </summary>
        [SerializeField] private GachaExpGuage expGuage;

        /// <summary>
        /// 職業アイコンベース
        /// </summary>
        [SerializeField] protected GameObject jobIconBase;

        /// <summary>
        /// スキル１アイコンベース
        /// </summary>
        [SerializeField] protected GameObject skillIconBase1;

        /// <summary>
        /// スキル２アイコンベース
        /// </summary>
        [SerializeField] protected GameObject skillIconBase2;

        /// <summary>
        /// ルーン１アイコンベース
        /// </summary>
        [SerializeField] protected GameObject runeIconBase1;

        /// <summary>
        /// ルーン２アイコンベース
        /// </summary>
        [SerializeField] protected GameObject runeIconBase2;

        /// <summary>
        /// ルーンアイコンプレファブ
        /// </summary>
        [SerializeField] protected GachaRuneIcon runeIconPrefab;

        /// <summary>
        /// キャラクタアップ表示
        /// </summary>
        [SerializeField] protected UICharacterUp uiCharacter;

        /// <summary>
        /// 背景表示用エフェクト
        /// </summary>
        [SerializeField] private UILWFPlayer backEffectLwf;

        /// <summary>
        /// UVWアニメーション表示プレハブ
        /// </summary>
        [SerializeField] private GameObject uvAnimatorPrefab;

        /// <summary>
        /// UVアニメーション表示用コンテナ
        /// </summary>
        [SerializeField] private GameObject uvAnimatorContainer;

        /// <summary>
        /// 上級聖職のアイコンプレファブ
        /// </summary>
        [SerializeField] protected JobSeniorHolyIcon jobSeniorHolyIconPrefab;
        /// <summary>
        /// 上級闇職のアイコンプレファブ
        /// </summary>
        [SerializeField] protected JobSeniorDarkIcon jobSeniorDarkIconPrefab;
        /// <summary>
        /// 初期職のアイコンプレファブ
        /// </summary>
        [SerializeField] protected JobBasisIcon jobBasisIconPrefab;

        /// <summary>
        /// 系統表示プレファブ
        /// </summary>
        [SerializeField] protected TribeSetIcon tribeSetIcon;

        /// <summary>
        /// ルーンツールチップ
        /// </summary>
        [SerializeField]
        private GachaTooltipRune tooltipRune;
        #endregion

        #region 変数

        /// <summary>
        /// スキルアイコンリスト
        /// </summary>
        protected List<GachaSkillIcon> m_skillIconList;

        /// <summary>
        /// ルーンアイコンリスト
        /// </summary>
        List<GachaRuneIcon> m_runeIconList;
        #endregion

        //プロパティ一覧
        List<SpecialSkill> specialSkills;
        /// <summary>
        /// Set by the derived view's OnViewDidLoad before Initialize runs; every setup step and
        /// OnViewWillRemove read drawCard from it.
        /// </summary>
        protected Context context;

        /// <summary>
        /// Navigation payload for the result screen: drawCard is the card displayed, and the
        /// first-generation retry passes selectCard1 and selectCard2 back to its select view.
        /// </summary>
        public class Context : ViewContext{
            public Card drawCard;
            public Card selectCard1;
            public Card selectCard2;
        }

        /// <summary>
        /// Frees what the screen loaded for the drawn card. The bundle name is derived from the
        /// card's base-face character image path, so context.drawCard must still be set when the
        /// view is removed.
        /// </summary>
        public override void OnViewWillRemove()
        {
            SingletonComponent<SpriteSheetService>.Instance.UnloadWithBundle();
            //テクスチャ去る
            var bundleName = SingletonComponent<AssetBundleService>.Instance.GetAssetBundleName(
                ImageHelper.GetCharacterFullPath(
                    context.drawCard.cardId,
                    FacePattern.Base));
            SingletonComponent<AssetBundleService>.Instance.UnloadAsset(bundleName, unloadAllLoadedObjects: true);
        }

        /// <summary>
        /// ビューのロード直後に呼び出されし
        /// </summary> 
        public virtual IEnumerator Initialize()
        {
            //サウンド再生させたい
            SingletonComponent<SoundService>.Instance.Play(BgmKeys.Gacha);

            // The prefab is instantiated without a parent and then attached. SetParent with one
            // argument keeps the world position, which is why the local position and scale are
            // written straight afterwards.
            var instance = UnityEngine.Object.Instantiate(uvAnimatorPrefab);
            instance.transform.SetParent(uvAnimatorContainer.transform);
            instance.transform.localPosition = new Vector3(92f, -10f, 0f);
            instance.transform.localScale = new Vector3(1000f, 1000f, 1000f);
            // The tester component sits on the instance's first child, not on its root, so the
            // prefab must keep that child at index 0.
            var uvAnimatorTester = instance.transform.GetChild(0).GetComponent<Quavibex.Development.UVAnimationTester>();
            uvAnimatorTester.Play(context.drawCard, 1, "idle", 0, 30);

            // The background effect is loaded with no completion callback; nothing here waits for
            // it.
            backEffectLwf.Load(null);

            // 戻るボタンイベント
            backButton.OnClickAsObservable()
                .Subscribe(_ => OnClickBackButton());
            // チャレンジボタンイベント
            retryButton.OnClickAsObservable()
                .Subscribe(_ => OnClickRetryButton());
            // ホームボタン
            homeButton.Setup();
            homeButton.onClickEvent += OnClickHomeButton;

            specialSkills = new List<SpecialSkill>();

            //キャラ固有スキルのマスタデータ取得
            specialSkills = SingletonComponent<MasterService>.Instance.Get<Quavibex.Queries.SpecialSkills>().rows;

            // Both lists must exist before the setup calls below. SetRunesIcon adds to the rune
            // list, overrides of SetSkillIcon fill the protected skill list, and the order of each
            // list decides the reveal order.
            m_runeIconList = new List<GachaRuneIcon>();
            m_skillIconList = new List<GachaSkillIcon>();

            // パラメーターを設定
            SetParameter();

            // スキルアイコン設定
            SetSkillIcon();

            // ルーンアイコン設定
            SetRunesIcon();

            // スキルアイコンロード開始
            foreach (GachaSkillIcon icon in m_skillIconList)
            {
                // Each load ends with the icon stopping its effect and setting its loaded flag;
                // while CheckLoad is still false, the coroutine gives it one frame before
                // continuing.
                icon.StartLoad();
                if (!icon.CheckLoad())
                {
                    yield return null;
                }
                // Alpha is set to 0 over zero seconds, so the icon stays hidden until its
                // AnimeScene step fades it to 1.
                Uween.TweenA.Add(icon.GetImage().gameObject, 0f, 0f);
            }

            // ルーンアイコンロード開始
            foreach (GachaRuneIcon icon in m_runeIconList)
            {
                icon.StartLoad();
                if (!icon.CheckLoad())
                {
                    yield return null;
                }
                Uween.TweenA.Add(icon.GetImage().gameObject, 0f, 0f);
            }

            // スキルとルーンをアニメーションさせる
            Uween.TweenNull.Add(gameObject, 0.6f).Then(StartAnime);
        }

        /// <summary>
        /// 表示開始
        /// </summary>
        void StartAnime()
        {
            // Runs 0.6 s after the loading loops end. The first reveal follows 0.2333 s later, and
            // each later step adds another 0.2333 s. For example, with two skills and two runes
            // the reveals start at about 0.83, 1.07, 1.30 and 1.53 s. With no skills and no runes,
            // nothing is scheduled.
            if (0 < m_skillIconList.Count)
            {
                // 1個目のスキルアイコンへ
                Uween.TweenNull.Add(gameObject, 0.23333333f).Then(AnimeScene1);
            }
            else if (0 < m_runeIconList.Count)
            {
                // 1個目のルーンへ
                Uween.TweenNull.Add(gameObject, 0.23333333f).Then(AnimeScene3);
            }
        }

        /// <summary>
        /// パラメーター設定
        /// </summary>
        private void SetParameter()
        {
            // ドローカードId
            long cardId = context.drawCard != null ? context.drawCard.cardId : 0;

            //キャラクタアップの表示
            uiCharacter.ShowCharacter(cardId);
            //カードIdの情報用の構造体
            var result = new CardHelper.CardIdInfo(cardId);

            //レアリティによって演出をつける（フラッシュ）
            var rarity = int.Parse(result.Rarity.ToString());
            // Rarity comes from the card id through CardIdInfo and is parsed from its string form.
            // A value of 5 or more plays the rare flash, 3 or 4 plays the normal one, and anything
            // lower stops the effect; for example, rarity 4 plays "normal".
            if (rarity >= 5)
            {
                uiCharacter.PlayEffect("rare");
            }
            else if (rarity >= 3)
            {
                uiCharacter.PlayEffect("normal");
            }
            else
            {
                uiCharacter.StopEffect();
            }

            nameText.text = context.drawCard.cardName;
            soulText.text = context.drawCard.soul.ToString();
            levelText.text = context.drawCard.level.ToString();
            expText.text = context.drawCard.exp.ToString();
            hpText.text = context.drawCard.maxHp.ToString();
            strText.text = context.drawCard.str.ToString();
            vitText.text = context.drawCard.vit.ToString();
            inteText.text = context.drawCard.inte.ToString();
            dexText.text = context.drawCard.pie.ToString();
            agiText.text = context.drawCard.agi.ToString();
            lukText.text = context.drawCard.luk.ToString();

            //キャラ固有スキル名設定
            var specialSkill = specialSkills.Find(j => j.specialSkillId == context.drawCard.specialSkillId);
            // The name is looked up by the card's specialSkillId in the master rows loaded in
            // Initialize, so those rows must be fetched before SetParameter runs.
            specialSkillText.text = specialSkill.specialSkillName;

            SetJobIcon();

            // 経験値ゲージを設定
            expGuage.SetExpInfo(context.drawCard.exp, context.drawCard.nextExp);

            tribeSetIcon.SetTribeInfo(
                context.drawCard.tribe.ToString(),
                context.drawCard.parentTribe1.ToString(),
                context.drawCard.parentTribe2.ToString(),
                context.drawCard.generation.ToString());
        }

        /// <summary>
        /// ルーンアイコン設定
        /// </summary>
        private void SetRunesIcon(){
            // A null runesList leaves the rune list empty, so StartAnime and the skill scenes
            // never schedule the rune scenes.
            if (null != context.drawCard.runesList)
            {
                int index = 0;
                foreach (Quavibex.Models.Rune rune in context.drawCard.runesList)
                {
                    // Icons are created without a parent and are attached to runeIconBase1 or
                    // runeIconBase2 only when AnimeScene3 or AnimeScene4 reveals them, so only the
                    // first two runes get placed.
                    GachaRuneIcon icon = UnityEngine.Object.Instantiate(runeIconPrefab);
                    icon.Setup(rune);
                    // The index is the rune's position in runesList, counting from 0.
                    icon.SetupIndex(index);
                    // Pointer enter and exit on every rune icon call back into this view to show
                    // or hide the single shared tooltip.
                    icon.SetEventMouseOver(OnRuneMouseEvent);
                    icon.SetEventMouseOut(OffRuneMouseEvent);
                    m_runeIconList.Add(icon);
                    index++;
                }
            }
        }

        /// <summary>
        /// スキルアイコン設定(派生します)
        /// </summary>
        public virtual void SetSkillIcon()
        {
            
        }

        /// <summary>
        /// 職業アイコン表示
        /// </summary>
        private void SetJobIcon()
        {
            // Removes any job icon left from an earlier call so icons do not stack; Destroy takes
            // effect at the end of the frame.
            foreach (Transform child in jobIconBase.transform) { Destroy(child.gameObject); }

            // Rank 1 uses the basis icon with an optional holy or dark counter, rank 2 picks the
            // holy or dark senior icon, and any other rank shows no job icon. law is checked
            // before chaos, so the holy side wins when both are positive. When neither is
            // positive, rank 1 shows no counter and rank 2 shows no icon.
            if(context.drawCard.jobRank == 1){
                //初期ジョブの場合
                var jobBasis = UnityEngine.Object.Instantiate(jobBasisIconPrefab);
                // SetParent keeps the world position, so the local position and scale are reset to
                // put the icon at the base's origin at unit scale; the senior branches below do
                // the same.
                jobBasis.transform.SetParent(jobIconBase.transform);
                jobBasis.transform.localPosition = Vector3.zero;
                jobBasis.transform.localScale = Vector3.one;
                jobBasis.ChangeTexture(context.drawCard.jobId.ToString());

                if(0 < context.drawCard.law){
                    jobBasis.SetHolyNum(context.drawCard.law, context.drawCard.maxLaw);
                }else if(0 < context.drawCard.chaos){
                    jobBasis.SetDarkNum(context.drawCard.chaos, context.drawCard.maxChaos);
                }
                
            }else if(context.drawCard.jobRank == 2){
                //上級ジョブの場合
                if(0 < context.drawCard.law){
                    var jobSeniorHoly = UnityEngine.Object.Instantiate(jobSeniorHolyIconPrefab);
                    jobSeniorHoly.transform.SetParent(jobIconBase.transform);
                    jobSeniorHoly.transform.localPosition = Vector3.zero;
                    jobSeniorHoly.transform.localScale = Vector3.one;
                    jobSeniorHoly.ChangeTexture(context.drawCard.jobId.ToString());
                }else if(0 < context.drawCard.chaos){
                    var jobSeniorHoly = UnityEngine.Object.Instantiate(jobSeniorDarkIconPrefab);
                    jobSeniorHoly.transform.SetParent(jobIconBase.transform);
                    jobSeniorHoly.transform.localPosition = Vector3.zero;
                    jobSeniorHoly.transform.localScale = Vector3.one;
                    jobSeniorHoly.ChangeTexture(context.drawCard.jobId.ToString());
                }
            
            }
        }

        /// <summary>
        /// 戻るボタン押下時
        /// </summary>
        private void OnClickBackButton() {
            // Back returns to the gacha top screen with an empty context.
            var context = new GachaView.Context();
            SingletonComponent<ViewService>.Instance.ChangeView(context);
        }

        /// <summary>
        /// リトライボタン押下時（派生します）
        /// </summary>
        public virtual void OnClickRetryButton(){

        }

        /// <summary>
        /// ホームボタン押下時
        /// </summary>
        private void OnClickHomeButton(){
            var context = new HomeView.Context();
            SingletonComponent<ViewService>.Instance.ChangeView(context);
            SingletonComponent<TutorialService>.Instance.OnCheckPoint();
        }
        #region ルーンツールチップイベント

        /// <summary>
        /// マウスカーソルが入った
        /// </summary>
        /// <param name="icon">入ったルーンアイコン</param>
        private void OnRuneMouseEvent(GachaRuneIcon icon)
        {
            // One tooltip serves all rune icons, and it is refilled with the hovered icon's rune
            // on each enter.
            tooltipRune.gameObject.SetActive(true);
            tooltipRune.Setup(icon.GetRuneInfo());

            // ツールチップの位置調整
            var iconRoot = icon.transform.parent.gameObject;    // アイコンの親オブジェクト
            // GetComponentInChildren checks the object itself first, so this is the RectTransform
            // of the icon's parent (its rune base once revealed), not of the icon.
            var rect = iconRoot.GetComponentInChildren<RectTransform>();            // アイコンのRectTransform
            var iconSize = rect.sizeDelta;                      // アイコンのサイズ

            var margin = 8.0f;        // アイコンとツールチップのマージン

            var iconShadowRoot = tooltipRune.gameObject;                // ツールチップの親オブジェクト
            // The tooltip gets the base's anchored x and the base's y plus its height plus the 8
            // margin, and keeps its own z. For example, a base at (100, -40) with a height of 50
            // puts the tooltip at (100, 18).
            var shadowRect = iconShadowRoot.GetComponentInChildren<RectTransform>();        // ツールチップのRectTransform

            // ツールチップの位置をアイコンの上に合わせる
            shadowRect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x, rect.anchoredPosition3D.y + iconSize.y + margin, shadowRect.anchoredPosition3D.z);

        }

        /// <summary>
        /// マウスカーソルが抜けた
        /// </summary>
        private void OffRuneMouseEvent()
        {
            // Hiding is enough here, because the next enter refills and repositions the tooltip.
            tooltipRune.gameObject.SetActive(false);
        }


        #endregion

        #region アニメーションイベント

        /// <summary>
        /// アニメシーン１
        /// </summary>
        private void AnimeScene1()
        {
            // スキル汎用
            m_skillIconList[0].PlayEffect();
            // 第一スキルはスキル種別で配置先を決める
            if (m_skillIconList[0].GetSkillInfo().active != null){
                // Placement follows the skill type: active skills go under skillIconBase1 and
                // passive ones under skillIconBase2, so two skills of the same type share a base.
                // Passing false keeps the icon's local position and scale relative to the new
                // parent.
                m_skillIconList[0].gameObject.transform.SetParent(skillIconBase1.transform, false);
                }
            else if (m_skillIconList[0].GetSkillInfo().passive != null){
                m_skillIconList[0].gameObject.transform.SetParent(skillIconBase2.transform, false);
            }
            // Fades the hidden icon to full alpha over about 0.33 s.
            Uween.TweenA.Add(m_skillIconList[0].GetImage().gameObject, 0.333333343f, 1f);

            // A second skill is revealed next. Otherwise the chain jumps to the first rune, and
            // with no runes it ends here.
            if (1 < m_skillIconList.Count)
            {
                Uween.TweenNull.Add(gameObject, 0.23333333f)
                    .Then(AnimeScene2);
            }
            else if (0 < m_runeIconList.Count)
            {
                Uween.TweenNull.Add(gameObject, 0.23333333f)
                    .Then(AnimeScene3);
            }
        }

        /// <summary>
        /// アニメシーン２
        /// </summary>
        private void AnimeScene2()
        {
            // スキル汎用
            m_skillIconList[1].PlayEffect();
            // 第二スキルは場所固定
            if (m_skillIconList[1].GetSkillInfo().active != null){
                // Uses the same type-based placement as the first skill.
                m_skillIconList[1].gameObject.transform.SetParent(skillIconBase1.transform, false);}
            else if (m_skillIconList[1].GetSkillInfo().passive != null){
                m_skillIconList[1].gameObject.transform.SetParent(skillIconBase2.transform, false);}
            
            Uween.TweenA.Add(m_skillIconList[1].GetImage().gameObject, 0.333333343f, 1f);
            // 次の課程
            if (0 < m_runeIconList.Count)
            {
                // With no runes, the chain ends after the second skill.
                Uween.TweenNull.Add(gameObject, 0.23333333f)
                    .Then(AnimeScene3);
            }
        }

        /// <summary>
        /// アニメシーン３
        /// </summary>
        private void AnimeScene3()
        {
            // ルーンアイコン設定
            m_runeIconList[0].PlayEffect();
            // Runes go to fixed bases by position: the first under runeIconBase1 and the second
            // under runeIconBase2.
            m_runeIconList[0].gameObject.transform.SetParent(runeIconBase1.transform, false);
            Uween.TweenA.Add(m_runeIconList[0].GetImage().gameObject, 0.333333343f, 1f);

            // 次の課程
            if (1 < m_runeIconList.Count)
            {
                // Only a second rune continues the chain, and AnimeScene4 is the last step.
                Uween.TweenNull.Add(gameObject, 0.23333333f)
                    .Then(AnimeScene4);
            }
        }

        /// <summary>
        /// アニメシーン４
        /// </summary>
        private void AnimeScene4()
        {
            // ルーンアイコン設定
            m_runeIconList[1].PlayEffect();
            m_runeIconList[1].gameObject.transform.SetParent(runeIconBase2.transform, false);

            Uween.TweenA.Add(m_runeIconList[1].GetImage().gameObject, 0.333333343f, 1f);
        }

        #endregion

    }

}
