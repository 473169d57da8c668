/*
 * Plays a scripted gacha reveal. Two characters slide in and speak queued lines, flash white and
 * vanish, and a rarity-dependent effect plays. A third character then fades in and speaks its own
 * line before the view hands off to a result view. Control runs through a chain of GachaSceenN
 * steps, each scheduling the next through a TweenNull delay, while the scene field and the
 * talkCharas queue decide what CheckScene does on each next-button press. The m_bGachaEffectPlay
 * flag tells CheckScene whether an empty queue means the reveal should start or the talk is over,
 * and the rarity of the first drawn card selects the sound, back effect and particles.
 */
using LWF;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Uween;

namespace Quavibex
{
	public class GachaTalkView : ViewBase
	{
		[SerializeField]
		private GachaTalkCharacter character1;

		[SerializeField]
		private GachaTalkCharacter character2;

		[SerializeField]
		private GachaTalkCharacter character3;

		[SerializeField]
		private GachaMessageFrame messageFrame;

		[SerializeField]
		private Button nextButton;

		[SerializeField]
		private RawImage backGroundImage;

		[SerializeField]
		private Texture gacha1BackSprite;

		[SerializeField]
		private Texture gacha2BackSprite;

		[SerializeField]
		private UILWFPlayer gacha1BackLwfPlayer;

		[SerializeField]
		private UILWFPlayer gacha2BackLwfPlayer;

		[SerializeField]
		private UILWFPlayer gachaEffect1LwfPlayer;

		[SerializeField]
		private UILWFPlayer gachaEffect2LwfPlayer;

		[SerializeField]
		private UILWFPlayer gachaEffect3LwfPlayer;

		[SerializeField]
		private UILWFPlayer gachaEffect4LwfPlayer;

		[SerializeField]
		private UILWFPlayer gachaEffect5LwfPlayer;

		[SerializeField]
		private GameObject gachaEffectPanel;

		[SerializeField]
		private GameObject particleSakura1;

		[SerializeField]
		private GameObject particleSakura2;

		[SerializeField]
		private GameObject backEffectNewHigh;

		[SerializeField]
		private GameObject backEffectNewMiddle;

		[SerializeField]
		private GameObject backEffectNewLow;

		[SerializeField]
		private GameObject backParticleSindaiLow;

		[SerializeField]
		private GameObject frontParticleSindaiLow;

		[SerializeField]
		private GameObject backParticleOudaiLow;

		[SerializeField]
		private GameObject frontParticleOudaiLow;

		[SerializeField]
		private GameObject backParticleSindaiMiddle;

		[SerializeField]
		private GameObject frontParticleSindaiMiddle;

		[SerializeField]
		private GameObject backParticleOudaiMiddle;

		[SerializeField]
		private GameObject frontParticleOudaiMiddle;

		/// <summary>
		/// Queue of lines still to be spoken; CheckScene reads index 0 and removes it, so lines
		/// play in insertion order: character1, character2, then the born message added in
		/// GachaSceen35.
		/// </summary>
		private List<GachaTalkView.TalkData> talkCharas;

		private Quavibex.Models.Love love;

		private Quavibex.Models.DropCard dropCard;

		private Quavibex.Models.GachaDraw m_gachaDraw;

		/// <summary>
		/// Chooses the background, the particle variants and which result view opens at scene 2.
		/// </summary>
		private GachaTalkView.TalkType eTalkType;

		private GachaTalkView.Context context;

		/// <summary>
		/// Step of the talk state machine read by CheckScene and OnNextClick: 0 initial, 1 talking
		/// (the only state in which next clicks act), 2 moving to the result view, 3 during the
		/// reveal so clicks are ignored.
		/// </summary>
		private int scene;

		/// <summary>
		/// True until GachaSceen35 runs; while true, an emptied talk queue starts the reveal
		/// instead of ending the talk.
		/// </summary>
		private bool m_bGachaEffectPlay;

		/// <summary>
		/// Step counters for the three colour ramps; each ramp method increments its counter before
		/// computing a colour, and SetUpGacha resets them to zero so every ramp starts from its
		/// first step.
		/// </summary>
		private int m_setPatentWhiteCount;

