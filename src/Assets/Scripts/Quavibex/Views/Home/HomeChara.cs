/*
 * Animates a home-screen character. A tap plays a short squash-and-stretch scale pulse and raises
 * onClickEvent, and StartBlink runs one of three eyelid sequences by swapping face patterns. Both
 * are state machines advanced in Update, which steps only once accumulated time passes 0.03
 * seconds, so all counts are in ticks of about 33 ms. Setup must be called first with a card id.
 * It shows the character and picks its effect, and the same id disables blinking for one specific
 * card.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex {
	public class HomeChara : MonoBehaviour {
		// 定数
		public static class Constants {
			/// <summary>
			/// With steps of 0.02, the pulse shrinks from 1.00 to about 0.98, grows to about 1.02,
			/// then returns to 1.00. That is roughly one tick down, two up and one back.
			/// </summary>
			public	const	float	ScaleMin			= 0.98f;	// 大きさの下限
			public	const	float	ScaleDef			= 1.00f;	// 大きさのデフォルト
			public	const	float	ScaleMax			= 1.02f;	// 大きさの上限
			public	const	float	ScaleNum			= 0.02f;	// 大きさの移動量

			/// <summary>
			/// The half and close counts are phase lengths in ticks, indexed by blink type through
			/// the arrays built in Awake.
			/// </summary>
			public	const	int		Blink1HalfCount		= 2;		// 瞬き１の開いてる時間			2 * 33 = 66 f
			public	const	int		Blink1CloseCount	= 8;		// 瞬き1の瞑ってる時間			8 * 33 = 264f
			
			public	const	int		Blink2HalfCount		= 1;		// 瞬き2の開いてる時間			1 * 33 = 33 f
			public	const	int		Blink2CloseCount	= 1;		// 瞬き2の瞑ってる時間			1 * 33 = 33 f

			public	const	int		Blink3HalfCount		= 1;		// 瞬き3の開いてる時間			1 * 33 = 33 f
			public	const	int		Blink3CloseCount	= 1;		// 瞬き3の瞑ってる時間			1 * 33 = 33 f

			/// <summary>
			/// These values index blinkCloseCount and blinkHalfCount, so a blink type must be 0, 1
			/// or 2.
			/// </summary>
			public	const	int		TypeBlink1			= 0;
			public	const	int		TypeBlink2			= 1;
			public	const	int		TypeBlink3			= 2;

			public	const	int		TypeBlinkMax		= 3;
		}

		private enum eAnimationType {
			Non = 0,
			Animation1,
			Animation2,
			Animation3,
			Animation4,
		}

		[SerializeField] private Button			charaButton;		// キャラクターボタン
		[SerializeField] private UICharacterUp	uiCharacter;		// キャラクター

		// アニメーション用
		private	eAnimationType		animationType;
		private	bool				isAnimation;

		// パチパチ用
		private	eAnimationType		blinkType;
		private	bool				isBlink;
		/// <summary>
		/// Tick counter for the current blink or pulse phase. It is reset to 0 whenever a phase
		/// changes.
		/// </summary>
		private	int					count;
		private	int[]				blinkCloseCount;
		private	int[]				blinkHalfCount;
		private	float				timerCount;
		private	int					blinkEyeType;		// 瞬きタイプ
		/// <summary>
		/// Counts repeats and pauses for the multi-blink types, and is reset when a blink starts or
		/// ends.
		/// </summary>
		private	int					blinkCount;
		
		public event Action onClickEvent;

		private long	cardId;

		void Awake() {
			count					= 0;
			isAnimation				= false;
			animationType			= eAnimationType.Non;
			blinkType				= eAnimationType.Non;
			charaButton.OnClickAsObservable().Subscribe(_ => this.OnClick());

			// The arrays are built in TypeBlink order so that blinkEyeType picks the matching
			// lengths.
			blinkCloseCount			= new[] { Constants.Blink1CloseCount, Constants.Blink2CloseCount, Constants.Blink3CloseCount };
			blinkHalfCount			= new[] { Constants.Blink1HalfCount, Constants.Blink2HalfCount, Constants.Blink3HalfCount };
		}

		void Update() {
			// 30fpsを保つ
			timerCount += 1.0f * Time.deltaTime;
			// At most one step runs per frame, and the remainder is kept. For example, a 0.05 s
			// frame steps once and carries about 0.02 s forward.
			if( timerCount > 0.03f) {
				timerCount	%= 0.03f;
			}else{
				return;
			}
			// Scale phases run in order: Animation1 shrinks, Animation2 grows, Animation3 settles
			// back to default and then ends the animation.
			if (isAnimation) {
				switch ( animationType ) {
					case eAnimationType.Animation1:
						if (uiCharacter.transform.localScale.x > Constants.ScaleMin) {
							Vector3	scaleWk	= uiCharacter.transform.localScale;
							scaleWk.x -= Constants.ScaleNum;
							scaleWk.y -= Constants.ScaleNum;
							uiCharacter.transform.localScale	= scaleWk;
						} else {
							animationType	= eAnimationType.Animation2;
							count			= 0;
						}

						break;
					case eAnimationType.Animation2:
						if (uiCharacter.transform.localScale.x < Constants.ScaleMax) {
							Vector3	scaleWk	= uiCharacter.transform.localScale;
							scaleWk.x += Constants.ScaleNum;
							scaleWk.y += Constants.ScaleNum;
							uiCharacter.transform.localScale	= scaleWk;
						} else {
							animationType	= eAnimationType.Animation3;
						}
						break;
					case eAnimationType.Animation3:
						if (uiCharacter.transform.localScale.x > Constants.ScaleDef) {
							Vector3	scaleWk	= uiCharacter.transform.localScale;
							scaleWk.x -= Constants.ScaleNum;
							scaleWk.y -= Constants.ScaleNum;
							uiCharacter.transform.localScale	= scaleWk;
						} else {
							animationType	= eAnimationType.Non;
							isAnimation		= false;
						}

						break;
					// Animation4 settles the scale back to default the same way as Animation3.
					case eAnimationType.Animation4:
						if (uiCharacter.transform.localScale.x > Constants.ScaleDef) {
							Vector3	scaleWk	= uiCharacter.transform.localScale;
							scaleWk.x -= Constants.ScaleNum;
							scaleWk.y -= Constants.ScaleNum;
							uiCharacter.transform.localScale	= scaleWk;
						} else {
							animationType	= eAnimationType.Non;
							isAnimation		= false;
						}

						break;
				}
			}
			// Each blink goes open, half, closed, half, normal. Every phase lasts its count plus
			// one tick. For type 0 that is 3 ticks open, 3 half, 9 closed and 3 half.
			if (isBlink) {
				switch ( blinkType ) {
					case eAnimationType.Animation1:
						// 開いてる状態
						if (count < blinkHalfCount[ blinkEyeType ]) {
							count++;
						} else {
							uiCharacter.ChangePattern(FacePattern.Half);
							blinkType	= eAnimationType.Animation2;
							count		= 0;
						}
						break;
					case eAnimationType.Animation2:
						// 開いてる状態
						if (count < blinkHalfCount[ blinkEyeType ]) {
							count++;
						} else {
							uiCharacter.ChangePattern(FacePattern.Close);
							count		= 0;
							blinkType	= eAnimationType.Animation3;
						}
						break;
					case eAnimationType.Animation3:
						// 閉じてる状態
						if (count < blinkCloseCount[ blinkEyeType ]) {
							count++;
						} else {
							uiCharacter.ChangePattern(FacePattern.Half);
							count		= 0;
							blinkType	= eAnimationType.Animation4;
						}
						break;
					case eAnimationType.Animation4:
						// 開いてる状態
						if (count < blinkHalfCount[ blinkEyeType ]) {
							count++;
						} else {
							uiCharacter.ChangePattern(FacePattern.Normal);
							// Type 1 restarts once with blinkCount 0, then stops when it reaches
							// 1, giving two quick blinks.
							if ( blinkEyeType == Constants.TypeBlink2 ) {
								// たまたらたタイプ	
								if ( blinkCount <= 0 ) {
									blinkType		= eAnimationType.Animation1;
									blinkCount++;
									count			= 0;
								} else {
									blinkCount		= 0;
									blinkType		= eAnimationType.Non;
									isBlink			= false;
								}
							} else if ( blinkEyeType == Constants.TypeBlink3 ) {
								// たたたたたまたたータイプ	
								if ( blinkCount <= 6 ) {
									blinkCount++;
								} else if ( blinkCount <= 7 ) {
									count			= 0;
									blinkCount++;
									blinkType		= eAnimationType.Animation1;
								} else {
									blinkCount		= 0;
									blinkType		= eAnimationType.Non;
									isBlink			= false;
								}
							} else {
								// Type 0 and any other value blink once and stop.
								count				= 0;
								blinkType			= eAnimationType.Non;
								isBlink				= false;
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Stores the id that StartBlink checks, and chooses the effect with the same rarity
		/// thresholds as the history screen.
		/// </summary>
		public void Setup( long cardId ) {
			this.cardId = cardId;
			uiCharacter.ShowCharacter(this.cardId);
			var cardIdInfo = new CardHelper.CardIdInfo(this.cardId);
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
		}

		// パチパチ開始
		public void StartBlink( int eyeBlinkType ) {
			// A new request is ignored while a blink is running, so sequences never overlap.
			if (isBlink) {
				return;
			}
			// This compares against the id stored by Setup, so it depends on Setup having been
			// called first.
			if ( cardId == 10134001 ) {
				// 練習生は瞬きしない
				return;
			}
			blinkEyeType	= eyeBlinkType;
			isBlink			= true;
			count			= 0;
			blinkCount		= 0;
			blinkType		= eAnimationType.Animation1;
		}

		// アニメーション開始
		private void StartAnimation() {
			// Taps during a pulse do not restart it, but onClickEvent still fires.
			if (isAnimation) {
				return;
			}
			isAnimation			= true;
			animationType		= eAnimationType.Animation1;
		}
		
		private void OnClick() {
			this.StartAnimation();
			// The event may have no subscribers, in which case only the pulse plays.
			if (this.onClickEvent == null) {
				return;
			}
			this.onClickEvent();
		}
	}
}
