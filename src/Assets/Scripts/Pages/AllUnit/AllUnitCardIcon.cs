/// <summary>
/// カードのアイコン。
/// </summary>
using UnityEngine;
using UnityEngine.UI;
using System.Threading;
using System;
using UniRx;

using Quavibex;
using Quavibex.Commands;
using Quavibex.Models;

namespace Quavibex
{
	/// <summary>
	/// A card tile in the unit list. Setup fills every badge from a Card, and the main button
	/// forwards clicks to the callback given to SetEventClick. The two lock buttons send lock or
	/// unlock requests and flip the tile when the reply arrives.
	/// </summary>
	public class AllUnitCardIcon : MonoBehaviour
	{
		
		[SerializeField]
		Text levelText;					// レベルの表示部分
		[SerializeField]
		Text soulText;					// ソウルの表示部分

		[SerializeField]
		GameObject selectFrame;			// 選択時の枠

		[SerializeField]
		GameObject promotoIcon;			// 転生可のアイコン

		[SerializeField]
		GameObject veryIcon;		// 限界突破可のアイコン

		[SerializeField]
		Button lockedButton;			// ロック中のボタン
		[SerializeField]
		Button noLockedButton;		// 非ロック中のボタン

		[SerializeField]
		GameObject	mainCardIcon;		// メインカードのアイコン
		[SerializeField]
		GameObject	provisionalIcon;	// 仮付けのアイコン

		[SerializeField]
		RaceIcon raceIcon;			// 種族アイコン

		[SerializeField]
		Button		button;					// ボタン

		[SerializeField]
		SquadIcon squadIcon;		// 部隊アイコン

		[SerializeField]
		GameObject jobIconBase;		// 職業アイコンのベース
		[SerializeField]
		JobSeniorHolyIcon jobSeniorHolyIconPrefab;	// 職業アイコンのPrefab(上級法)
		[SerializeField]
		JobSeniorDarkIcon jobSeniorDarkIconPrefab;	// 職業アイコンのPrefab(上級暗)
		[SerializeField]
		JobBasisIcon jobBasisIconPrefab;			// 職業アイコンのPrefab(基礎）

		[SerializeField]
		GameObject geneartionIconBase;			// 世代アイコンのベース
		[SerializeField]
		GenerationIcon geneartionIconPrefab;	// 世代のアイコンのPrefab

		[SerializeField]
		CardStateIcon	stateIcon;		// 配置中アイコン

		[SerializeField]
		Image image;				// カード画像

		[SerializeField]
		CardEffect cardEffect;			// 演出系

		// ボタンを押したときのイベント
		private event Action<AllUnitCardIcon> m_eventClick = null;

		// 表示情報
		private Card m_cardInfo = null;

		// 職業アイコンのサイズ
		private Vector3 JobIconScale = new Vector3( 0.6f, 0.6f, 1f ); 

		/// <summary>
		/// 必須機能.
		/// </summary>
		void Awake()
		{
			// 選択枠を最初は非表示
			selectFrame.SetActive( false );

			// ボタン設定
			button.OnClickAsObservable().Subscribe( (_) =>
			{
				// The handlers are subscribed once in Awake, so Setup can be called again with
				// another card without adding more handlers.
				this.OnClickButton();
			});

			// ロックボタン設定
			lockedButton.OnClickAsObservable().Subscribe( (_) =>
			{
				this.OnClickLockButton();
			});

			// ロック解除ボタン設定
			noLockedButton.OnClickAsObservable().Subscribe( (_) =>
			{
				// Both lock buttons stay unresponsive until SetLockButtonEnable is called.
				this.OnClickNoLockButton();
			});

			// ロック中のボタンを最初は反応しないように。
			lockedButton.enabled = false;
			// 非ロック中のボタンを最初は反応しないように。
			noLockedButton.enabled = false;

			// 最初に読み込み（ロックボタン）
			SingletonComponent<SoundService>.Instance.AddLoadSe(
					new string[] {
						"_10520001"
					}
				);
		}