		private int m_setChildWhiteCount;

		private int m_setChilClearCount;

		private List<GachaTalkCharacter> m_loadCharList;

		/// <summary>
		/// Rarity of the first drawn card as an integer, compared against 2, 3, 4 and 5 to pick
		/// sounds and effects.
		/// </summary>
		private int rarity;

		public GachaTalkView() : base()
		{
		}

		/// <summary>
		/// Expects the load context to be a GachaTalkView.Context, whose draw and talk type drive
		/// the whole scene.
		/// </summary>
		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			scene = 0;
			context = viewLoadEvent.Context as GachaTalkView.Context;
			m_gachaDraw = context.gachaDraw;
			eTalkType = context.eTalkType;
			// The subscription exists from load, but OnNextClick only acts while scene is 1, so
			// presses during setup or the reveal are ignored.
			nextButton.OnClickAsObservable().Subscribe<Unit>((Unit _) => this.OnNextClick());
			yield return SetUpGacha();
		}

		public override void OnViewWillRemove()
		{
		}

		/// <summary>
		/// Resets per-run state, loads animations and characters, queues the first two lines and
		/// starts the intro; the character setups are awaited in order so every card is ready
		/// before GachaSceen1 runs.
		/// </summary>
		private IEnumerator SetUpGacha()
		{
			// Sakura particles start stopped; GachaSceen10 plays them only for rarity above 2.
			foreach (Transform child in particleSakura1.transform)
			{
				child.GetComponent<ParticleSystem>().Stop();
			}
			foreach (Transform child in particleSakura2.transform)
			{
				child.GetComponent<ParticleSystem>().Stop();
			}
			string[] strArrays = new string[] { "_10500002", "_10510001", "_10860001", "_10870001", "_10880001", "_10500001" };
			// Preloads every sound effect that GachaSceen1 and GachaSceen9 later play.
			SingletonComponent<SoundService>.Instance.AddLoadSe(strArrays);
			talkCharas = new List<GachaTalkView.TalkData>();
			m_setPatentWhiteCount = 0;
			m_setChildWhiteCount = 0;
			m_setChilClearCount = 0;
			messageFrame.gameObject.SetActive(false);
			m_bGachaEffectPlay = true;
			if (eTalkType != GachaTalkView.TalkType.Gacha1)
			{
				if (eTalkType == GachaTalkView.TalkType.Gacha2)
				{
					backGroundImage.texture = gacha2BackSprite;
					gacha2BackLwfPlayer.Load(null);
				}
			}
			else
			{
				backGroundImage.texture = gacha1BackSprite;
				gacha1BackLwfPlayer.Load(null);
			}
			// Each effect player stops and hides itself as soon as its movie has loaded.
			gachaEffect1LwfPlayer.Load(new Action<Movie>(this.OnLoadGachaEffect1LwfPlayer));
			gachaEffect2LwfPlayer.Load(new Action<Movie>(this.OnLoadGachaEffect2LwfPlayer));
			gachaEffect3LwfPlayer.Load(new Action<Movie>(this.OnLoadGachaEffect3LwfPlayer));
			gachaEffect4LwfPlayer.Load(new Action<Movie>(this.OnLoadGachaEffect4LwfPlayer));
			gachaEffect5LwfPlayer.Load(new Action<Movie>(this.OnLoadGachaEffect5LwfPlayer));
			character1.gameObject.SetActive(true);
			character2.gameObject.SetActive(true);
			Quavibex.Models.Card card = new Quavibex.Models.Card(null);
			card.cardName = m_gachaDraw.messages.message1.cardName;
			card.cardId = m_gachaDraw.messages.message1.cardId;
			yield return character1.Setup(card);
			Quavibex.Models.Card card1 = new Quavibex.Models.Card(null);
			card1.cardName = m_gachaDraw.messages.message2.cardName;
			card1.cardId = m_gachaDraw.messages.message2.cardId;
			yield return character2.Setup(card1);
			Quavibex.Models.Card card2 = new Quavibex.Models.Card(null);
			card2.cardName = m_gachaDraw.messages.bornMessage.cardName;
			card2.cardId = m_gachaDraw.messages.bornMessage.cardId;
			yield return character3.Setup(card2);
			// character3 is prepared now but its image stays hidden until GachaSceen13 shows it
			// for the reveal.
			character3.GetUiCharacter().GetImage().gameObject.SetActive(false);
			m_loadCharList = new List<GachaTalkCharacter>();
			m_loadCharList.Add(character1);
			m_loadCharList.Add(character2);
			m_loadCharList.Add(character3);
			GachaTalkView.TalkData talkDatum = new GachaTalkView.TalkData();
			GachaTalkView.TalkData talkDatum1 = new GachaTalkView.TalkData();
			talkDatum.talkChara = character1;
			talkDatum.message = m_gachaDraw.messages.message1.message;
			talkDatum.openVoiceName = m_gachaDraw.messages.message1.openVoiceName;
			talkDatum1.talkChara = character2;
			talkDatum1.message = m_gachaDraw.messages.message2.message;
			talkDatum1.openVoiceName = m_gachaDraw.messages.message2.openVoiceName;
			talkCharas.Add(talkDatum);
			talkCharas.Add(talkDatum1);
			// Start positions off to the sides; GachaSceen1 tweens them inward to -271 and 320.
			character1.transform.localPosition = new Vector3(-662f, 0f, 0f);
			character2.transform.localPosition = new Vector3(697f, 0f, 0f);
			CardHelper.CardIdInfo cardIdInfo = new CardHelper.CardIdInfo(m_gachaDraw.cards[0].cardId);
			// Rarity is turned to text and parsed back, so its string form has to be a plain
			// integer; for example a rarity that prints as 4 gives 4, which later selects the
			// middle back effect.
			rarity = int.Parse(cardIdInfo.Rarity.ToString());
			GachaSceen1();
			yield break;
		}

