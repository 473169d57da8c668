/*
 * Shows one entry of the lore card list. It fills in a name, level, icon and trust gauge from a
 * Models.Card and passes clicks from its LoreCardButton up to the list as (card, index,
 * already-selected). The owner binds data with Setup or UpdateCard and sets the reported position
 * with SetIndex. Selection visuals are left to the button.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace Quavibex {
	public class LoreCard : MonoBehaviour {
		[SerializeField]
		private LoreCardButton cardButton;
		[SerializeField]
		private VerticalText charaNameText;
		[SerializeField]
		private Text lvText;
		[SerializeField]
		private Image charaImage;
		[SerializeField]
		private GameObject trustParent;
		[SerializeField]
		private TrustGuage trustPrefab;
		[SerializeField]
		private CardEffect cardEffect;

		/// <summary>index.</summary>
		private int index;
		/// <summary>カード情報.</summary>
		private Models.Card info;

		/// <summary>OnClickイベント.</summary>
		public event Action<Models.Card, int, bool> onClickEvent;


		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake() {
			index = 0;
			// Subscribing here rather than in Setup attaches the handler once per instance,
			// however often the card is rebound.
			this.cardButton.onClickEvent += OnClick;
		}

		public void Setup(Models.Card info) {
			// カード情報をセット
			UpdateCard(info);
		}

		/// <summary>
		/// カード情報の更新
		/// </summary>
		/// <param name="info">カード<see cref="Quavibex.Models.Card"/>情報.</param>
		public void UpdateCard(Models.Card info) {
			// カード情報をセット
			this.info = info;
            // Rebinding stores the card, feeds the effect, then always drops back to the
            // unselected look before redrawing, so a caller that wants it highlighted must call
            // SetSelectCard afterwards.
            this.cardEffect.Setup(this.info);

			// 非選択カードにする
			this.cardButton.SetUnselectCard();

			//パラメーターの設定
			this.SetParameter();
		}

		/// <summary>
		/// カードのindexを返却
		/// </summary>
		/// <returns>カードindex.</returns>
		public int GetIndex() {
			return this.index;
		}

		/// <summary>
		/// カード情報を返却
		/// </summary>
		/// <returns>カード情報.</returns>
		public Models.Card GetCardData() {
			return this.info;
		}

		/// <summary>
		/// パラメーター設定
		/// </summary>
		private void SetParameter() {
			// 英傑名
			this.charaNameText.SetInputText(
				this.info.cardName
			);

			// lv
			this.lvText.text = String.Format(
				"Lv {0}",
				this.info.level.ToString()
			);

			// 英傑画像
            this.charaImage.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(ImageHelper.GetCardIconLPath(info.cardId), BundleCacheLevel.MIN, false);

			// 子要素を削除
			DestroyObject();

			// 親愛度ゲージ
			TrustGuage trust = Instantiate (trustPrefab);
			trust.transform.SetParent(this.trustParent.transform, false);
			// The gauge gets progress relative to the current trust level: startTrustExp 100,
			// trustExp 130 and nextTrustExp 200 give 30 out of 100.
			trust.SetTrustInfo(info.trustLevel,info.trustExp - info.startTrustExp,info.nextTrustExp - info.startTrustExp);
		}

		/// <summary>
		/// 非選択カードにする
		/// </summary>
		public void SetUnselectCard() {
			this.cardButton.SetUnselectCard();
		}

		/// <summary>
		/// 選択カードにする
		/// </summary>
		public void SetSelectCard() {
			this.cardButton.SetSelectCard();
		}

		/// <summary>
		/// 子要素のすべて削除
		/// </summary>
		private void DestroyObject() {
			// Destroy is deferred to the end of the frame, so walking the children while
			// destroying them works, and the gauge SetParameter adds afterwards survives while the
			// old ones go.
			foreach (Transform g in trustParent.transform) {
				Destroy (g.gameObject);
			}
		}

		/// <summary>
		/// indexをセット
		/// </summary>
		/// <param name="index">カードindex</param>
		public void SetIndex(int index) {
			this.index = index;
		}

		/// <summary>
		/// カードのシーケンスIDを参照して同じかを確認
		/// </summary>
		/// <param name="seqIndex">カードのシーケンスID</param>
		/// <returns>同じならtrue それ以外はfalse</returns>
		public bool CheckCardSeqIndex(long seqIndex) {
			// Compares cardSeqId, not cardId, and needs a card already bound through Setup.
			return (this.info.cardSeqId == seqIndex);
		}

		/// <summary>
		/// カード選択時のボタンイベント
		/// </summary>
		/// <param name="isSelect">true：既に選択 false：未選択</param>
		private void OnClick(bool isSelect) {
			// イベントが設定されているなら実行
			if (this.onClickEvent == null) {
				return;
			}

			// Listeners receive the bound card, the index from SetIndex (0 if never set) and the
			// button's selected flag.
			this.onClickEvent(this.info, this.index, isSelect);
		}
	}
}