		/// <summary>
		/// 設定。
		/// </summary>
		/// <param name="card">Card.</param>
		public void Setup( Card card )
		{
			// The card is kept so that UpdateEffect, GetCardInfo and the lock handlers can read it
			// later.
			m_cardInfo = card;

			cardEffect.Setup( card );

			levelText.text = m_cardInfo.level.ToString();
			// Reads as current soul over maximum, e.g. soul 3 and maxSoul 10 give "3/10".
			soulText.text = m_cardInfo.soul.ToString() + "/" + m_cardInfo.maxSoul;

			// 配置中アイコン
			if( 0 < m_cardInfo.location )
			{
				// A location above zero picks the state texture by its decimal text; zero or less
				// hides the icon.
				stateIcon.ChangeTexture( m_cardInfo.location.ToString() );
			}
			else
			{
				stateIcon.gameObject.SetActive( false );
			}

			// 転生可能のアイコン
			promotoIcon.SetActive( m_cardInfo.canPromoto );

			// 限界突破可のアイコン
			veryIcon.SetActive( card.isLvMax );

			// ボタン
			lockedButton.gameObject.SetActive( m_cardInfo.locked );
			// Exactly one of the two lock buttons is visible, matching the card's locked flag.
			noLockedButton.gameObject.SetActive( !m_cardInfo.locked );

			// 仮付け
			mainCardIcon.SetActive( m_cardInfo.mainCard );
			provisionalIcon.SetActive( m_cardInfo.provisional );

			// 種族アイコンの変更
			raceIcon.ChangeTexture( (m_cardInfo.tribe).ToString() );

			// 部隊設定
			if( 0 <= m_cardInfo.deckIndex )
			{
				squadIcon.gameObject.SetActive( true );
				// deckIndex counts from zero while the squad texture key counts from one, so index
				// 0 shows "1"; a negative index means no squad and hides the icon.
				squadIcon.ChangeTexture( (m_cardInfo.deckIndex+1).ToString() );
			}
			else
			{
				squadIcon.gameObject.SetActive( false );
			}

			// 職業アイコン
			this.SetJobIcon();

			// 世代アイコン
			this.SetGeneration();

			// アイコン画像の差し替え
			image.sprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>( ImageHelper.GetCardIconLPath( card.cardId ), BundleCacheLevel.MIN );
		}

		/// <summary>
		/// エフェクトの更新.
		/// </summary>
		public void UpdateEffect()
		{
			// Reapplies the effect from the stored card, so it needs Setup to have run first.
			cardEffect.Setup( m_cardInfo );
		}

		/// <summary>
		/// 世代アイコン設定.
		/// </summary>
		void SetGeneration()
		{
			// みた目消し
			foreach( Transform child in geneartionIconBase.transform )
			{
				// Destroy takes effect at the end of the frame, so the old and new icons exist
				// together until then.
				Destroy( child.gameObject );
			}

			// 生成
			GenerationIcon icon = GameObject.Instantiate( geneartionIconPrefab ) as GenerationIcon;
			icon.transform.SetParent( geneartionIconBase.transform );
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
			// The generation number's text is the texture key.
			icon.ChangeTexture( m_cardInfo.generation.ToString() );
		}

		/// <summary>
		/// 職業アイコン設定.
		/// </summary>
		void SetJobIcon()
		{
			// みた目消し
			foreach( Transform child in jobIconBase.transform )
			{
				Destroy( child.gameObject );
			}	

			// Rank 1 always gets the basic icon, with a law counter if law is positive, else a
			// chaos counter if chaos is positive. Rank 2 gets the holy senior icon when law is
			// positive, else the dark one when chaos is positive, else none. Any other rank gets
			// no icon.
			if( m_cardInfo.jobRank == 1 )
			{
				// 生成
				JobBasisIcon icon = GameObject.Instantiate( jobBasisIconPrefab ) as JobBasisIcon;
				icon.transform.SetParent( jobIconBase.transform );
				icon.transform.localPosition = Vector3.zero;
				// Job icons are shrunk to 0.6 of prefab size on x and y.
				icon.transform.localScale = JobIconScale;
				icon.ChangeTexture( m_cardInfo.jobId.ToString() );

				// 導き指標がある場合表示を変更
				if( 0 < m_cardInfo.law )
				{
					icon.SetHolyNum( m_cardInfo.law, m_cardInfo.maxLaw );
				}
				else if( 0 < m_cardInfo.chaos )
				{
					icon.SetDarkNum( m_cardInfo.chaos, m_cardInfo.maxChaos );
				}
						
			}
			else if( m_cardInfo.jobRank == 2 )
			{
				if( 0 < m_cardInfo.law )
				{
					JobSeniorHolyIcon icon = GameObject.Instantiate( jobSeniorHolyIconPrefab ) as JobSeniorHolyIcon;
					icon.transform.SetParent( jobIconBase.transform );
					icon.transform.localPosition = Vector3.zero;
					icon.transform.localScale = JobIconScale;
					icon.ChangeTexture( m_cardInfo.jobId.ToString() );
				}
				else if( 0 < m_cardInfo.chaos )
				{
					JobSeniorDarkIcon icon = GameObject.Instantiate( jobSeniorDarkIconPrefab ) as JobSeniorDarkIcon;
					icon.transform.SetParent( jobIconBase.transform );
					icon.transform.localPosition = Vector3.zero;
					icon.transform.localScale = JobIconScale;
					icon.ChangeTexture( m_cardInfo.jobId.ToString() );
				}
			}
		}

