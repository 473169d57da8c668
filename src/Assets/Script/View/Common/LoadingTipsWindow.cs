/*
 * Shows one loading-screen hint when the component starts: it reads the player's level from the
 * user service and counts how many level thresholds that level meets. It uses that count to pick
 * one of three hint pools, then draws one hint from that pool at random. The hint's message goes
 * into a Text, and its number is used to load a matching Sprite from an asset bundle into an
 * Image. All hint data lives in a private static table: numbered message entries, the level
 * thresholds, and three arrays of hints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quavibex
{
    /// <summary>
    /// Attach to the loading window prefab and assign both serialized references in the inspector.
    /// All work happens once, in Start, so a given instance shows a single hint for its whole life.
    /// To show a new hint, create a new instance or re-enable logic elsewhere; nothing here picks
    /// again.
    /// </summary>
    public class LoadingTipsWindow : MonoBehaviour
    {
        /// <summary>
        /// Target for the hint picture. It is only overwritten when the bundle load returns a
        /// sprite, so whatever sprite the prefab assigns is what shows if loading fails.
        /// </summary>
        [SerializeField]
        private Image tipsImage;

        /// <summary>
        /// Target for the hint message. It is always written in Start, so it must be assigned in
        /// the inspector or Start throws before the image step runs.
        /// </summary>
        [SerializeField]
        private Text tipsText;

        /// <summary>
        /// Hint pools indexed by the bucket computed in Start: index 0 is the lowest band and index
        /// 2 the highest. Its count must be exactly one more than the number of entries in
        /// Constants.UserLevels, because the bucket index can range from 0 up to that length.
        /// </summary>
        private List<TipsData[]> UserLevelTips;

        // Use this for initialization
        void Start()
        {
            // Built in Start rather than in a field initializer. The order of the three arrays
            // here is what maps each bucket to its pool, so reordering them changes which players
            // see which hints.
            this.UserLevelTips = new List<TipsData[]>
            {
                Constants.UserLevel1Tips,
                Constants.UserLevel2Tips,
                Constants.UserLevel3Tips,
            };

            // A missing status is treated as level 0. Level 0 meets no threshold, so such a player
            // falls into the first, smallest pool.
            var playerLevel = (SingletonComponent<UserService>.Instance.status != null) ? SingletonComponent<UserService>.Instance.status.level : 0;

            // Bucket index equals the number of thresholds the player's level has reached. With
            // thresholds 5 and 10, a level 3 player gets 0, a level 5 player gets 1, and a level
            // 12 player gets 2.
            var userLevel = 0;
            // Every threshold is checked with no early exit. The result is a count of those met,
            // so it does not depend on the thresholds being sorted. The count can never exceed
            // UserLevels.Length.
            for (var i = 0; i < Constants.UserLevels.Length; ++i)
            {
                // The comparison is inclusive, so reaching a threshold exactly already moves the
                // player up a band. For example, level 10 counts both 5 and 10 and lands in bucket
                // 2.
                if (playerLevel >= Constants.UserLevels[i])
                {
                    ++userLevel;
                }
            }

            // Adding a threshold to Constants.UserLevels without adding a matching pool to
            // UserLevelTips would let this index reach past the end of the list.
            var tipsList = this.UserLevelTips[userLevel];
            // The integer overload of Range excludes its upper bound, so index lies between 0 and
            // Length - 1. For the first pool of 45 hints, the result is 0 to 44. Each pool must be
            // non-empty: Range(0, 0) returns 0, and indexing an empty array with it throws.
            var index = UnityEngine.Random.Range(0, tipsList.Length);
            // The chosen entry is one of the shared static instances from Constants, not a copy.
            // Writing to its fields would change that hint for every later window.
            var tipsData = tipsList[index];

            // The message is set before the sprite load, so the text appears even if the bundle
            // lookup yields nothing.
            this.tipsText.text = tipsData.message;

            // The asset name comes from the hint's number rather than its position in the pool.
            // The same hint therefore shows the same picture whichever band picked it. Keep each
            // number in step with its bundled image.
            var tipsImageSprite = SingletonComponent<AssetBundleService>.Instance.LoadAsset<Sprite>(
                ImageHelper.GetLoadingTips(tipsData.number),
                BundleCacheLevel.MIN,
                false);
            
            // A null result leaves the Image as it was, so a missing or unloadable picture does
            // not blank out the current sprite.
            if (tipsImageSprite != null)
            {
                this.tipsImage.sprite = tipsImageSprite;
            }
        }

        /// <summary>
        /// A single hint: the text to display and the number used to find its picture. Both fields
        /// are public and mutable, but the only instances are created once in Constants and shared
        /// by all three pools.
        /// </summary>
        private class TipsData
        {
            /// <summary>
            /// Stores its arguments as given, with no checks. An empty message or a number with no
            /// matching asset is passed through unchanged to Start.
            /// </summary>
            public TipsData(string message, long number)
            {
                this.message = message;
                this.number = number;
            }

            /// <summary>
            /// Shown verbatim in tipsText; nothing here trims, wraps or localises it.
            /// </summary>
            public string message;
            /// <summary>
            /// Passed to ImageHelper.GetLoadingTips to name the sprite asset. In every entry below,
            /// it equals the numeric suffix of the field holding that entry, from 1 to 101.
            /// </summary>
            public long number;
        }

        /// <summary>
        /// Static data read by Start. C# runs static field initializers in the order they are
        /// written, so every TipsDataN entry must stay above the pool arrays that reference it. If
        /// a pool were moved above an entry it lists, that slot would hold null, and Start would
        /// throw when reading its message.
        /// </summary>
        private static class Constants
        {
            /// <summary>
            /// Entries 1 to 101 each pair a message with the number of the same value. An entry
            /// only appears to players if at least one pool array lists it; declaring it is not
            /// enough.
            /// </summary>
            public static readonly TipsData TipsData1 = new TipsData("左上のボタンからいつでも本殿に戻れますよ！", 1);
            public static readonly TipsData TipsData2 = new TipsData("お伽番(おとぎばん)は英傑一覧から任命することができます！", 2);
            public static readonly TipsData TipsData3 = new TipsData("鶺鴒台(せきれいだい)は二十四時間に一回、御統珠(みすまる)を消費せずに使用できますよ！", 3);
            public static readonly TipsData TipsData4 = new TipsData("不要な装備や素材は、『道具』から売却できますよ！", 4);
            public static readonly TipsData TipsData5 = new TipsData("英傑にはそれぞれ好きな花があります。『兵舎』の『贈物(おくりもの)』からあげてみましょう！", 5);
            public static readonly TipsData TipsData6 = new TipsData("英傑に花を贈物であげると「親愛度」を上昇させることができますよ！", 6);
            public static readonly TipsData TipsData7 = new TipsData("英傑との「親愛度」が上がると『英傑伝承』が開放されますよ！", 7);
            public static readonly TipsData TipsData8 = new TipsData("『設定』から音量や演出の調節ができます。カァくん補助機能の切り替えもここからできますよ！", 8);
            public static readonly TipsData TipsData9 = new TipsData("『卍材』は時間経過で回復する他に『八百屋』から購入することもできます！", 9);
            public static readonly TipsData TipsData10 = new TipsData("『卍材』は時間経過で回復する他に『任務』や『遠征』からも入手することができます！", 10);
            public static readonly TipsData TipsData11 = new TipsData("『戦術所』『錬金堂』『花廊』は「界貨」や「卍材」を使って施設のLvを上げることができます！", 11);
            public static readonly TipsData TipsData12 = new TipsData("施設のLvが高くなると、施設のLvを上げるために特別な素材が必要になってきますよ。", 12);
            public static readonly TipsData TipsData13 = new TipsData("『錬金堂』『花廊』はお庭番を2名まで指名することができます！", 13);
            public static readonly TipsData TipsData14 = new TipsData("一緒にお庭番任務を行った同じ世代の英傑は卍傑度が上昇しますよ！", 14);
            public static readonly TipsData TipsData15 = new TipsData("減ってしまった英傑の魂は『霊廟(れいびょう)』に入れることで回復しますよ！", 15);
            public static readonly TipsData TipsData16 = new TipsData("『霊廟(れいびょう)』の蒲団の数は御統珠(みすまる)で増やすことができます！", 16);
            public static readonly TipsData TipsData17 = new TipsData("『霊廟(れいびょう)』の蒲団Lvを上げると魂の回復時間が短くなりますよ！", 17);
            public static readonly TipsData TipsData18 = new TipsData("一緒の廟室(びょうしつ)で休憩をした同じ世代の英傑は卍傑度が上昇します！", 18);
            public static readonly TipsData TipsData19 = new TipsData("『戦術所』で戦術を変更することによって、討伐を有利に行うことができますよ！", 19);
            public static readonly TipsData TipsData20 = new TipsData("英傑枠は『戦術所』で増やすことができます！", 20);
            public static readonly TipsData TipsData21 = new TipsData("部隊枠は『戦術所』でも増やすことができます！", 21);
            public static readonly TipsData TipsData22 = new TipsData("『日次任務』の報酬は日付が変わると受け取れなくなってしまいます！お忘れなく！", 22);
            public static readonly TipsData TipsData23 = new TipsData("『瓦版』では配布物を受け取れます。受け取り期限があるものもありますので、まめに確認しましょう。", 23);
            public static readonly TipsData TipsData24 = new TipsData("錬金堂の施設のLvが上がると新しい「製法書」を手に入れることができますよ！", 24);
            public static readonly TipsData TipsData25 = new TipsData("『花廊』では「種」を植えることができます。成長した蕾が開花すると様々な道具を収穫できます！", 25);
            public static readonly TipsData TipsData26 = new TipsData("『花廊』で植えた「種」が成長すると、英傑に贈物をするための「花」が手に入ることがあります。", 26);
            public static readonly TipsData TipsData27 = new TipsData("『花廊』の施設のLvが上がると苗床の発光率が上がります！", 27);
            public static readonly TipsData TipsData28 = new TipsData("『花廊』の発光している苗床は一回で収穫できる道具の数が多くなりますよ！", 28);
            public static readonly TipsData TipsData29 = new TipsData("『花廊』の苗床の数は御統珠で増やすことができます！", 29);
            public static readonly TipsData TipsData30 = new TipsData("一度手に入れた「製法書」は錬金に使っても消滅しません！どんどん錬金しましょう！！", 30);
            public static readonly TipsData TipsData31 = new TipsData("「刻印」は組み合わせによって様々な効果が発揮されます！いろいろな組み合わせを試してみましょう！", 31);
            public static readonly TipsData TipsData32 = new TipsData("「昇天」させた英傑の装備品はなくならずに『道具』へ追加されます！", 32);
            public static readonly TipsData TipsData33 = new TipsData("大切な英傑は「施錠」して保護しましょう！", 33);
            public static readonly TipsData TipsData34 = new TipsData("『輪廻』をすると英傑を強化することができます！", 34);
            public static readonly TipsData TipsData35 = new TipsData("英傑が持つ奥義のLvは『輪廻』をすることによって上げることができます。", 35);
            public static readonly TipsData TipsData36 = new TipsData("同じ英傑同士で輪廻させると、現在解放されている奥義のいずれかの奥義Lvが必ず一上昇します！", 36);
            public static readonly TipsData TipsData37 = new TipsData("同じ兵種同士で輪廻させると、現在解放されている奥義のいずれかの奥義Lvが一上昇することがあります！", 37);
            public static readonly TipsData TipsData38 = new TipsData("討伐の会話画面で「早送り」を選択すると、会話が早送りされますよ！もう一度押すと通常状態に戻ります。", 38);
            public static readonly TipsData TipsData39 = new TipsData("討伐の会話画面で「自動」を選択すると、会話が自動で進みますよ！もう一度押すと通常状態に戻ります。", 39);
            public static readonly TipsData TipsData40 = new TipsData("出撃前に「物語を飛ばす」を選択していると、すぐに戦闘を行うことができます。", 40);
            public static readonly TipsData TipsData41 = new TipsData("「紫玉(しぎょく)」は時間経過で回復します。最大8個まで所持できるので、どんどん使用しましょう！！", 41);
            public static readonly TipsData TipsData42 = new TipsData("『曜日討伐』では「紫玉(しぎょく)」を使用して討伐に出撃します。不足していると出撃できません！", 42);
            public static readonly TipsData TipsData43 = new TipsData("『武器』『防具』は装備できる兵種が決まっていますが『装飾品』は誰でも装備できます！", 43);
            public static readonly TipsData TipsData44 = new TipsData("「魂」が残っていない英傑が配属されている部隊は出撃できません！『霊廟』で回復してあげましょう。", 44);
            public static readonly TipsData TipsData45 = new TipsData("道具の所持数が限界に達していると出撃できません！整理整頓はこまめに行いましょう！", 45);
            public static readonly TipsData TipsData46 = new TipsData("装備品の所持数が上限に達していると出撃できません！整理整頓はこまめに行いましょう！", 46);
            public static readonly TipsData TipsData47 = new TipsData("部隊Lvが討伐の適正Lvを超えていると、英傑経験値や界貨が手に入らなくなります。", 47);
            public static readonly TipsData TipsData48 = new TipsData("『目録』では今までに仲間になったことのある「英傑」の情報を確認することができますよ！", 48);
            public static readonly TipsData TipsData49 = new TipsData("『目録』では今までに戦ったことのある「悪霊」の情報を確認することができますよ！", 49);
            public static readonly TipsData TipsData50 = new TipsData("『回想』では今までに見たことのある物語を、戦闘なしで確認することができますよ！", 50);
            public static readonly TipsData TipsData51 = new TipsData("特別な組み合わせの英傑同士は、卍傑度を上げることで『卍傑伝承』が開放されます。", 51);
            public static readonly TipsData TipsData52 = new TipsData("『遠征』に派遣されている部隊は討伐に出撃できません！", 52);
            public static readonly TipsData TipsData53 = new TipsData("秘術力が溜まると秘術を使用することができます。ひとつの秘術は一討伐に一回しか使用できません。", 53);
            public static readonly TipsData TipsData54 = new TipsData("英傑の秘術は、親の種族と自分の種族の組み合わせで決定します。", 54);
            public static readonly TipsData TipsData55 = new TipsData("敵から会心ノ一撃を受けると、魂が一減少してしまいます。体力と魂がなくなると戦闘不能になります！", 55);
            public static readonly TipsData TipsData56 = new TipsData("討伐には目標が設定されています。初めて達成した時には報酬がもらえますよ！", 56);
            public static readonly TipsData TipsData57 = new TipsData("『錬金堂』で錬金した装備は稀に高品質なものができます！たくさん錬金してみましょう！", 57);
            public static readonly TipsData TipsData58 = new TipsData("剣士は剣で戦います。前衛に配置するのがオススメですよ！", 58);
            public static readonly TipsData TipsData59 = new TipsData("鬼人は拳で戦います。前衛に配置するのがオススメですよ！", 59);
            public static readonly TipsData TipsData60 = new TipsData("侍は大太刀で戦います。前衛に配置するのがオススメですよ！", 60);
            public static readonly TipsData TipsData61 = new TipsData("天将は軍配で戦います。前衛後衛どちらにも対応できますよ！", 61);
            public static readonly TipsData TipsData62 = new TipsData("忍は手裏剣で戦います。前衛後衛どちらにも対応できますよ！", 62);
            public static readonly TipsData TipsData63 = new TipsData("巫覡は弓で戦います。後衛に配置するのがオススメですよ！", 63);
            public static readonly TipsData TipsData64 = new TipsData("星詠みは宝珠で戦います。後衛に配置するのがオススメですよ！", 64);
            public static readonly TipsData TipsData65 = new TipsData("楽士は笛で戦います！後衛に配置するのがオススメですよ！", 65);
            public static readonly TipsData TipsData66 = new TipsData("剣士は剣以外の武器の装備ができません。英傑にあわせて装備を錬金しましょう！", 66);
            public static readonly TipsData TipsData67 = new TipsData("鬼人は拳以外の武器の装備ができません。英傑にあわせて装備を錬金しましょう！", 67);
            public static readonly TipsData TipsData68 = new TipsData("侍は大太刀以外の武器の装備ができません。英傑にあわせて装備を錬金しましょう！", 68);
            public static readonly TipsData TipsData69 = new TipsData("天将は軍配以外の武器の装備ができません。英傑にあわせて装備を錬金しましょう！", 69);
            public static readonly TipsData TipsData70 = new TipsData("忍は手裏剣以外の武器の装備ができません。英傑にあわせて装備を錬金しましょう！", 70);
            public static readonly TipsData TipsData71 = new TipsData("巫覡は弓以外の武器の装備ができません。英傑にあわせて装備を錬金しましょう！", 71);
            public static readonly TipsData TipsData72 = new TipsData("星詠みは宝珠以外の武器の装備ができません。英傑にあわせて装備を錬金しましょう！", 72);
            public static readonly TipsData TipsData73 = new TipsData("楽士は笛以外の武器の装備ができません。英傑にあわせて装備を錬金しましょう！", 73);
            public static readonly TipsData TipsData74 = new TipsData("討伐で敗北したり撤退したりすると、獲得した宝箱は持ち帰ることができなくなります！", 74);
            public static readonly TipsData TipsData75 = new TipsData("討伐で敗北しても、御統珠(みすまる)を使用することで復帰戦に挑むことができます！", 75);
            public static readonly TipsData TipsData76 = new TipsData("秘術力は御統珠(みすまる)を使用することで回復することができます！", 76);
            public static readonly TipsData TipsData77 = new TipsData("既に使用してしまった英傑の秘術は、御統珠(みすまる)で再使用できるようになりますよ！", 77);
            public static readonly TipsData TipsData78 = new TipsData("討伐には適正Lvがあります！部隊Lvが適正Lvと離れすぎていると、討伐が難しく感じるかもしれません。", 78);
            public static readonly TipsData TipsData79 = new TipsData("『霊廟』の蒲団Lvを上げると、魂を回復するまでの時間が短くなりますよ！", 79);
            public static readonly TipsData TipsData80 = new TipsData("討伐が難しいと感じたら、英傑の装備を整えてみましょう！装備は『錬金堂』で作ることができますよ！", 80);
            public static readonly TipsData TipsData81 = new TipsData("『一血卍傑』を行う英傑の組み合わせで、誕生する英傑の秘術が変わりますよ！", 81);
            public static readonly TipsData TipsData82 = new TipsData("奥義には『戦闘奥義』『補助奥義』があります。積極的に装備しましょう！", 82);
            public static readonly TipsData TipsData83 = new TipsData("『戦闘奥義』は複数種類を覚えることができますが、装備できるのは一つのみとなります！", 83);
            public static readonly TipsData TipsData84 = new TipsData("『補助奥義』は複数種類を覚えることができますが、装備できるのは一つのみとなります！", 84);
            public static readonly TipsData TipsData85 = new TipsData("『戦闘奥義』には発動条件があります！条件を満たしていないと奥義が発動しないので注意が必要ですよ！", 85);
            public static readonly TipsData TipsData86 = new TipsData("同じ時間の『遠征』には一部隊しか派遣することができません。", 86);
            public static readonly TipsData TipsData87 = new TipsData("『遠征』に派遣するためには「界貨」が必要になります。", 87);
            public static readonly TipsData TipsData88 = new TipsData("「界貨」は討伐や昇天、道具売却で手に入れることができますよ！", 88);
            public static readonly TipsData TipsData89 = new TipsData("『卍傑伝承』では英傑同士の特別な物語が読めますよ！", 89);
            public static readonly TipsData TipsData90 = new TipsData("討伐が難しいと感じたら、出撃中の部隊とは違う兵種の組み合わせで挑戦するのもいいかもしれません。", 90);
            public static readonly TipsData TipsData91 = new TipsData("『鶺鴒台(せきれいだい)』で選択する親となる英傑のLvは、誕生する英傑の強さに関係しません。", 91);
            public static readonly TipsData TipsData92 = new TipsData("『五行』とは「水」「金」「土」「火」「木」からなる五つの属性のことです。", 92);
            public static readonly TipsData TipsData93 = new TipsData("『陰陽』とは「陰」「陽」からなる二つの属性のことです。", 93);
            public static readonly TipsData TipsData94 = new TipsData("装備には属性が付いているものがあります。敵との属性の相性を考慮し、討伐を有利に進めましょう！", 94);
            public static readonly TipsData TipsData95 = new TipsData("『火種』の悪霊は「火」属性に強いです！逆に「水」属性には弱いみたいですよ！", 95);
            public static readonly TipsData TipsData96 = new TipsData("『水種』の悪霊は「水」属性に強いです！逆に「土」属性には弱いみたいですよ！", 96);
            public static readonly TipsData TipsData97 = new TipsData("『金種』の悪霊は「金」属性に強いです！逆に「火」属性には弱いみたいですよ！", 97);
            public static readonly TipsData TipsData98 = new TipsData("『土種』の悪霊は「土」属性に強いです！逆に「木」属性には弱いみたいですよ！", 98);
            public static readonly TipsData TipsData99 = new TipsData("『木種』の悪霊は「木」属性に強いです！逆に「金」属性には弱いみたいですよ！", 99);
            public static readonly TipsData TipsData100 = new TipsData("『陽種』の悪霊は「陽」属性に強いです！逆に「陰」属性には弱いみたいですよ！", 100);
            public static readonly TipsData TipsData101 = new TipsData("『陰種』の悪霊は「陰」属性に強いです！逆に「陽」属性には弱いみたいですよ！", 101);

            /// <summary>
            /// Level thresholds, one per step up in band. Its length is two, which together with
            /// Start's counting gives three buckets and matches the three pools in UserLevelTips.
            /// Values are compared with &gt;= against the player's level.
            /// </summary>
            public static readonly int[] UserLevels =
            {
                5,
                10,
            };

            /// <summary>
            /// Pool for bucket 0: players below level 5 or with no status. It holds 45 of the 101
            /// entries, a hand-picked subset, so adding a new hint to this band means listing it
            /// here explicitly.
            /// </summary>
            public static readonly TipsData[] UserLevel1Tips =
            {
                TipsData1,
                TipsData2,
                TipsData3,
                TipsData8,
                TipsData15,
                TipsData16,
                TipsData18,
                TipsData19,
                TipsData20,
                TipsData21,
                TipsData22,
                TipsData23,
                TipsData32,
                TipsData33,
                TipsData38,
                TipsData39,
                TipsData40,
                TipsData41,
                TipsData42,
                TipsData44,
                TipsData47,
                TipsData48,
                TipsData49,
                TipsData50,
                TipsData51,
                TipsData53,
                TipsData54,
                TipsData55,
                TipsData56,
                TipsData58,
                TipsData59,
                TipsData60,
                TipsData61,
                TipsData62,
                TipsData63,
                TipsData64,
                TipsData65,
                TipsData74,
                TipsData75,
                TipsData76,
                TipsData77,
                TipsData78,
                TipsData81,
                TipsData85,
                TipsData91,
            };

            /// <summary>
            /// Pool for bucket 1: level 5 up to 9. It lists 98 entries, every hint from 1 to 101
            /// except numbers 31, 45 and 90. It also contains all 45 entries of the first pool, so
            /// moving up a band only adds hints.
            /// </summary>
            public static readonly TipsData[] UserLevel2Tips =
            {
                TipsData1,
                TipsData2,
                TipsData3,
                TipsData4,
                TipsData5,
                TipsData6,
                TipsData7,
                TipsData8,
                TipsData9,
                TipsData10,
                TipsData11,
                TipsData12,
                TipsData13,
                TipsData14,
                TipsData15,
                TipsData16,
                TipsData17,
                TipsData18,
                TipsData19,
                TipsData20,
                TipsData21,
                TipsData22,
                TipsData23,
                TipsData24,
                TipsData25,
                TipsData26,
                TipsData27,
                TipsData28,
                TipsData29,
                TipsData30,
                TipsData32,
                TipsData33,
                TipsData34,
                TipsData35,
                TipsData36,
                TipsData37,
                TipsData38,
                TipsData39,
                TipsData40,
                TipsData41,
                TipsData42,
                TipsData43,
                TipsData44,
                TipsData46,
                TipsData47,
                TipsData48,
                TipsData49,
                TipsData50,
                TipsData51,
                TipsData52,
                TipsData53,
                TipsData54,
                TipsData55,
                TipsData56,
                TipsData57,
                TipsData58,
                TipsData59,
                TipsData60,
                TipsData61,
                TipsData62,
                TipsData63,
                TipsData64,
                TipsData65,
                TipsData66,
                TipsData67,
                TipsData68,
                TipsData69,
                TipsData70,
                TipsData71,
                TipsData72,
                TipsData73,
                TipsData74,
                TipsData75,
                TipsData76,
                TipsData77,
                TipsData78,
                TipsData79,
                TipsData80,
                TipsData81,
                TipsData82,
                TipsData83,
                TipsData84,
                TipsData85,
                TipsData86,
                TipsData87,
                TipsData88,
                TipsData89,
                TipsData91,
                TipsData92,
                TipsData93,
                TipsData94,
                TipsData95,
                TipsData96,
                TipsData97,
                TipsData98,
                TipsData99,
                TipsData100,
                TipsData101,
            };

            /// <summary>
            /// Pool for bucket 2: level 10 and above. It lists all 101 entries in numeric order, so
            /// each entry appears here exactly once, and a newly declared hint only reaches this
            /// band if appended here too.
            /// </summary>
            public static readonly TipsData[] UserLevel3Tips =
            {
                TipsData1,
                TipsData2,
                TipsData3,
                TipsData4,
                TipsData5,
                TipsData6,
                TipsData7,
                TipsData8,
                TipsData9,
                TipsData10,
                TipsData11,
                TipsData12,
                TipsData13,
                TipsData14,
                TipsData15,
                TipsData16,
                TipsData17,
                TipsData18,
                TipsData19,
                TipsData20,
                TipsData21,
                TipsData22,
                TipsData23,
                TipsData24,
                TipsData25,
                TipsData26,
                TipsData27,
                TipsData28,
                TipsData29,
                TipsData30,
                TipsData31,
                TipsData32,
                TipsData33,
                TipsData34,
                TipsData35,
                TipsData36,
                TipsData37,
                TipsData38,
                TipsData39,
                TipsData40,
                TipsData41,
                TipsData42,
                TipsData43,
                TipsData44,
                TipsData45,
                TipsData46,
                TipsData47,
                TipsData48,
                TipsData49,
                TipsData50,
                TipsData51,
                TipsData52,
                TipsData53,
                TipsData54,
                TipsData55,
                TipsData56,
                TipsData57,
                TipsData58,
                TipsData59,
                TipsData60,
                TipsData61,
                TipsData62,
                TipsData63,
                TipsData64,
                TipsData65,
                TipsData66,
                TipsData67,
                TipsData68,
                TipsData69,
                TipsData70,
                TipsData71,
                TipsData72,
                TipsData73,
                TipsData74,
                TipsData75,
                TipsData76,
                TipsData77,
                TipsData78,
                TipsData79,
                TipsData80,
                TipsData81,
                TipsData82,
                TipsData83,
                TipsData84,
                TipsData85,
                TipsData86,
                TipsData87,
                TipsData88,
                TipsData89,
                TipsData90,
                TipsData91,
                TipsData92,
                TipsData93,
                TipsData94,
                TipsData95,
                TipsData96,
                TipsData97,
                TipsData98,
                TipsData99,
                TipsData100,
                TipsData101,
            };
        }

        /// <summary>
        /// Nested context type for this window. It adds no members, so anything it carries comes
        /// from ViewContext.
        /// </summary>
        public class Context : ViewContext
        {
        }
    }
}
