/*
 * Builds a stage's goal panel: up to six goal entries, a segmented progress bar, three rank
 * markers placed along it and three rank reward entries. setup stores the stage and its three rank
 * positions. creatUI then fills the goals and counts how many are cleared, and that count drives
 * the bar scale, the marker positions and the reward states. Awake must run before setup, because
 * it builds the arrays that creatUI indexes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Quavibex;
using Quavibex.Models;

namespace Quavibex
{
    public class TargetWindow : MonoBehaviour
    {
        /// <summary>
        /// OneMemoryX is the width in local units of one bar segment and is used to place the rank
        /// markers.
        /// </summary>
        private static class Constants
        {
            //メモリの最大数-
            public const int      MaxMemory                 = 6;

            //メモリの横の長さ-
            public const int      OneMemoryX                = 87;
        }

        //ウィンドウタイプ-
        public enum WindowType
        {
            Quest,
            Lore,
        }

        //成功数のメモリバー
        [SerializeField]
        private TargetModel         target1;

        [SerializeField]
        private TargetModel         target2;

        [SerializeField]
        private TargetModel         target3;

        [SerializeField]
        private TargetModel         target4;

        [SerializeField]
        private TargetModel         target5;

        [SerializeField]
        private TargetModel         target6;

        [SerializeField]
        private Image               memoryBar;

        [SerializeField]
        private GameObject          plumObject;

        [SerializeField]
        private GameObject          bambooObject;

        [SerializeField]
        private GameObject          pineObject;

        [SerializeField]
        private AchievementModel    achievement1;

        [SerializeField]
        private AchievementModel    achievement2;

        [SerializeField]
        private AchievementModel    achievement3;

        //情報表示テキスト
        [SerializeField]
        private Text                informationText;

        //各章の目標-
        [SerializeField]
        private GameObject          TargetDataObject;

        //バーグリッド
        [SerializeField]
        private GameObject          barGrid;

        //バーのプレファブ
        [SerializeField]
        private QuestTargetBar      barPrefab;
        
        //目標
        private TargetModel[]   targets;

        //ランク位置(下から松、竹、梅)
        private int[]           rankPosition;

        //ランク報酬オブジェクト格納
        private AchievementModel[]       achievement;

        // ランク描画オブジェクト群
        private GameObject[]    rankObjects;

        //データ
        private QuestStage      questStage;

        //クリア数カウント
        private int             clearNum;
void Awake(){
rankObjects = new GameObject[] {
this.plumObject,
this.bambooObject,
this.pineObject,
};
this.targets = new TargetModel[] {
target1, target2, target3, target4, target5, target6,
};
this.achievement = new AchievementModel[] {
this.achievement1,
this.achievement2,
this.achievement3,
};
}
/// <summary>
/// ターゲットウィンドウをセットアップする
/// </summary>
/// <param name="questStage"></param>
/// <param name="eWindowType"></param>
public void setup( QuestStage questStage, WindowType eWindowType = WindowType.Quest)
{
this.questStage = questStage;
// Kept in plum, bamboo, pine order to match rankObjects and achievement, so index i means the same
// rank in all three arrays.
this.rankPosition   = new int[] {
this.questStage.plumPosition,
this.questStage.bambooPosition,
this.questStage.pinePosition,
};
creatUI();
}
/// <summary>
/// 託した想いの表示を作成する
/// </summary>
private void creatUI()
{
// With no goals, only the info text and the goal container are toggled; the bar, markers and
// rewards stay as they were.
if(this.questStage.targets.Count <= 0)
{
//託した想いが無い時
this.informationText.gameObject.SetActive(true);
TargetDataObject.SetActive(false);
return;
}

this.informationText.gameObject.SetActive(false);
TargetDataObject.SetActive(true);

this.clearNum = 0;
//綴られし想いの情報
for(int i = 0 ; i < this.questStage.targets.Count; i++)
{
if(this.targets[i].setup(this.questStage.targets[i]))
this.clearNum++;
}

//成功数のメモリバーをセットする
for(int child = 0 ; child < this.barGrid.transform.childCount; child ++)
Destroy(this.barGrid.transform.GetChild(child).gameObject);

//メモリ配置
int maxMemory = 0;
// maxMemory carries over between ranks, so each rank adds segments only from the previous rank's
// position up to its own. With positions 2, 4, 6, plum gets segments 0-1 with image 1, bamboo 2-3
// with image 2 and pine 4-5 with image 3. Destroy is deferred to the end of the frame, so the old
// segments disappear after these are added.
for (int i =0; i < this.rankPosition.Length; ++i)
{
for(; maxMemory < this.rankPosition[i]; ++maxMemory)
{
var bar = Instantiate(this.barPrefab);
bar.transform.SetParent(barGrid.transform, false);
bar.SetImage(i + 1);
}
var pos = this.rankObjects[i].transform.localPosition;
// A marker sits at its position times the segment width; for example, position 4 gives x = 348.
pos.x = this.rankPosition[i] * Constants.OneMemoryX;
this.rankObjects[i].transform.localPosition = pos;
}

//MaxmemoryBarをクリア数*16.66%で減らす
var scale = Vector3.one;
if(this.clearNum > 0)
{
// Each cleared goal removes one sixth of the bar's x scale: 3 clears give 1 - 0.5 = 0.5, and 6
// give about 0.
scale.x = 1.00f - ( 0.16666667f * this.clearNum );
}
this.memoryBar.gameObject.transform.localScale = scale;

//ランク報酬
for(int i = 0; i < this.rankPosition.Length; i++)
{
bool b = false;
// A rank is achieved once the clear count reaches its position; with positions 2, 4, 6 and 4
// clears, plum and bamboo are achieved.
if(this.clearNum >= this.rankPosition[i])
b = true;

// A stage with fewer prizes than ranks passes null for the missing ranks.
var rank = questStage.rankPrize.Count > i ? questStage.rankPrize[i] : null;
this.achievement[i].setup(rank, b);
}
}
}
}