		/// <summary>
		/// Advances the talk state machine. A case sets flag when it has nothing to show, which
		/// increments scene and re-runs CheckScene at once; cases that show a line or start an
		/// animation return and wait for a click or a tween callback.
		/// </summary>
		private void CheckScene()
		{
			bool flag = false;
			switch (scene)
			{
				case 0:
				{
					flag = true;
					break;
				}
				case 1:
				{
					// With lines left, the head line's voice and text are shown and it is
					// dequeued; with none left, m_bGachaEffectPlay separates the first pass, which
					// starts the reveal, from the second, which moves on to scene 2.
					if (talkCharas.Count <= 0)
					{
						// Example: after the two opening lines, the third click finds the queue
						// empty with the flag true and calls GachaSceen3; after the born line, the
						// next click finds it empty with the flag false and falls through to scene
						// 2.
						if (!m_bGachaEffectPlay)
						{
							flag = true;
							break;
						}
						else
						{
							GachaSceen3();
							break;
						}
					}
					else
					{
						string cardName = talkCharas[0].talkChara.GetCard().cardName;
						string message = talkCharas[0].message;
						SoundService instance = SingletonComponent<SoundService>.Instance;
						long cardId = talkCharas[0].talkChara.GetCard().cardId;
						long num = talkCharas[0].openVoiceName;
						instance.LoadAndPlay_Voice(cardId, num);
						messageFrame.SetMessage(cardName, message);
						messageFrame.StartMessage();
						talkCharas.RemoveAt(0);
						break;
					}
				}
				case 2:
				{
					// Scene 2 opens the result view matching the talk type, passing the first
					// drawn card and the two selected cards from the opening context.
					if (eTalkType != GachaTalkView.TalkType.Gacha1)
					{
						if (eTalkType == GachaTalkView.TalkType.Gacha2)
						{
							GachaResultBaseView.Context context = new GachaResultBaseView.Context()
							{
								drawCard = m_gachaDraw.cards[0],
								selectCard1 = this.context.selectCard1,
								selectCard2 = this.context.selectCard2
							};
							SingletonComponent<ViewService>.Instance.ChangeView("GachaResultGeneration2View", context, null);
							break;
						}
						else
						{
							this.RemoveSelf();
							return;
						}
					}
					else
					{
						GachaResultBaseView.Context context1 = new GachaResultBaseView.Context()
						{
							drawCard = m_gachaDraw.cards[0],
							selectCard1 = this.context.selectCard1,
							selectCard2 = this.context.selectCard2
						};
						SingletonComponent<ViewService>.Instance.ChangeView("GachaResultGeneration1View", context1, null);
						break;
					}
				}
			}
			if (flag)
			{
				scene++;
				CheckScene();
			}
		}

