/*
 * Shows the confirmation screen before a card synthesis. On load it copies the base card, exp,
 * cost, material list and close callback from the context, then builds the base card frame, one
 * icon per material card, the cost text and the max-level notice. The synthesize button sends the
 * material cardSeqIds through RpcService. The call's result goes to the close callback and then
 * the view removes itself. Cancel removes the view without calling the callback. Hovering a
 * material icon fills the tooltip, and leaving the icon hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using UniRx;

using Quavibex.Models;
using Quavibex.Commands;

namespace Quavibex
{
	public class SynthesisCheckView : ViewBase  {
		[SerializeField]
		private Button          synthesisButton;
		[SerializeField]
		private Button          cancelButton;
		[SerializeField]
		private GameObject		saleIconGrid;
		[SerializeField]
		private GameObject		noGetExpMessage;			//もう経験値が入らないメッセージ

		[SerializeField]
		private Text			moneyText;

		[SerializeField]
		private SynthesisCardMainFrame		mainCardFrame;

		[SerializeField]
		private SynthesisCheckSaleCard		saleCardPrefab;

		[SerializeField]
		private UILWFPlayer    arrowLwf;

		[SerializeField]
		private SynthesisCardTooltip		tooltipCardInfo;			//カードの基本パラメーター

		private Card				                m_cardInfo;
		private long		                        m_exp;
		private long								m_cost;
		private List<Card>	                        m_saleCardList;
		private OnCloseWindow				m_onCloseWindow;


		/// <summary>
		/// Filled in by the caller. OnViewDidLoad reads it with an "as" cast, so a context of
		/// another type gives null and the first field read throws.
		/// </summary>
		public class Context : ViewContext {
			public Card		cardInfo;
			public long				exp;
			public long				cost;
			public List<Card>	saleCardList;
			public OnCloseWindow		closeWindow;
		}
		public delegate void OnCloseWindow (JsonObject result);

		public override IEnumerator OnViewDidLoad (ViewLoadEvent viewLoadEvent)
		{
			// All five fields must be set before Initialized runs, because it uses each of them.
			m_cardInfo = (viewLoadEvent.Context as Context).cardInfo;
			m_exp = (viewLoadEvent.Context as Context).exp;
			m_cost = (viewLoadEvent.Context as Context).cost;
			m_saleCardList = (viewLoadEvent.Context as Context).saleCardList;
			m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;
			Initialized();
			yield break;
		}

		private void OnSynthesize(JsonObject result)
		{
			if( null != m_onCloseWindow )
				m_onCloseWindow(result);
			RemoveSelf();
		}

		private void Initialized()
		{
			//矢印のアニメ
			arrowLwf.Load();

			//合成ボタンクリック
			synthesisButton.OnClickAsObservable().Subscribe( _ => OnClickSynthesisButton() );
			//キャンセルボタンクリック
			cancelButton.OnClickAsObservable().Subscribe( _ => OnClickCancelButton() );

			//カードを生成（カードの上部）
			CreateCard();

			//売却カードの生成
			CreateSaleCardList();

			// The cost is shown as a plain integer; for example, 1500 becomes "1500".
			moneyText.text = m_cost.ToString();

			// A card that is already at max level shows the message that synthesis adds no more
			// exp.
			if( m_cardInfo.isLvMax )
				noGetExpMessage.SetActive( true);
			else
				noGetExpMessage.SetActive( false);
		}
		/// <summary>
		/// カードを生成（カードの上部）
		/// </summary>
		private void CreateCard()
		{
			mainCardFrame.Setup( m_cardInfo, m_exp);
		}

		/// <summary>
		/// 売却カードリストの生成
		/// </summary>
		private void CreateSaleCardList()
		{
			// Creates one icon instance per material card, in list order, under the grid.
			foreach( Card card in m_saleCardList)
			{
				SynthesisCheckSaleCard objInst = Instantiate(saleCardPrefab) as SynthesisCheckSaleCard;
				// SetParent keeps the world transform by default, so the next two lines reset the
				// local position and scale to the grid's own space.
				objInst.transform.SetParent( saleIconGrid.transform);
				objInst.transform.localPosition = Vector3.zero;
				objInst.transform.localScale = Vector3.one;
				objInst.Setup( card);
				objInst.SetEventMouseOver( OnMouseOverSaleCard);
				objInst.SetEventMouseOut( OnMouseOutSaleCard);
			}
		}

		/// <summary>
		/// 合成アニメーション開始ボタンが押された
		/// </summary>
		private void OnClickSynthesisButton ()
		{
			// 合成対象のsaleCardListからsaleCardIdを配列化する
			long[] cardSeqIdArray = new long[m_saleCardList.Count];
			// The ids keep the order of m_saleCardList, so the request lists the materials in the
			// same order as the icons.
			for( int i=0; i<m_saleCardList.Count; i++ )
			{
				Card card = m_saleCardList[i] as Card;
				cardSeqIdArray[i] = card.cardSeqId;
			}
			// 合成APIを叩いて、結果を受け取ったら閉じる
			RpcService service = SingletonComponent<RpcService>.Instance;
			// The view stays open until the RPC returns a result. Only then does OnSynthesize pass
			// the result on and remove the view.
			service.Call( Synthesis.Synthesize( m_cardInfo.cardSeqId, cardSeqIdArray), 
                (result) => OnSynthesize( result )
            );
		}

		private void OnClickCancelButton ()
		{
			RemoveSelf();
		}

		private void OnMouseOverSaleCard( Card cardInfo)
		{
			tooltipCardInfo.Setup( cardInfo);
		}

		private void OnMouseOutSaleCard()
		{
			// Hiding only deactivates the tooltip object. Showing it again is left to the
			// tooltip's Setup, called on mouse-over.
			tooltipCardInfo.gameObject.SetActive( false);
		}

	}
}
