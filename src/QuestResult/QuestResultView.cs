/*
 * Runs the quest result screen. OnViewDidLoad parses the result JSON into a QuestFinish model, and
 * Setup builds everything from it: summary texts, drop icons in a pager, target frames, the rank
 * gauge, rank bars and markers, and up to three rank prize icons. Along the way it collects the
 * newly achieved frames and prizes into lists. The scene field then drives a chain of coroutines
 * through CheckScene, each of which advances scene and calls CheckScene again: target animations,
 * gauge movement, prize animations, drop animations, then the end state. While scene is below
 * SceneQuestEnd the bottom button skips to the end state; after that it hands the model and shared
 * data to the deck result view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quavibex.Models;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Quavibex
{
	public class QuestResultView : ViewBase
	{
		[SerializeField]
		Text titleText;
		[SerializeField]
		Button nextButton;
		[SerializeField]
		Button nextBottomButton;
		[SerializeField]
		Text cardExpText;
		[SerializeField]
		Image userExpImage;
		[SerializeField]
		Text userExpText;
		[SerializeField]
		Image moneyImage;
		[SerializeField]
		Text moneyText;
		[SerializeField]
		Text battleMoneyText;
		/// <summary>
		/// ターゲットリストの親
		/// </summary>
		[SerializeField]
		GameObject targetList;
		/// <summary>
		/// プライズリストの親
		/// </summary>
		[SerializeField]
		GameObject prizeList;
		/// <summary>
		/// ドロップリストのPagerのスクリプト
		/// </summary>
		[SerializeField]
		ScrollPager dropListPager;
		/// <summary>
		/// 集計したランクのオブジェクト
		/// </summary>
		[SerializeField]
		QuestResultRankGuage rankGuage;
		/// <summary>
		/// 御金団子のアイテムの
		/// </summary>
		[SerializeField]
		QuestResultBetIconSet moneyBetCountIcon;
		/// <summary>
		/// 経験値団子
		/// </summary>
		[SerializeField]
		QuestResultBetIconSet expBetCountIcon;
		/// <summary>
		/// ガチャ玉
		/// </summary>
		[SerializeField]
		QuestResultBetIconSet boxBetCountIcon;
		/// <summary>
		/// ターゲットのマウスオン時ののツールチップ画像
		/// </summary>
		[SerializeField]
		GameObject targetTooltip;
		/// <summary>
		/// ターゲットのマウスオン時ののツールチップのテキスト
		/// </summary>
		[SerializeField]
		Text targetTooltipText;
		/// <summary>
		/// 銀と銅と金の表示
		/// </summary>
		[SerializeField]
		QuestResultItemTooltip boxesTooltip;
		/// <summary>
		/// ランク報酬マウスオン時のツールチップ
		/// </summary>
		[SerializeField]
		QuestResultItemTooltip rankPrizeTooltip;
		/// <summary>
		/// 討伐戦リザルトの指定の表示に使う生成するやつ
		/// </summary>
		[SerializeField]
		QuestResultTargetFrame targetFramePrefab;
		/// <summary>
		/// 討伐戦リザルトの報酬ランクの表示に使う生成するやつ
		/// </summary>
		[SerializeField]
		QuestResultPrizeItemIcon prizeItemIconPrefab;
		/// <summary>
		/// ドロップリストの表示に使う生成するやつ
		/// </summary>
		[SerializeField]
		QuestResultBoxesItemIcon dropItemIconPrefab;
		/// <summary>
		/// 指定と報酬ランクの親
		/// </summary>
		[SerializeField]
		GameObject achievementList;
		/// <summary>
		/// 戦貨の親
		/// </summary>
		[SerializeField]
		GameObject battleMoneyRoot;
		/// <summary>
		/// ターゲットツールチップの座標オフセット
		/// </summary>
		[SerializeField]
		Vector3 targetTooltipOffset;
		/// <summary>
		/// 箱ツールチップの座標オフセット
		/// </summary>
		[SerializeField]
		Vector3 boxesToolOffset;
		/// <summary>
		/// レシプ制御だったけど取り合えず残して置いている。使っていない
		/// </summary>
		[SerializeField]
		Vector3 recipeOffset;
		/// <summary>
		/// ランク報酬ツールチップの座標
		/// </summary>
		[SerializeField]
		Vector3 rankPrizeTooltipOffset;
		/// <summary>
		/// 花
		/// </summary>
		[SerializeField]
		GameObject plumObject;
		/// <summary>
		/// 竹
		/// </summary>
		[SerializeField]
		GameObject bambooObject;
		/// <summary>
		/// 松
		/// </summary>
		[SerializeField]
		GameObject pineObject;
		/// <summary>
		/// 上で指定した竹と松を格納する箱
		/// </summary>
		[SerializeField]
		GameObject barGrid;
		/// <summary>
		/// 竹と松
		/// </summary>
		[SerializeField]
		QuestTargetBar barPrefab;

		/// <summary>
		/// 定数群
		/// </summary>
		private static class Constants
		{
			/// <summary>
			/// 初期シーンインデックス
			/// </summary>
			public const int SceneInit = 0;

			/// <summary>
			/// 集計シーンインデックス
			/// </summary>
			public const int SceneTargetResult = 1;

			/// <summary>
			/// 報酬獲得＿１シーンインデックス
			/// </summary>
			public const int SceneTargetReward1 = 2;

			/// <summary>
			/// 報酬獲得_2シーンインデックス
			/// </summary>
			public const int SceneTargetReward2 = 3;

			/// <summary>
			/// クエスト報酬シーンインデックス
			/// </summary>
			public const int SceneQuestReward = 4;

			/// <summary>
			/// 終了シーンインデックス
			/// </summary>
			public const int SceneQuestEnd = 5;


			//-------------ターゲットtooltipのデフォルトの範囲------------------

			/// <summary>
			/// X座標
			/// </summary>

			public const float DefoTragetToolThipX = -293;

			/// <summary>
			/// Y座標
			/// </summary>
			public const float DefoTragetToolThipY = 100.0f;

			/// <summary>
			/// ツールチップ画像ののXサイズ
			/// </summary>
			public const float TragetSizeX = 276.0f;

			/// <summary>
			/// ツールチップ画像ののYサイズ
			/// </summary>
			public const float TragetSizeY = 35.0f;
			//-------------ランク報酬tooltipのデフォルトの範囲------------------

			/// <summary>
			/// 表示範囲のデフォルトのX座標を変える
			/// </summary>
			public const  float DefoRankPrizeToolThipX = -294.0f;

			/// <summary>
			/// 表示範囲のデフォルトのY座標を変える
			/// </summary>
			public const float DefoRankPrizeToolThipY = -111.0f;

			/// <summary>
			/// ツールチップの表示サイズディバイダX
			/// </summary>
			public const float RankPrizeSizeX = 170.0f;

			//-------------ドロップtooltipのデフォルトの範囲------------------
			/// <summary>
			/// 表示範囲のデフォルトのX座標を変える
			/// </summary>
			public const float DefoDropToolThipX = 152.0f;
			/// <summary>
			/// 表示範囲のデフォルトのY座標を変える
			/// </summary>
			public const float DefoDropToolThipY = 92.0f;
			/// <summary>
			/// ツールチップの表示サイズディバイダ
			/// </summary>
			public const float DropSizeX = 60.0f;

			/// <summary>
			/// ツールチップの表示サイズディバイダ
			/// </summary>
			public const float DropSizeY = 52.0f;
			/// <summary>
			/// 一つの順位さらで移動する量
			/// </summary>
			public const int OneMemoryX = 87;

		}
		/// <summary>
		/// 演出の現在のシーン番号
		/// </summary>
		int scene;
		/// <summary>
		/// リーダのカードId
		/// </summary>
		long leaderCardId;
		/// <summary>
		/// Payload the previous view passes in. OnViewDidLoad casts the load context to this type
		/// with as, so a context of any other type ends in a NullReferenceException.
		/// </summary>
		public class Context : ViewContext
		{
			/// <summary>
			/// リザルトAPIの結果
			/// </summary>
			public JsonObject resultInfo;
			public QuestShared shared;
		}
		/// <summary>
		/// 討伐戦リザルトの終了報告を管理するクラス
		/// </summary>
		Quavibex.Models.QuestFinish m_questFinishInfo;
		/// <summary>
		/// Passed unchanged to the next view's context in OnClickNextButton.
		/// </summary>
		Quavibex.Models.QuestShared m_shared;
		/// <summary>
		/// 達成した指定フレームリスト
		/// </summary>
		List<QuestResultTargetFrame> achievementTargetFrames;
		/// <summary>
		/// 達成したランク報酬リスト
		/// </summary>
		List<QuestResultPrizeItemIcon> achievementPrizeIcons;
		/// <summary>
		/// ドロップリスト
		/// </summary>
		List<QuestResultBoxesItemIcon> dropItemIcons;

		public override IEnumerator OnViewDidLoad(ViewLoadEvent viewLoadEvent)
		{
			//進行状況の初期化
			scene = Constants.SceneInit;

			//討伐戦リザルトの情報をコンストラクタに渡す
			var resultInfo = (viewLoadEvent.Context as Context).resultInfo;
			var dictionary = resultInfo.dictionary;
			// The model must exist before Initialized runs, because Setup reads it throughout.
			m_questFinishInfo = new Quavibex.Models.QuestFinish(dictionary);

			m_shared = (viewLoadEvent.Context as Context).shared;
			Initialized();

			SingletonComponent<SoundService>.Instance.AddLoadSe(new[] { "_10840001", "_10850001" });

			yield break;
		}

		public override void OnViewDidAdd(ViewLoadEvent viewLoadEvent)
		{
			// BGM再生
			SingletonComponent<SoundService>.Instance.Play(BgmKeys.QuestResult);
		}

		/// <summary>
		/// 画面の初期化
		/// </summary>
		private void Initialized()
		{
		    nextBottomButton.gameObject.SetActive(true);
			// With raycasts off, the upper button's image takes no pointer events; only the bottom
			// button is subscribed to the click handler.
			nextButton.image.raycastTarget = false;
            nextBottomButton.OnClickAsObservable()
                .Subscribe(_=> OnClickNextButton());

			//画面の情報をセットアップします
			Setup();
		}
		/// <summary>
		/// 画面の情報をセットアップします
		/// </summary>
		public void Setup()
		{
			//リーダーのユニットかった時の処理
			if (m_questFinishInfo.growthCardList != null)
			foreach (var info in m_questFinishInfo.growthCardList)
			{
				// If several cards are marked leader, the last one in the list wins; if none is,
				// leaderCardId keeps its previous value, 0 by default, for the voice calls.
				if (info.card.leader)
				{
					leaderCardId = info.card.cardId;
				}
			}

			//クエスト名称
			titleText.text = m_questFinishInfo.questName;

			//ユーザー経験値
			userExpText.text = m_questFinishInfo.userExp.ToString();

			//カード経験値
			cardExpText.text = m_questFinishInfo.cardExp.ToString();

			//界貨を得た時
			moneyText.text = m_questFinishInfo.money.ToString();

			//戦貨を得た時
			battleMoneyText.text = m_questFinishInfo.battleCoin.ToString();

			// The battle coin row is hidden when no battle coins were earned.
			battleMoneyRoot.gameObject.SetActive(m_questFinishInfo.battleCoin != 0);

			//デイリークエストだったら
			if (m_questFinishInfo.questType == QuestFinish.Constants.QuestTypeWeek)
			{
				moneyBetCountIcon.gameObject.SetActive(true);
				expBetCountIcon.gameObject.SetActive(true);
				boxBetCountIcon.gameObject.SetActive(true);
				moneyBetCountIcon.SetNum(m_questFinishInfo.moneyQuestBetCount);
				expBetCountIcon.SetNum(m_questFinishInfo.expQuestBetCount);
				boxBetCountIcon.SetNum(m_questFinishInfo.boxQuestBetCount);
			}
			else
			{
				moneyBetCountIcon.gameObject.SetActive(false);
				expBetCountIcon.gameObject.SetActive(false);
				boxBetCountIcon.gameObject.SetActive(false);
			}

			//ドロップリスト生成
			dropItemIcons = new List<QuestResultBoxesItemIcon>();
			int childCount = 0;
			if (null != m_questFinishInfo.dropList)
			{
				// Icons are created in ascending displayIndex order, and their indices count from
				// 0 in that sorted order, not in the model's list order.
				var dropList = m_questFinishInfo.dropList.OrderBy(value => value.displayIndex).ToList();
				foreach (var item in dropList)
				{
					var newBoxesIcon = Instantiate(dropItemIconPrefab);
					dropListPager.SetChild(newBoxesIcon.gameObject);
					newBoxesIcon.Setup(item);
					newBoxesIcon.SetupIndex(childCount);
					newBoxesIcon.SetOnMouseEvent(DropOnMouseEvent);
					newBoxesIcon.SetOffMouseEvent(DropOffMouseEvent);
					dropItemIcons.Add(newBoxesIcon);

					childCount++;
				}
			}
			//指定の達成状況のリスト
			achievementTargetFrames = new List<QuestResultTargetFrame>();
			//報酬ランクの達成状況のリスト
			achievementPrizeIcons = new List<QuestResultPrizeItemIcon>();
			//報酬ランク
			long firstClearCount = 0;
			//報酬ランク
			long clearedCount = 0;
			//ターゲットフレーム
			int targetCount = 0;
			// Without any targets, no frames, gauge rank, bars or prize icons are set up, and the
			// whole achievement area is hidden. The two achievement lists stay empty, so their
			// scenes pass straight through.
			if (m_questFinishInfo.targetList != null && 0 < m_questFinishInfo.targetList.Count)
			{
				foreach (var target in m_questFinishInfo.targetList)
				{
					var newTarget = Instantiate(targetFramePrefab);
					newTarget.transform.SetParent(targetList.transform, false);
					newTarget.Setup(target);
					newTarget.SetupIndex(targetCount);
					newTarget.SetOnMouseEvent(TargetOnMouseEvent);
					newTarget.SetOffMouseEvent(TargetOffMouseEvent);

					// Only newly cleared targets are queued for the animation; targets cleared
					// before get the achievement image at once. Both kinds feed the counts that
					// the gauge and the prize checks use, and any other positive value counts
					// toward neither.
					if (0 < target.targetClear)
					{
						if (target.targetClear == (long)QuestFinish.Target.TargetClear.first)
						{
							//今回クリアした数
							firstClearCount++;
							//演出で光る物を登録
							achievementTargetFrames.Add(newTarget);
						}
						else if (target.targetClear == (long)QuestFinish.Target.TargetClear.Cleared)
						{
							//クリア済みの数
							clearedCount++;
							newTarget.SetUpAchievement();
						}
					}

					targetCount++;
				}

				//ランクを設定
				rankGuage.SetRank(firstClearCount, clearedCount);

				int prizeCount = 0;
				if (m_questFinishInfo.rankPrizeList != null)
				{
					// Prizes are ordered by rankId, highest first, and only the first three are
					// shown or used for the bars.
					var rankPrize = m_questFinishInfo.rankPrizeList.OrderByDescending(value => value.rankId).ToList();
					//竹梅花位置調整様
					var rankObject = new GameObject[]
					{
						plumObject,bambooObject,pineObject
					};

					//折れ線グラフの配置
					var index = rankPrize.Take(3).Select(value => (int)value.point).ToArray();
					// rank carries over between prizes, so each prize adds bars only from the
					// previous prize's point up to its own. With points 2, 4 and 6, this builds
					// two bars of image 1, two of image 2 and two of image 3, and moves the three
					// markers to x = 174, 348 and 522. A point not above the previous one adds no
					// bars.
					int rank = 0;
					for (int prize = 0; prize < index.Length; prize++)
					{
						for (; rank < index[prize]; rank++)
						{
							var prizeTargetBar = Instantiate(barPrefab);
							prizeTargetBar.transform.SetParent(barGrid.transform, false);
							prizeTargetBar.SetImage(prize + 1);
						}

						// rankObject holds exactly three markers and index has at most three
						// entries, so prize always stays within range.
						var localPos = rankObject[prize].transform.localPosition;
						localPos.x = (index[prize]) * Constants.OneMemoryX;
						rankObject[prize].transform.localPosition = localPos;

					}
					//ランク報酬アイコンのセットアップ
					for (int prize = 0; prize < 3; prize++)
					{
						// The prize icons are the first three existing children of prizeList, not
						// new instances; with fewer than three prizes, the remaining icons are
						// hidden.
						var prizeItemIcon = prizeList.transform.GetChild(prize).GetComponent<QuestResultPrizeItemIcon>();
						//ランク分非表示
						if (rankPrize.Count <= prize)
						{
							prizeItemIcon.gameObject.SetActive(false);
						}
						else
						{
							var rankInfo = rankPrize[prize];

							//セットアップ
							prizeItemIcon.Setup(rankInfo);
							prizeItemIcon.Prize = rankInfo;
							prizeItemIcon.SetupIndex(prizeCount);
							prizeItemIcon.SetOnMouseEvent(RankPrizeOnMouseEvent);
							prizeItemIcon.SetOffMouseEvent(RankPrizeOffMouseEvent);
							// For example, with clearedCount 1 and firstClearCount 2: a prize at
							// point 1 shows its image at once, a prize at point 2 or 3 is queued
							// for the animation, and a prize at point 4 gets neither.
							prizeItemIcon.SetUpAchievement(rankInfo.point <= clearedCount);

							//今回報酬を得た分を演出を別で登録
							if (rankInfo.point > clearedCount && rankInfo.point <= firstClearCount + clearedCount)
							{
								achievementPrizeIcons.Add(prizeItemIcon);
							}

							prizeCount++;
						}
					}
					}
			}
			else
			{
				achievementList.SetActive(false);
			}

			//演出開始文
			scene = Constants.SceneTargetResult;
			// Starting at SceneTargetResult begins the animation chain as soon as setup ends.
			CheckScene();
		}
		/// <summary>
		/// 討伐戦リザルトの演出進行を管理します
		/// </summary>
		private void CheckScene()
		{
			// SceneInit and SceneQuestEnd start nothing, and any value past SceneQuestEnd also
			// matches no case, so the chain stops there.
			switch (scene)
			{
				case Constants.SceneInit:
					break;

				case Constants.SceneTargetResult:
					StartCoroutine(SceneTargetResult());
					break;

				case Constants.SceneTargetReward1:
					StartCoroutine(SceneTargetReward1());
					break;

				case Constants.SceneTargetReward2:
					StartCoroutine(SceneTargetReward2());
					break;

				case Constants.SceneQuestReward:
					StartCoroutine(SceneQuestReward());
					break;
			}
		}
		/// <summary>
		/// 指定の演出
		/// </summary>
		IEnumerator SceneTargetResult()
		{
			// One voice line plays for the leader card when at least one target was newly cleared,
			// and a different one otherwise.
			if (0 < achievementTargetFrames.Count)
			{
				//ボイス再生
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(leaderCardId, 10100002);
			}
			else
			{
				SingletonComponent<SoundService>.Instance.LoadAndPlay_Voice(leaderCardId, 10100003);
			}

			int startIndex = 0;
			// When a frame's animation has not loaded yet, StartAchievementMove returns false and
			// the decrement cancels the increment, so the same frame is retried on the next frame.
			// A frame that does play is followed by a 0.2 second pause before the next one.
			while (startIndex < achievementTargetFrames.Count)
			{

				if (!achievementTargetFrames[startIndex].StartAchievementMove())
				{
					//失敗
					yield return new WaitForEndOfFrame();
					startIndex--;
				}
				else
				{
					//成功
					yield return new WaitForSeconds(0.2f);
				}
				startIndex++;

			}

			// Advancing scene before calling CheckScene chains into the gauge animation; every
			// scene coroutine ends with this same pattern.
			scene++;
			CheckScene();

			yield break;
		}

		/// <summary>
		/// 報酬演出1
		/// </summary>
		IEnumerator SceneTargetReward1()
		{
			var isEnd = false;
			while (!isEnd)
			{
				// MoveGage lowers the slider by 0.01 per call, roughly every 0.01 seconds, until
				// it reports the end.
				isEnd = rankGuage.MoveGage();

				if (!isEnd)
				{
					yield return new WaitForSeconds(0.01f);  // 0.01秒待機する			
				}
			}

			scene++;
			CheckScene();

			yield break;
		}

		/// <summary>
		/// 報酬演出２
		/// </summary>
		IEnumerator SceneTargetReward2()
		{
			int startIndex = 0;
			// Same retry loop as SceneTargetResult, run over the prizes whose rank was reached
			// this run.
			while (startIndex < achievementPrizeIcons.Count)
			{

				if (!achievementPrizeIcons[startIndex].StartAchievementMove())
				{
					//失敗
					yield return new WaitForEndOfFrame();
					startIndex--;
				}
				else
				{
					//成功
					yield return new WaitForSeconds(0.2f);
				}
				startIndex++;

			}

			scene++;
			CheckScene();
			yield break;

		}

		/// <summary>
		/// 討伐戦リザルトの演出
		/// </summary>
		IEnumerator SceneQuestReward()
		{
			// Drops animate in a growing window: maxViewCont is how many icons from the front of
			// the list are advanced each tick, starting at one.
			var maxViewCont = 1;
			var nextMoveCount = 0;
			while (dropItemIcons.Count > 0)
			{
				for (int i = 0; i < maxViewCont; i++)
				{
					var isEnd = dropItemIcons[i].PlayAnimation();
					if (isEnd)
					{
						// A finished icon is removed, and the window shrinks with it, so the icons
						// behind it move forward without joining the window. The i decrement
						// revisits the slot the next icon now fills, but only while that slot is
						// still inside the window.
						dropItemIcons.RemoveAt(i);
						i--;
						maxViewCont--;
					}
				}
				yield return new WaitForSeconds(0.01f);
				nextMoveCount++;

				// The window widens by one on ticks whose count has neither the 2 bit nor the 8
				// bit set, such as 1, 4, 5 and 16, and never beyond the number of icons left.
				if ((nextMoveCount & 10) == 0 && maxViewCont < dropItemIcons.Count)
				{
					maxViewCont++;
				}
			}

			scene++;
			CheckScene();
			yield break;
		}

		/// <summary>
		/// アニメーションスキップボタンを押下した時に呼ばれる
		/// </summary>
		private void EndAnimation()
		{
			//全てのアニメーションを停止させる
			achievementTargetFrames.ForEach(TargetFrame => TargetFrame.StartAchievementMove());
			rankGuage.EndMoveGage();
			achievementPrizeIcons.ForEach(prizeIcon => prizeIcon.StartAchievementMove());
			// Skipping plays any target and prize animations not yet started, snaps the gauge to
			// its end and skips every drop animation still listed. It then sets the end scene, so
			// the next click changes view.
			dropItemIcons.ForEach(dropItem => dropItem.SkipAnimation());

			scene = Constants.SceneQuestEnd;
		}

		/// <summary>
		/// Called when [quest result list UI mouse over event].
		/// </summary>
		/// <param name="itemName">
		/// Item name.
		/// </param>
		private void OnMouseEnterBoxesIcon(string itemName)
		{
			boxesTooltip.SetItem(itemName);
		}


		/// <summary>
		/// ターゲットマウスオンの時のイベント
		/// </summary>
		/// <param name="frame">Frame.</param>
		private void TargetOnMouseEvent(QuestResultTargetFrame frame)
		{
			targetTooltip.SetActive(true);
			targetTooltipText.text = frame.GetTarget().tooltip;
			// Each tooltip is placed at the hovered element's world position plus a serialized
			// offset.
			targetTooltip.transform.position = frame.transform.position + targetTooltipOffset;
		}
		/// <summary>
		/// ターゲットマウスオフの時のイベント名
		/// </summary>
		private void TargetOffMouseEvent()
		{
			targetTooltip.SetActive(false);
		}

		/// <summary>
		/// マウスオンしたときのイベント
		/// </summary>
		/// <param name="frame">frame</param>
		private void RankPrizeOnMouseEvent(QuestResultPrizeItemIcon frame)
		{
			rankPrizeTooltip.gameObject.SetActive(true);
			// Currency prizes show their amount after the label; item, equipment, card and recipe
			// prizes show only the name. A prize type that matches no case keeps the previous
			// tooltip text.
			switch (frame.Prize.prizeType)
			{
				case QuestFinish.RankPrize.Constants.PrizeTypeMoney:
					rankPrizeTooltip.SetItem("界貨×" + frame.Prize.money);
					break;
				case QuestFinish.RankPrize.Constants.PrizeTypeBattleCoin:
					rankPrizeTooltip.SetItem("戦貨×" + frame.Prize.battleCoin);
					break;
				case QuestFinish.RankPrize.Constants.PrizeTypeMagic:
					rankPrizeTooltip.SetItem("御統珠×" + frame.Prize.magic);
					break;
				case QuestFinish.RankPrize.Constants.PrizeTypeItem:
					rankPrizeTooltip.SetItem(frame.Prize.itemName);
					break;
				case QuestFinish.RankPrize.Constants.PrizeTypeEquipments:
					rankPrizeTooltip.SetItem(frame.Prize.itemName);
					break;
				case QuestFinish.RankPrize.Constants.PrizeTypeCard:
					rankPrizeTooltip.SetItem(frame.Prize.cardName);
					break;
				case QuestFinish.RankPrize.Constants.PrizeTypeRecipe:
					rankPrizeTooltip.SetItem(frame.Prize.recipeName);
					break;
			}
			rankPrizeTooltip.transform.position = frame.transform.position + rankPrizeTooltipOffset;
		}
		/// <summary>
		/// ランクボーナスオフ
		/// </summary>
		private void RankPrizeOffMouseEvent()
		{
			rankPrizeTooltip.gameObject.SetActive(false);
		}

		/// <summary>
		/// マウスオンのイベント
		/// </summary>
		/// <param name="icon">Icon.</param>
		private void DropOnMouseEvent(QuestResultBoxesItemIcon icon)
		{
			boxesTooltip.gameObject.SetActive(true);
			boxesTooltip.SetItem(icon.GetDrop().tooltip);
			boxesTooltip.transform.position = icon.transform.position + boxesToolOffset;
		}

		/// <summary>
		/// マウスオフのイベント
		/// </summary>
		private void DropOffMouseEvent()
		{
			boxesTooltip.gameObject.SetActive(false);
		}

		/// <summary>
		/// スキップボタンが押下した時に呼ばれる
		/// </summary>
		private void OnClickNextButton()
		{
		    // Before the end scene a click only skips the animations; the first click at or after
		    // the end scene changes to the deck result view.
		    if (scene < Constants.SceneQuestEnd)
				{
					EndAnimation();
					return;
				}

			var context = new QuestResultDeckView.Context();
			context.questFinishInfo = m_questFinishInfo;
			context.shared = m_shared;
			SingletonComponent<ViewService>.Instance.ChangeView(context);
		}

	}
}