		/// <summary>
		/// Only acts in scene 1, and reports the tutorial checkpoint after each handled click.
		/// </summary>
		public void OnNextClick()
		{
			if (scene == 1)
			{
				CheckScene();
				SingletonComponent<TutorialService>.Instance.OnCheckPoint();
			}
		}

		private void OnCloseClick()
		{
			RemoveSelf();
		}

		private void OnLoadGachaEffect1LwfPlayer(Movie movie)
		{
			gachaEffect1LwfPlayer.Stop();
			gachaEffect1LwfPlayer.gameObject.SetActive(false);
		}

		private void OnLoadGachaEffect2LwfPlayer(Movie movie)
		{
			gachaEffect2LwfPlayer.Stop();
			gachaEffect2LwfPlayer.gameObject.SetActive(false);
		}

		private void OnLoadGachaEffect3LwfPlayer(Movie movie)
		{
			gachaEffect3LwfPlayer.Stop();
			gachaEffect3LwfPlayer.gameObject.SetActive(false);
			gachaEffect3LwfPlayer.OnSetBlendMode("add");
		}

		private void OnLoadGachaEffect4LwfPlayer(Movie movie)
		{
			gachaEffect4LwfPlayer.Stop();
			gachaEffect4LwfPlayer.gameObject.SetActive(false);
		}

		private void OnLoadGachaEffect5LwfPlayer(Movie movie)
		{
			gachaEffect5LwfPlayer.Stop();
			gachaEffect5LwfPlayer.gameObject.SetActive(false);
		}

		/// <summary>
		/// Raises the additive colour of character1 and character2 by a third per call while
		/// keeping their additive alpha; GachaSceen5, 6 and 7 call it three times, giving 0.33,
		/// 0.67 and then 1.0, full white.
		/// </summary>
		private void ChengeParentCharColor()
		{
			m_setPatentWhiteCount++;
			Color color = new Color(0.33333334f * this.m_setPatentWhiteCount, 0.33333334f * this.m_setPatentWhiteCount, 0.33333334f * this.m_setPatentWhiteCount, this.character1.GetUiCharacter().Additive.a);
			this.character1.GetUiCharacter().Additive = color;
			Color mSetPatentWhiteCount = new Color(0.33333334f * this.m_setPatentWhiteCount, 0.33333334f * this.m_setPatentWhiteCount, 0.33333334f * this.m_setPatentWhiteCount, this.character2.GetUiCharacter().Additive.a);
			this.character2.GetUiCharacter().Additive = mSetPatentWhiteCount;
		}

		/// <summary>
		/// Lowers character3's additive colour from white by one thirteenth per call; the thirteen
		/// calls in GachaSceen22 to GachaSceen34 take it from 12/13 down to 0, leaving the plain
		/// image.
		/// </summary>
		private void ChengeChildCharWhite()
		{
			m_setChildWhiteCount++;
			Color color = new Color(1f - 0.07692308f * this.m_setChildWhiteCount, 1f - 0.07692308f * this.m_setChildWhiteCount, 1f - 0.07692308f * this.m_setChildWhiteCount, 1f);
			this.character3.GetUiCharacter().Additive = color;
		}

		/// <summary>
		/// Raises character3's tint alpha by 0.125 per call; the eight calls in GachaSceen14 to
		/// GachaSceen21 take it from 0.125 to 1.0, fully opaque.
		/// </summary>
		private void ChengeChildCharClear()
		{
			m_setChilClearCount++;
			Color color = new Color(1f, 1f, 1f, 0.125f * this.m_setChilClearCount);
			this.character3.GetUiCharacter().Tint = color;
		}

