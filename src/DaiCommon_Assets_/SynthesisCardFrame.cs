/*
 * Shows one owned card as a tile in the synthesis or bulk-sale card list. Setup copies the Card's
 * fields into texts and icons and rebuilds the job and generation icons as child objects. It then
 * either grays the tile out and marks it unselectable, or routes button clicks to the handler set
 * through SetEventClick. A long press opens the card's detail panel on whichever of the two list
 * views is found in the scene. SetGrayOut writes to icons that Setup creates, so Setup must run
 * before any outside call to it, and the unselectable flag set there keeps the tile gray
 * afterwards.
 */
using Quavibex.Models;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// 合成などで利用する、リストの表示箇所に置いてあるカードのフレーム
    /// </summary>
    public class SynthesisCardFrame : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary> カードフレーム </summary>
        [SerializeField]
        private Image cardFrame;
        /// <summary> レベルテキスト </summary>
        [SerializeField]
        private Text levelText;
        /// <summary> ソウルテキスト </summary>
        [SerializeField]
        private Text soulText;
        /// <summary> 選択枠 </summary>
        [SerializeField]
        private GameObject selectFrame;
        /// <summary> 限界突破マーク </summary>
        [SerializeField]
        private Image promotoIcon;
        /// <summary> 満レベル </summary>
        [SerializeField]
        private GameObject veryIcon;
        /// <summary> ロックマーク </summary>
        [SerializeField]
        private Image lockedIcon;
        /// <summary> 非ロックマーク </summary>
        [SerializeField]
        private Image noLockedIcon;
        /// <summary> メインカードマーク </summary>
        [SerializeField]
        private Image mainCardIcon;
        /// <summary> 仮所持マーク </summary>
        [SerializeField]
        private Image provisionalIcon;
        /// <summary> 全軍アイコン </summary>
        [SerializeField]
        private RaceIcon raceIcon;
        /// <summary> 汎用ボタン </summary>
        [SerializeField]
        private Button button;
        /// <summary> 部隊アイコン </summary>
        [SerializeField]
        private SquadIcon squadIcon;
        /// <summary> ジョブの親オブジェクト </summary>
        [SerializeField]
        private GameObject jobIconBase;
        /// <summary> レベルのラベル </summary>
        [SerializeField]
        private Text levelLabel;
        /// <summary> ソウルのラベル </summary>
        [SerializeField]
        private Text soulLabel;
        /// <summary> ジョブアイコンのScale設定 </summary>
        private Vector3 BasicIconScale = new Vector3(0.6f, 0.6f, 1);
        /// <summary> 上級ジョブ光（聖）プレハブ </summary>
        [SerializeField]
        private JobSeniorHolyIcon jobSeniorHolyIconPrefab;
        /// <summary> 上級ジョブ闇プレハブ </summary>
        [SerializeField]
        private JobSeniorDarkIcon jobSeniorDarkIconPrefab;
        /// <summary> 基本ジョブアイコンプレハブ </summary>
        [SerializeField]
        private JobBasisIcon jobBasisIconPrefab;
        /// <summary> 世代の親オブジェクト </summary>
        [SerializeField]
        private GameObject geneartionIconBase;
        /// <summary> 世代アイコンプレハブ </summary>
        [SerializeField]
        private GenerationIcon geneartionIconPrefab;
        /// <summary> モノクロシェーダー </summary>
        [SerializeField]
        private Material grayScaleMaterial;
        /// <summary> カードステートアイコン </summary>
        [SerializeField]
        private CardStateIcon stateIcon;
        /// <summary> マウスオン状態時のフィルター </summary>
        [SerializeField]
        private GameObject mouseOnFilter;
        /// <summary> エフェクト付与カード </summary>
        [SerializeField]
        private CardEffect cardEffect;

        /// <summary> 世代のアイコン</summary>
        private GenerationIcon generationIcon;
        /// <summary> 基本ジョブアイコン</summary>
        private JobBasisIcon jobBaseIcon;
        /// <summary> 上級ジョブアイコン（聖）</summary>
        private JobSeniorHolyIcon jobHolyIcon;
        /// <summary> 上級ジョブアイコン（闇）</summary>
        private JobSeniorDarkIcon jobDarkIcon;
        /// <summary> 表示カード </summary>
        private Card m_cardInfo;
        /// <summary> 選択不可処理 </summary>
        private bool m_isNoSelectFlg;

        /// <summary>
        /// クリック時イベント
        /// </summary>
        private event Action<SynthesisCardFrame> m_eventClick;

        /// <summary>
        /// The selection frame starts hidden; only SetSelectFrameActive shows it again, so a tile
        /// is unselected until its owner marks it.
        /// </summary>
        void Awake()
        {
            //最初は選択の枠ないから
            selectFrame.SetActive(false);
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="card">表示するカードの情報</param>
        public void Setup(Card card)
        {
            //カード情報の取得
            m_cardInfo = card;
            // The card is stored first because every later step, and the long-press handler, reads
            // m_cardInfo rather than the parameter.
            cardEffect.Setup(m_cardInfo);

            //各値のセット
            cardFrame.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(m_cardInfo.cardId));//カード画像の取得
            levelText.text = m_cardInfo.level.ToString();//レベルのセット
            // Soul is shown as current over maximum, e.g. soul 3 and maxSoul 5 give "3/5".
            soulText.text = m_cardInfo.soul.ToString() + "/" + m_cardInfo.maxSoul.ToString();//ソウルのセット

            // Only a positive location gets a state icon, keyed by the number's text. Zero or a
            // negative value hides the icon, yet any non-zero value still makes the tile
            // unselectable in the check further down.
            if (m_cardInfo.location > 0)
            {
                stateIcon.ChangeTexture(m_cardInfo.location.ToString());
            }
            else
            {
                stateIcon.gameObject.SetActive(false);
            }

            //各種アイコンのActiveの設定
            promotoIcon.gameObject.SetActive(m_cardInfo.canPromoto);
            veryIcon.SetActive(m_cardInfo.isLvMax);
            // locked and noLocked are set as opposites, so exactly one of the two lock marks
            // shows.
            lockedIcon.gameObject.SetActive(m_cardInfo.locked);
            noLockedIcon.gameObject.SetActive(!m_cardInfo.locked);
            mainCardIcon.gameObject.SetActive(m_cardInfo.mainCard);
            provisionalIcon.gameObject.SetActive(m_cardInfo.provisional);
            // The race icon texture is keyed by the tribe value's text.
            raceIcon.ChangeTexture(m_cardInfo.tribe.ToString());
            //所持部隊が１以上なら
            if (m_cardInfo.deckIndex >= 0)
            {
                // deckIndex is zero-based while the badge is one-based: deckIndex 0 shows "1" and
                // deckIndex 2 shows "3". Any negative value hides the badge.
                squadIcon.gameObject.SetActive(true);
                squadIcon.ChangeTexture((m_cardInfo.deckIndex + 1).ToString());
            }
            else
            {
                squadIcon.gameObject.SetActive(false);
            }

            //各アイコンのセット
            SetJobIcon();
            // Both icon builders must run before the gray-out check below, because SetGrayOut
            // writes to generationIcon and to whichever job icon field was assigned.
            SetGeneration();
            //Layerのロック状態の判定
            if (m_cardInfo.location != 0 || m_cardInfo.locked || m_cardInfo.mainCard || m_cardInfo.provisional)
            {
                // A card with a non-zero location that is locked, set as main card or held
                // provisionally can't be picked. The flag is raised before SetGrayOut so that
                // later SetGrayOut(false) calls return early and the tile stays gray. This Setup
                // also makes no click subscription for it.
                m_isNoSelectFlg = true;
                SetGrayOut(true);
            }
            else
            {
                m_isNoSelectFlg = false;
                // Only selectable cards forward button clicks, through OnClickButton to the
                // handler given to SetEventClick.
                button.OnClickAsObservable().Subscribe(_ =>
                {
                    OnClickButton();
                });
            }

            // Both views are looked up once per Setup and captured by the long-press handler.
            // SynthesisView wins when both exist, and a long press does nothing when neither is in
            // the scene.
            SynthesisView synthesisview = FindObjectOfType<SynthesisView>();
            CardSaleBulkView cardSaleBulkview = FindObjectOfType<CardSaleBulkView>();

            // 詳細パネルを表示
            var trigger = GetComponent<ObservableLongPointerDownTrigger>();
            // GetComponent is not null-checked, so this GameObject must carry an
            // ObservableLongPointerDownTrigger; the hold time comes from the trigger's shared
            // LongPressSecond.
            trigger.IntervalSecond = ObservableLongPointerDownTrigger.LongPressSecond;
            trigger.OnLongPointerDownAsObservable()
                .Subscribe(_ =>
                {
                // m_cardInfo is read when the press fires, so a card swapped in through ResetCard
                // is the one whose detail opens.
                if (synthesisview != null)
                {
                    synthesisview.OpenCharacterDetail(m_cardInfo);
                }
                else if (cardSaleBulkview != null)
                {
                    cardSaleBulkview.OpenCharacterDetail(m_cardInfo);
                }
            });
        }

        /// <summary>
        /// カード情報のみ変更する
        /// </summary>
        /// <param name="card"></param>
        public void ResetCard(Card card)
        {
            // カード情報の変更
            m_cardInfo = card;
        }

        /// <summary>
        /// 世代のセット
        /// </summary>
        private void SetGeneration()
        {
            // Old generation icons are removed before a new one is made. Unity's Destroy takes
            // effect at the end of the frame, so the old child still exists until then.
            foreach (Transform n in geneartionIconBase.transform)
            {
                Destroy(n.gameObject);
            }

            // SetParent keeps the world transform by default, so local position and scale are
            // reset afterwards to place the icon centered at scale 1.
            generationIcon = Instantiate(geneartionIconPrefab);
            generationIcon.transform.SetParent(geneartionIconBase.transform);
            generationIcon.transform.localPosition = Vector3.zero;
            generationIcon.transform.localScale = Vector3.one;

            // The icon texture is keyed by the generation number's text.
            generationIcon.ChangeTexture(m_cardInfo.generation.ToString());
        }

        /// <summary>
        /// ジョブアイコンのセット
        /// </summary>
        private void SetJobIcon()
        {
            // Existing job icons are destroyed before at most one new icon is chosen by jobRank.
            foreach (Transform n in jobIconBase.transform)
            {
                Destroy(n.gameObject);
            }

            //1次ジョブだった場合
            if (m_cardInfo.jobRank == 1)
            {
                // Rank 1 uses the basic icon at BasicIconScale (0.6, 0.6, 1) rather than the scale
                // of 1 used for the generation icon.
                jobBaseIcon = Instantiate(jobBasisIconPrefab);
                jobBaseIcon.transform.SetParent(jobIconBase.transform);
                jobBaseIcon.transform.localPosition = Vector3.zero;
                jobBaseIcon.transform.localScale = BasicIconScale;

                jobBaseIcon.ChangeTexture(m_cardInfo.jobId.ToString());

                //法か混沌かで処理を変更
                if (m_cardInfo.law > 0)
                {
                    // law is checked before chaos, so a card with both positive shows only the law
                    // count. With neither positive, the basic icon shows no count.
                    jobBaseIcon.SetHolyNum(m_cardInfo.law, m_cardInfo.maxLaw);
                }
                else if(m_cardInfo.chaos > 0)
                {
                    jobBaseIcon.SetDarkNum(m_cardInfo.chaos, m_cardInfo.maxChaos);
                }
            }
            //上級ジョブだった場合
            else if (m_cardInfo.jobRank == 2)
            {
                // Rank 2 picks the holy or dark senior icon by the same law-first rule. With
                // neither positive, or with a jobRank other than 1 or 2, no job icon is created.
                if (m_cardInfo.law > 0)
                {
                    jobHolyIcon = Instantiate(jobSeniorHolyIconPrefab);
                    jobHolyIcon.transform.SetParent(jobIconBase.transform);
                    jobHolyIcon.transform.localPosition = Vector3.zero;
                    jobHolyIcon.transform.localScale = BasicIconScale;

                    jobHolyIcon.ChangeTexture(m_cardInfo.jobId.ToString());
                }
                else if (m_cardInfo.chaos > 0)
                {
                    jobDarkIcon = Instantiate(jobSeniorDarkIconPrefab);
                    jobDarkIcon.transform.SetParent(jobIconBase.transform);
                    jobDarkIcon.transform.localPosition = Vector3.zero;
                    jobDarkIcon.transform.localScale = BasicIconScale;

                    jobDarkIcon.ChangeTexture(m_cardInfo.jobId.ToString());
                }
            }
        }

        /// <summary>
        /// カード情報の取得
        /// </summary>
        /// <returns>表示カードの情報</returns>
        public Card GetCardInfo()
        {
            // Returns the card last given to Setup or ResetCard, or null before either has been
            // called.
            return m_cardInfo;
        }

        /// <summary>
        /// 選択された通知用
        /// </summary>
        /// <param name="active">選択枠の表示、非表示</param>
        public void SetSelectFrameActive(bool active)
        {
            // Toggles only the highlight; it changes neither selectability nor gray state.
            selectFrame.SetActive(active);
        }

        /// <summary>
        /// 他が選択されたときのためにすべて非表示にする
        /// </summary>
        public void SetNoActiveAllFrame()
        {
        }

        /// <summary>
        /// モノクロかどうかをセット
        /// </summary>
        /// <param name="isGray"></param>
        public void SetGrayOut(bool isGray)
        {
            // Graying swaps image materials to grayScaleMaterial and text colors to gray. The lock
            // marks, state icon and card effect are left untouched.
            if (isGray)
            {
                cardFrame.material = grayScaleMaterial;
                levelText.color = Color.gray;
                soulText.color = Color.gray;
                promotoIcon.material = grayScaleMaterial;
                mainCardIcon.material = grayScaleMaterial;
                squadIcon.Image.material = grayScaleMaterial;
                levelLabel.color = Color.gray;
                soulLabel.color = Color.gray;
                generationIcon.Image.material = grayScaleMaterial;
                provisionalIcon.material = grayScaleMaterial;
                raceIcon.Image.material = grayScaleMaterial;
                // The checks run basic, holy, then dark, and only the first non-null job icon is
                // changed. The basic icon grays through its own SetGrayScale.
                if (jobBaseIcon != null)
                {
                    jobBaseIcon.SetGrayScale(true);
                }
                else if (jobHolyIcon != null)
                {
                    jobHolyIcon.Image.material = grayScaleMaterial;
                }
                else if (jobDarkIcon != null)
                {
                    jobDarkIcon.Image.material = grayScaleMaterial;
                }
                // veryIcon is a GameObject field, so its Image is fetched here. It is grayed only
                // when the card is at max level, which matches when Setup shows it.
                if (m_cardInfo.isLvMax && veryIcon != null)
                {
                    Image image = veryIcon.GetComponent<Image>();
                    image.material = grayScaleMaterial;
                }
            }
            else
            {
                // Unselectable tiles ignore requests to restore color, so placed, locked, main or
                // provisional cards stay gray whatever the caller asks.
                if(m_isNoSelectFlg)
                {
                    return;
                }
                // A null material returns each Image to Unity's default UI material, and texts go
                // back to white.
                cardFrame.material = null;
                levelText.color = Color.white;
                soulText.color = Color.white;
                promotoIcon.material = null;
                mainCardIcon.material = null;
                squadIcon.Image.material = null;
                levelLabel.color = Color.white;
                soulLabel.color = Color.white;
                generationIcon.Image.material = null;
                provisionalIcon.material = null;
                raceIcon.Image.material = null;
                if (jobBaseIcon != null)
                {
                    jobBaseIcon.SetGrayScale(false);
                }
                else if (jobHolyIcon != null)
                {
                    jobHolyIcon.Image.material = null;
                }
                else if (jobDarkIcon != null)
                {
                    jobDarkIcon.Image.material = null;
                }
            }
        }

        /// <summary>
        /// クリック時イベント登録
        /// </summary>
        /// <param name="eventClick">登録するイベント</param>
        public void SetEventClick(Action<SynthesisCardFrame> eventClick)
        {
            // This is an assignment rather than +=, so a new call replaces the earlier handler
            // instead of adding to it.
            m_eventClick = eventClick;
        }

        /// <summary>
        /// クリック時のイベント処理
        /// </summary>
        private void OnClickButton()
        {
            // With no handler registered a click is ignored. The frame passes itself so the
            // handler can call GetCardInfo or SetSelectFrameActive on it.
            if (m_eventClick != null)
            {
                m_eventClick(this);
            }
        }

        /// <summary>
        /// イベント テクスチャカーソルを乗せた
        /// </summary>
        /// <param name="eventData">イベントデータ</param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover only toggles the overlay, and it does so on grayed, unselectable tiles as
            // well.
            mouseOnFilter.SetActive(true);
        }

        /// <summary>
        /// イベント テクスチャカーソルを外した
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving the tile hides the overlay again; nothing else about the tile changes.
            mouseOnFilter.SetActive(false);
        }

    }
}
