/*
 * Plays the synthesis effect as a chain of timed steps, each started by a TweenNull delay from the
 * step before it. Setup loads the base character twice, once as the visible figure and once as an
 * effect copy, and then builds one effect character per material card. The material characters
 * animate one at a time, each with its own particle. After them come the main sequence: the base
 * character slides, then a sound, the circle LWF, burst particles, the effect copy growing and
 * fading, a white flash and a reposition. Last come the voice and the talk frames. m_saleCharCount
 * is the index shared across the material steps. m_isLoadCircleLwf is set by the LWF render
 * handler and polled before the circle plays. Delays are written as frames over 30, so 20f / 30f
 * is 20 frames at 30 fps, about 0.67 s.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using UniRx;
using Uween;

using Quavibex.Models;
using Quavibex.Commands;

namespace Quavibex
{
	public class SynthesisEffectView : ViewBase
    {
        [SerializeField]
        private GameObject	salecharBase;

		[SerializeField]
		private UICharacter uiCharacter;

		[SerializeField]
		private UICharacter effectCharacter;

		[SerializeField]
		private SynthesisEffectChar		saleCharPrefab;

        [SerializeField]
		private UILWFPlayer		        circleEffectLwf;
        [SerializeField]
		private UILWFPlayer		        nextIconLwf;

        [SerializeField]
		private RawImage		        bgImage;

        [SerializeField]
        private GameObject              talkFrame;

        [SerializeField]
        private GameObject              nameFrame;

        [SerializeField]
        private Text                    talkText;

        [SerializeField]
        private Text                    nameText;

        [SerializeField]
        private Button                  nextButton;

        [SerializeField]
        private GameObject              effectWhite;			//エフェクトの白

        [SerializeField]
        private GameObject              saleParticlePrefab;	//売却パーティクルのプリファブ

        [SerializeField]
        private GameObject              saleParticleBase;	//売却数分だけ作る座標の親オブジェクト

        [SerializeField]
        private GameObject              particle1;			//表示のみ

		private Card					m_cardInfo;

		private List<Card>				m_saleCardList;

		private List<SynthesisEffectChar>	m_effectCharList = null;

		private OnCloseWindow		m_onCloseWindow;

        private int m_saleCharCount = 0;
		/// <summary>
		/// Counts calls to ChengeChildCharClear and sets the tint alpha from that count.
		/// Initialized resets it to 0.
		/// </summary>
		private int m_setClearCount = 0;

		/// <summary>
		/// Set to true only in the render handler added by OnLoadCircleLwf.
		/// </summary>
		private bool m_isLoadCircleLwf = false;			//LWFのロードが済んだかどうか

		private static class Constants {
			public const int	FlashFrameRate = 30;
		}

		public class Context : ViewContext
        {
			public Card				cardInfo;
			public List<Card>		saleCardList;
			public OnCloseWindow	closeWindow;
		}

		public delegate void OnCloseWindow ();

		public override IEnumerator OnViewDidLoad (ViewLoadEvent viewLoadEvent)
		{
			m_cardInfo = (viewLoadEvent.Context as Context).cardInfo;
			m_saleCardList = (viewLoadEvent.Context as Context).saleCardList;
			m_onCloseWindow = (viewLoadEvent.Context as Context).closeWindow;

			// Setup waits for both character loads and every material character. Only after that
			// are the burst particles under particle1 stopped, so they wait for MainCharAction2 to
			// play them.
			yield return Initialized();

			foreach( Transform iconGo in particle1.transform)
				iconGo.GetComponent<ParticleSystem>().Stop();
        }

		private IEnumerator Initialized()
		{
			//SEプリロード_10750001
			SoundService soundService = SingletonComponent<SoundService>.Instance;
			// Preloads the sound effect that MainCharAction2 plays.
			soundService.AddLoadSe("_10750001");

			m_setClearCount = 0;
			m_isLoadCircleLwf = false;

			talkFrame.SetActive( false);
			nameFrame.SetActive( false);

            talkText.text = m_cardInfo.synthesisMessage;
            nameText.text = m_cardInfo.cardName;
			// A name of 13 or more characters turns on best fit so the text shrinks to fit.
			// Shorter names keep the normal size.
			if( 12 < nameText.text.Length)	// カードの名前が長かったら、自動で小さくして表示させるように
				nameText.resizeTextForBestFit = true;

            // OnLoadCircleLwf runs once the movie has loaded and installs the first-render
            // handler.
            circleEffectLwf.Load( OnLoadCircleLwf);
            nextIconLwf.Load();

            uiCharacter.ShowCharacter( (int)m_cardInfo.cardId);
			// Polls once per frame until the character has loaded. The effect copy below is loaded
			// the same way.
			while( uiCharacter.CheckLoad ()==false)
				yield return null;

			effectCharacter.ShowCharacter( (int)m_cardInfo.cardId);
			while( effectCharacter.CheckLoad ()==false)
				yield return null;

			// The effect copy stays hidden until MainCharAction3, and the circle stays hidden
			// until PlayCircleAnimation.
			effectCharacter.GetImage().gameObject.SetActive( false);

            circleEffectLwf.gameObject.SetActive( false);

            // 合成対象のカード（複数）を作る
			yield return CreateSaleChar();

			// The material-card sequence starts 0.5 s after setup finishes.
			TweenNull.Add( gameObject, 0.5f).Then( SaleCharStartAnime1);
		}

		/// <summary>
		/// 売却対象のカードを作る
		/// </summary>
		private IEnumerator CreateSaleChar()
		{
			m_effectCharList = new List<SynthesisEffectChar>();
			foreach( Card cardInfo in m_saleCardList)
			{
				SynthesisEffectChar objSaleChar = Instantiate(saleCharPrefab) as SynthesisEffectChar;
				// Waits for each SetCharId coroutine, so the material characters are prepared one
				// after another, in list order.
				yield return objSaleChar.SetCharId( (int)cardInfo.cardId);
				objSaleChar.StartLoad();
				// Passing false keeps the local transform, which puts every material character at
				// the base's origin.
				objSaleChar.transform.SetParent( salecharBase.transform, false);
				objSaleChar.transform.localPosition = new Vector3( 0f, 0f, 0f);
				m_effectCharList.Add( objSaleChar);
			}
		}

		/// <summary>
		/// カード売却時の、キャラの周りのアニメーション
		/// </summary>
		/// <returns>The circle animation.</returns>
		private IEnumerator PlayCircleAnimation()
		{
			// Checks every 0.2 s until the first-render handler has marked the movie as loaded.
			while( m_isLoadCircleLwf == false)
            {
				yield return new WaitForSeconds( 0.2f);
            }
			circleEffectLwf.gameObject.SetActive( true);
			circleEffectLwf.OnSetBlendMode("add");
			circleEffectLwf.Play();
		}

        private void OnClickNextButton()
		{
			if( null != m_onCloseWindow)
				m_onCloseWindow();
			RemoveSelf();
        }

		/// <summary>
		/// Loads the circle lwf.
		/// </summary>
		/// <param name="movieObj">Movie object.</param>
		private void OnLoadCircleLwf( LWF.Movie movieObj)
        {
			// On the first render the handler clears the root's render handlers, sets the loaded
			// flag and stops the movie. The movie then stays idle until PlayCircleAnimation plays
			// it.
			circleEffectLwf.CurrentMovie.lwf._root.AddEventHandler("render", delegate(LWF.Movie moviePlayer) {
				moviePlayer.lwf._root.ClearEventHandler("render");
				m_isLoadCircleLwf = true;
				circleEffectLwf.Stop();
			});
        }

        /// <summary>
        /// ベースキャラクターのエフェクトのコールバック処理
        /// </summary>
		private void SaleCharStartAnime1 ()
		{
			// カードエフェクトの実行
			TweenNull.Add (gameObject, 0.0f).Then (SaleCharStartAnime2);
		}

		/// <summary>
		/// Each call adds a particle, starts the current material character and moves the index on.
		/// With one card, the count becomes 1 and reaches Count, so MainCharAction1 runs 0.1 s
		/// later and then goes to MainCharAction2. With three cards, the first call goes through
		/// MainCharAction1, which slides the base character and returns 17 frames later. The second
		/// call waits 20 frames before the next card. The third reaches Count and goes to
		/// MainCharAction2. At least one material card is needed, because index 0 is read on the
		/// first call.
		/// </summary>
		private void SaleCharStartAnime2 ()
		{
			// パーティクル1枚ずつ作る
			GameObject particle = UnityEngine.Object.Instantiate( saleParticlePrefab) as GameObject;
			// SetParent keeps the world transform, so the particle's local position and scale are
			// reset under the base.
			particle.transform.SetParent( saleParticleBase.transform);
			particle.transform.localPosition = new Vector3( 0f, 0f, 0f);
			particle.transform.localScale = new Vector3( 1f, 1f, 1f);

			// １枚エフェクト終わったらエフェクトのアニメーションを開始したのち、次のキャラエフェクト
			m_effectCharList[ m_saleCharCount].StartAnime();
			m_saleCharCount++;
			if( m_effectCharList.Count <= m_saleCharCount)
			{
				// 最後だったらメインキャラの白フェード開始
				if( m_saleCharCount == 1)
				{
					TweenNull.Add( gameObject, 0.1f)
						.Then( MainCharAction1);
				}
				else
				{
					TweenNull.Add( gameObject, 20f / 30f )
						.Then( MainCharAction2);
				}
			}
			else
			{
				if( m_saleCharCount == 1)
				{
					TweenNull.Add( gameObject, 0.1f)
						.Then( MainCharAction1);
				}
				else
				{
					TweenNull.Add( gameObject, 20f / 30f )
						.Then( SaleCharStartAnime1);
				}
			}
		}

		/// <summary>
		/// Changes the child charactor.
		/// </summary>
		private void ChengeChildCharClear ()
		{
			++m_setClearCount;
			// Alpha falls by about 0.0588 per call. The first call gives about 0.241 and the fifth
			// about 0.006.
			Color setColor = new Color(1f, 1f, 1f, 0.3f - 0.05882353f*m_setClearCount);
			uiCharacter.Tint = setColor;
		}

		/// <summary>
		/// メインキャラの演出　その１
		/// </summary>
		private void MainCharAction1 ()
		{
			// Slides the base character to x = -195 over 0.7 s with ease-out.
			TweenX.Add( uiCharacter.gameObject, 0.7f, -195f).EaseOutSine();

			// Once every material character has started, this waits 20 frames and goes to the main
			// effect. Otherwise it waits 17 frames and returns to the next material card.
			if( m_effectCharList.Count <= m_saleCharCount)
			{
				TweenNull.Add (gameObject, 20f / 30f).Then (MainCharAction2);
			}
			else
			{
				TweenNull.Add (gameObject, 17f / 30f).Then (SaleCharStartAnime1);
			}
		}

		/// <summary>
		/// メインキャラの演出　その２
		/// </summary>
		private void MainCharAction2 ()
		{
			//SEが鳴る_10750001
			SoundService soundService = SingletonComponent<SoundService>.Instance;
			soundService.PlaySe("_10750001");
			//サークルのエフェクト開始
			StartCoroutine( PlayCircleAnimation());

			// ちゅどーんパーティクルの開始
			particle1.SetActive( true);
			foreach( Transform iconGo in particle1.transform)
				iconGo.GetComponent<ParticleSystem>().Play();

			TweenNull.Add (gameObject, 18f / 30f)
				.Then (MainCharAction3);
		}

		/// <summary>
		/// メインキャラの演出　その３
		/// </summary>
		private void MainCharAction3 ()
		{
			// エフェクト用の立ち絵を表示する
			effectCharacter.GetImage().gameObject.SetActive( true);

			// Shows the effect copy at 0.49 alpha over the base character.
			Color setColor = new Color(1f, 1f, 1f, 0.49f);
			effectCharacter.Tint = setColor;

			TweenNull.Add (gameObject, 1f / 30f)
				.Then (MainCharAction4);
		}

		/// <summary>
		/// メインキャラの演出　その３．５
		/// </summary>
		private void MainCharAction4 ()
		{
			// Shrinks the effect copy's transform to 0.97 one frame after it appears. The next
			// step then scales its image up from there.
			effectCharacter.transform.localScale = new Vector2( 0.97f, 0.97f);

			TweenNull.Add (gameObject, 1f / 30f)
				.Then (MainCharAction5);
		}

		/// <summary>
		/// メインキャラの演出　その４
		/// </summary>
		private void MainCharAction5 ()
		{
			// The image grows to 1.26 and fades to alpha 0 over 0.6 s. MainCharAction6 starts 8
			// frames in, while this is still running.
			TweenSXY.Add( effectCharacter.GetImage().gameObject, 0.6f, new Vector2(1.26f, 1.26f)).EaseOutSine();
			TweenA.Add( effectCharacter.GetImage().gameObject, 0.6f, 0f).EaseOutSine();

			TweenNull.Add (gameObject, 8f / 30f)
				.Then (MainCharAction6);
		}

		/// <summary>
		/// メインキャラの演出　その５
		/// </summary>
		private void MainCharAction6 ()
		{
			// The white overlay fades in over 9 frames and stays at full alpha until
			// MainCharAction7 starts 30 frames later.
			TweenA.Add( effectWhite, 9f/30f, 1f);

			TweenNull.Add (gameObject, 30f / 30f)
				.Then (MainCharAction7);
		}

		/// <summary>
		/// メインキャラの演出　その６
		/// </summary>
		private void MainCharAction7 ()
		{
			// The base character is moved to (0, -294) while the white overlay still covers the
			// screen. The overlay then fades out over 15 frames.
			uiCharacter.transform.localPosition = new Vector3( 0.0f, -294.0f, 0.0f);
			TweenA.Add( effectWhite, 15f/30f, 0f);

			TweenNull.Add (gameObject, 25f / 30f)
				.Then (MainCharAction8);
		}

		private void MainCharAction8 ()
		{
			//ボイス（カード合成）_10180001
			SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice( m_cardInfo.cardId, 10180001);
            talkFrame.SetActive( true);
            nameFrame.SetActive( true);

            // The next button is subscribed only here, so clicks before the sequence ends do
            // nothing. A click runs the close callback and then removes the view.
            nextButton.OnClickAsObservable().Subscribe(_ => OnClickNextButton());
        }

	}
}