		/// <summary>
		/// Plays the move sound and slides both characters inward over 29/30 s, 29 frames at 30
		/// fps, then continues to GachaSceen2 once the slide ends.
		/// </summary>
		private void GachaSceen1()
		{
			SingletonComponent<SoundService>.Instance.PlaySe("_10500001", SoundService.AudioSourceChannel.COMMON);
			TweenX.Add(character1.gameObject, 0.96666664f, -271f).EaseOutCubic();
			TweenX.Add(character2.gameObject, 0.96666664f, 320f).EaseOutCubic();
			TweenNull.Add(gameObject, 0.96666664f).Then(GachaSceen2);
		}

		/// <summary>
		/// For rarity 3 and above, starts the sakura particles matching the talk type; at every
		/// rarity it fades the effect panel out over half a second.
		/// </summary>
		private void GachaSceen10()
		{
			if (2 < rarity)
			{
				switch (eTalkType)
				{
					case GachaTalkView.TalkType.Gacha1:
					{
						particleSakura1.SetActive(true);
						foreach (Transform child in particleSakura1.transform)
						{
							child.GetComponent<ParticleSystem>().Play();
						}
						break;
					}
					case GachaTalkView.TalkType.Gacha2:
					{
						particleSakura2.SetActive(true);
						foreach (Transform child in particleSakura2.transform)
						{
							child.GetComponent<ParticleSystem>().Play();
						}
						break;
					}
				}
			}
			TweenA.Add(gachaEffectPanel, 0.5f, 0f);
			TweenNull.Add(gameObject, 0.5f).Then(GachaSceen11);
		}

		/// <summary>
		/// GachaSceen11 and GachaSceen12 only wait, 7/30 s and then 11/30 s, before character3
		/// appears.
		/// </summary>
		private void GachaSceen11()
		{
			TweenNull.Add(gameObject, 0.23333333f).Then(GachaSceen12);
		}

		private void GachaSceen12()
		{
			TweenNull.Add(gameObject, 0.36666667f).Then(GachaSceen13);
		}