		/// <summary>
		/// ロックボタンを有効に。
		/// </summary>
		public void SetLockButtonEnable()
		{
			// ロック・ロック解除のボタンが反応するように。
			lockedButton.enabled = true;
			// Only after this call do clicks on the lock buttons reach their handlers.
			noLockedButton.enabled = true;
		}

		/// <summary>
		/// カード情報取得.
		/// </summary>
		/// <returns>The card info.</returns>
		public Card GetCardInfo()
		{
			// Returns null until Setup has been called.
			return m_cardInfo;
		}

		/// <summary>
		/// 選択フレームのアクティブをセット.
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		public void SetSelectFrameActive( bool active )
		{
			selectFrame.SetActive( active );
		}

		/// <summary>
		/// クリックイベントのセット.
		/// </summary>
		/// <param name="eventClick">Event click.</param>
		public void SetEventClick( Action<AllUnitCardIcon> eventClick )
		{
			// Replaces any earlier handler rather than adding to it.
			m_eventClick = eventClick;
		}

		/// <summary>
		/// ボタンをクリック時.
		/// </summary>
		private void OnClickButton()
		{
			if( m_eventClick != null )
			{
				// With no handler set, a click does nothing.
				m_eventClick( this );
			}
		}
		/// <summary>
		/// ロックボタンを押したとき.
		/// </summary>
		void OnClickLockButton()
		{
			// 効果音再生
			SingletonComponent<SoundService>.Instance.PlaySe( "_10520001", SoundService.AudioSourceChannel.COMMON );

			// プロトコル送信
			long[] seqIdList = new long[]{ m_cardInfo.cardSeqId };

			// ロック解除
			var rpcService = SingletonComponent<RpcService>.Instance;
			// Pressing the locked button sends an unlock for this card's sequence id. The flag and
			// buttons change only inside the result callback.
			rpcService.Call( CardBox.Unlock( seqIdList ), (JsonObject result) =>
			{
				// 戻りが来たら反映
				m_cardInfo.locked = false;

				// ボタンの表示を「ロック解除しているもの」にして反応するように。
				lockedButton.enabled = false;
				// The unlocked-state button is enabled right away, so the player can lock again
				// without another SetLockButtonEnable.
				noLockedButton.enabled = true;

				lockedButton.gameObject.SetActive( false );
				noLockedButton.gameObject.SetActive( true );
				
			} );
		}
		/// <summary>
		/// ロック解除ボタンを押したとき.
		/// </summary>
		void OnClickNoLockButton()
		{
			// 効果音再生
			SingletonComponent<SoundService>.Instance.PlaySe( "_10520001", SoundService.AudioSourceChannel.COMMON );

			// プロトコル送信
			long[] seqIdList = new long[]{ m_cardInfo.cardSeqId };

			// ロック
			var rpcService = SingletonComponent<RpcService>.Instance;
			// Mirror of the unlock path: it sends a lock and shows the responsive locked button
			// once the reply arrives.
			rpcService.Call( CardBox.Lock( seqIdList ), (JsonObject result) =>
			{
				// 戻りが来たら反映
				m_cardInfo.locked = true;

				// ボタンの表示を「ロックしているもの」にして反応するように。
				lockedButton.enabled = true;
				noLockedButton.enabled = false;

				lockedButton.gameObject.SetActive( true );
				noLockedButton.gameObject.SetActive( false );
				
			} );
		}

		/// <summary>
		/// ロックボタン非表示.
		/// </summary>
		public void SetLockDisable()
		{
			// 非表示に
			lockedButton.gameObject.SetActive( false );
			// Hides both lock buttons whatever the locked flag is; a later Setup shows one again.
			noLockedButton.gameObject.SetActive( false );
		}
	}
}