		/// <summary>
		/// Shows character3 fully white and fully transparent, the starting point for the fade-in
		/// ramp that follows.
		/// </summary>
		private void GachaSceen13()
		{
			this.character3.GetUiCharacter().GetImage().gameObject.SetActive(true);
			Color white = Color.white;
			this.character3.GetUiCharacter().Additive = white;
			Color mSetChilClearCount = new Color(1f, 1f, 1f, 0f);
			this.character3.GetUiCharacter().Tint = mSetChilClearCount;
			// 0.033333335 s is one frame at 30 fps, so each following step advances its ramp by
			// one frame.
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen14);
		}

		private void GachaSceen14()
		{
			this.ChengeChildCharClear();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen15);
		}

		private void GachaSceen15()
		{
			this.ChengeChildCharClear();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen16);
		}

		private void GachaSceen16()
		{
			this.ChengeChildCharClear();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen17);
		}

		private void GachaSceen17()
		{
			this.ChengeChildCharClear();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen18);
		}

		private void GachaSceen18()
		{
			this.ChengeChildCharClear();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen19);
		}

		private void GachaSceen19()
		{
			this.ChengeChildCharClear();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen20);
		}

		/// <summary>
		/// Runs after the intro slide; moves scene from 0 to 1 and shows the first queued line.
		/// </summary>
		private void GachaSceen2()
		{
			this.messageFrame.gameObject.SetActive(true);
			this.scene++;
			this.CheckScene();
		}

		private void GachaSceen20()
		{
			this.ChengeChildCharClear();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen21);
		}

		/// <summary>
		/// Holds the opaque white image for 7/30 s before the white is faded away.
		/// </summary>
		private void GachaSceen21()
		{
			this.ChengeChildCharClear();
			TweenNull.Add(gameObject, 0.23333333f).Then(GachaSceen22);
		}

		private void GachaSceen22()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen23);
		}

		private void GachaSceen23()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen24);
		}

		private void GachaSceen24()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen25);
		}

		private void GachaSceen25()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen26);
		}

		private void GachaSceen26()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen27);
		}

		private void GachaSceen27()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen28);
		}

		private void GachaSceen28()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen29);
		}

		private void GachaSceen29()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen30);
		}

		/// <summary>
		/// Starts the reveal: setting scene to 3 makes next clicks ignored until GachaSceen35 sets
		/// it back to 1. Both characters slide to the centre and shrink horizontally to 0.71 while
		/// the effect panel fades in.
		/// </summary>
		private void GachaSceen3()
		{
			this.scene = 3;
			this.messageFrame.gameObject.SetActive(false);
			TweenX.Add(this.character1.gameObject, 0.36666667f, 0f).EaseOutSine();
			TweenX.Add(this.character2.gameObject, 0.36666667f, 0f).EaseOutSine();
			TweenSX.Add(this.character1.gameObject, 0.36666667f, 0.71f);
			TweenSX.Add(this.character2.gameObject, 0.36666667f, 0.71f);
			TweenA.Add(this.gachaEffectPanel, 0.36666667f, 1f);
			TweenNull.Add(gameObject, 0.26666668f).Then(GachaSceen4);
		}

		private void GachaSceen30()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen31);
		}

		private void GachaSceen31()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen32);
		}

		private void GachaSceen32()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen33);
		}

		private void GachaSceen33()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen34);
		}

		/// <summary>
		/// The last white step waits two frames before the born line appears.
		/// </summary>
		private void GachaSceen34()
		{
			this.ChengeChildCharWhite();
			TweenNull.Add(gameObject, 0.06666667f).Then(GachaSceen35);
		}

		/// <summary>
		/// Ends the reveal: clearing m_bGachaEffectPlay makes the next empty-queue check end the
		/// talk, then the born message is queued and shown at once by returning to scene 1.
		/// </summary>
		private void GachaSceen35()
		{
			this.m_bGachaEffectPlay = false;
			this.messageFrame.gameObject.SetActive(true);
			GachaTalkView.TalkData talkDatum = new GachaTalkView.TalkData();
			talkDatum.talkChara = this.character3;
			talkDatum.message = this.m_gachaDraw.messages.bornMessage.message;
			talkDatum.openVoiceName = this.m_gachaDraw.messages.bornMessage.openVoiceName;
			this.talkCharas.Add(talkDatum);
			this.scene = 1;
			this.CheckScene();
		}

		/// <summary>
		/// Brings the panel to full opacity before the parents flash white.
		/// </summary>
		private void GachaSceen4()
		{
			TweenA.Add(this.gachaEffectPanel, 0.1f, 1f);
			TweenNull.Add(gameObject, 0f).Then(GachaSceen5);
		}

		private void GachaSceen5()
		{
			this.ChengeParentCharColor();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen6);
		}

		private void GachaSceen6()
		{
			this.ChengeParentCharColor();
			TweenNull.Add(gameObject, 0.033333335f).Then(GachaSceen7);
		}

		private void GachaSceen7()
		{
			this.ChengeParentCharColor();
			// GachaSceen8 is called directly, so the parents are hidden in the same frame as their
			// last white step.
			this.GachaSceen8();
		}

		private void GachaSceen8()
		{
			this.character1.gameObject.SetActive(false);
			this.character2.gameObject.SetActive(false);
			TweenNull.Add(gameObject, 0.5f).Then(GachaSceen9);
		}

		/// <summary>
		/// Picks the sound by rarity: 5 and above plays a single sound; 3 and 4 choose one of two
		/// at random, as does anything below 3, since random.Next(2) returns 0 or 1.
		/// </summary>
		private void GachaSceen9()
		{
			if (this.rarity < 5)
			{
				System.Random random = new System.Random();
				int _number = random.Next(2);
				if (this.rarity >= 3)
				{
					if (_number != 0)
					{
						SingletonComponent<SoundService>.Instance.PlaySe("_10870001", SoundService.AudioSourceChannel.COMMON);
					}
					else
					{
						SingletonComponent<SoundService>.Instance.PlaySe("_10860001", SoundService.AudioSourceChannel.COMMON);
					}
				}
				else if (_number != 0)
				{
					SingletonComponent<SoundService>.Instance.PlaySe("_10510001", SoundService.AudioSourceChannel.COMMON);
				}
				else
				{
					SingletonComponent<SoundService>.Instance.PlaySe("_10500002", SoundService.AudioSourceChannel.COMMON);
				}
			}
			else
			{
				SingletonComponent<SoundService>.Instance.PlaySe("_10880001", SoundService.AudioSourceChannel.COMMON);
			}
			// Back effect by rarity: above 4 the high effect alone; 3 or 4 the middle effect plus
			// Sindai or Oudai middle particles by talk type; 2 and below the low effect plus the
			// matching low particles. Example: rarity 4 on Gacha2 enables backEffectNewMiddle and
			// both Oudai middle particles.
			if (this.rarity > 2)
			{
				if (this.rarity > 4)
				{
					this.backEffectNewHigh.SetActive(true);
				}
				else
				{
					this.backEffectNewMiddle.SetActive(true);
					switch (eTalkType)
					{
						case GachaTalkView.TalkType.Gacha1:
						{
							this.backParticleSindaiMiddle.gameObject.SetActive(true);
							this.frontParticleSindaiMiddle.gameObject.SetActive(true);
							break;
						}
						case GachaTalkView.TalkType.Gacha2:
						{
							this.backParticleOudaiMiddle.gameObject.SetActive(true);
							this.frontParticleOudaiMiddle.gameObject.SetActive(true);
							break;
						}
					}
				}
			}
			else
			{
				this.backEffectNewLow.SetActive(true);
				GachaTalkView.TalkType talkType = this.eTalkType;
				if (talkType == GachaTalkView.TalkType.Gacha1)
				{
					this.backParticleSindaiLow.gameObject.SetActive(true);
					this.frontParticleSindaiLow.gameObject.SetActive(true);
				}
				else if (talkType == GachaTalkView.TalkType.Gacha2)
				{
					this.backParticleOudaiLow.gameObject.SetActive(true);
					this.frontParticleOudaiLow.gameObject.SetActive(true);
				}
			}
			TweenNull.Add(gameObject, 0.1f).Then(GachaSceen10);
		}

		/// <summary>
		/// Data passed in by the opener: the talk type, the draw whose messages and first card
		/// drive the scene, and two cards handed unchanged to the result view.
		/// </summary>
		public class Context : ViewContext
		{
			public GachaTalkView.TalkType eTalkType;

			public Quavibex.Models.GachaDraw gachaDraw;

			public Quavibex.Models.Card selectCard1;

			public Quavibex.Models.Card selectCard2;

			public Context()
			{
			}
		}
		/// <summary>
		/// One queued line: the speaking character, its text, and the voice id passed with the card
		/// id to LoadAndPlay_Voice.
		/// </summary>
		private class TalkData
		{
			public GachaTalkCharacter talkChara;

			public string message;

			public long openVoiceName;

			public TalkData ()
			{
			}
		}

		/// <summary>
		/// Scene numbers match CheckScene's cases, the sound and view names match the strings used
		/// above, and FlashFrameRate matches the 1/30 s step delays.
		/// </summary>
		private static class Constants
		{
			public const float CharaLeftX = -344f;

			public const float CharaRightX = 363f;

			public const int SceneInit = 0;

			public const int SceneTalk = 1;

			public const int SceneEnd = 2;

			public const int SceneEffect = 3;

			public const int FlashFrameRate = 30;

			public const string SeGachaDropRare1_1 = "_10500002";

			public const string SeGachaDropRare1_2 = "_10510001";

			public const string SeGachaDropRare3_1 = "_10860001";

			public const string SeGachaDropRare3_2 = "_10870001";

			public const string SeGachaDropRare5 = "_10880001";

			public const string SeGachCharMove = "_10500001";

			public const string ResultView1 = "GachaResultGeneration1View";

			public const string ResultView2 = "GachaResultGeneration2View";
		}

		public enum TalkType
		{
			Gacha1,
			Gacha2
		}

		public delegate void OnClickColse();
	}
}
