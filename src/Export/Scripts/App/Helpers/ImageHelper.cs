/*
 * Builds asset paths as plain strings from numeric ids or string keys, without touching any file.
 * Most paths follow a category folder ending in "/Raw/{id}.png". Some repeat the key as both
 * folder and file name. Several card-based ones first pass the id through
 * CardHelper.ConvertGeneration1, so the converted id appears in the path instead of the one passed
 * in.
 */
using Quavibex.Models;

namespace Quavibex
{
    /// <summary>
    /// アセットのパスを取得するヘルパー
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// 装備アイコンのパスを取得する
        /// </summary>
        public static string GetEquipmentIconPath(long iconId)
        {
            // Ids are written in plain decimal without padding: 42 gives
            // "Icons/EquipmentImages/Raw/42.png".
            return string.Format("Icons/EquipmentImages/Raw/{0}.png", iconId);
        }

        /// <summary>
        /// アイテムアイコンのパスを取得する
        /// </summary>
        public static string GetItemIconPath(long iconId)
        {
            return string.Format("Icons/ItemImages/Raw/{0}.png", iconId);
        }

        /// <summary>
        /// 能動スキルのアイコンのパスを取得する
        /// </summary>
        public static string GetActiveSkillIconPath(int iconId)
        {
            // Uses the same folder as GetPassiveSkillIconPath, so an active and a passive icon
            // with the same id resolve to the same file.
            return string.Format("Icons/SkillImages/Raw/{0}.png", iconId);
        }

        /// <summary>
        /// 受動スキルのアイコンのパスを取得する
        /// </summary>
        public static string GetPassiveSkillIconPath(int iconId)
        {
            return string.Format("Icons/SkillImages/Raw/{0}.png", iconId);
        }

        /// <summary>
        /// ルーンのアイコンのパスを取得する
        /// </summary>
        public static string GetRuneIconPath(long iconId)
        {
            // Example: 8 gives "Icons/RuneImages/Raw/8.png".
            return string.Format("Icons/RuneImages/Raw/{0}.png", iconId);
        }
        
        /// <summary>
        /// 季節のアイコンのパスを取得する
        /// </summary>
        public static string GetChapterButtonIconPath(int iconId)
        {
            // Lives under QuestTitles, whereas the chapter title image comes from
            // Common/Images/icon/chapter_titles.
            return string.Format("QuestTitles/ChapterImages/Raw/{0}.png", iconId);
        }

        /// <summary>
        /// 季節のタイトル画像のパスを取得する
        /// </summary>
        public static string GetChapterTitleIconPath(int iconId)
        {
            return string.Format("Common/Images/icon/chapter_titles/{0}.png", iconId);
        }

        /// <summary>
        /// イベントがある季節のアイコンのパスを取得する
        /// </summary>
        public static string GetEventChapterButtonIconPath(int iconId)
        {
            // The id is zero-padded to eight digits: 123 becomes
            // "QuestTitles/EventChapterImages/Raw/00000123.png". Longer ids are written in full.
            return string.Format("QuestTitles/EventChapterImages/Raw/{0}.png", iconId.ToString("00000000"));
        }

        /// <summary>
        /// 章のアイコンのパスを取得する
        /// </summary>
        public static string GetPartButtonIconPath(int iconId)
        {
            // Regular, week and event part buttons differ only in the folder: PartImages,
            // WeekPartImages or EventPartImages.
            return string.Format("QuestTitles/PartImages/Raw/{0}.png", iconId);
        }

        /// <summary>
        /// 週章のアイコンのパスを取得する
        /// </summary>
        public static string GetWeekPartButtonIconPath(int iconId)
        {
            return string.Format("QuestTitles/WeekPartImages/Raw/{0}.png", iconId);
        }

        /// <summary>
        /// 週章のイベント用アイコンのパスを取得する
        /// </summary>
        public static string GetFestivalPartButtonIconPath(int iconId)
        {
            return string.Format("QuestTitles/EventPartImages/Raw/{0}.png", iconId);
        }

        /// <summary>
        /// 章のタイトル画像のパスを取得する
        /// </summary>
        public static string GetPartTitleIconPath(int iconId)
        {
            return string.Format("Common/Images/icon/part_titles/{0}.png", iconId);
        }

        /// <summary>
        /// ステージのタイトル画像のパスを取得する
        /// </summary>
        public static string GetStageTitleIconPath(long iconId)
        {
            // Example: 1001 gives "QuestTitles/StageTitleImages/Raw/1001.png".
            return string.Format("QuestTitles/StageTitleImages/Raw/{0}.png", iconId);
        }

        /// <summary>
        /// 武勲庫のタイトル画像のパスを取得する
        /// </summary>
        public static string GetExpeditionTitleIconPath(long iconId)
        {
            // Starts at ExpeditionTitles, so the same id maps to a different file than
            // GetStageTitleIconPath.
            return string.Format("ExpeditionTitles/StageTitleImages/Raw/{0}.png", iconId);
        }

        /// <summary>
        /// 背景画像のパスを取得する
        /// </summary>
        public static string GetShopBackGroundIconPath(int iconId)
        {
            // The three shop background kinds differ only in their folder suffix: none, _item or
            // _view.
            return string.Format("Common/Images/icon/shop_background/{0}.png", iconId);
        }

        /// <summary>
        /// アイテム表示の背景画像のパスを取得する
        /// </summary>
        public static string GetShopBackGroundItemIconPath(int iconId)
        {
            return string.Format("Common/Images/icon/shop_background_item/{0}.png", iconId);
        }

        /// <summary>
        /// 表示の背景画像のパスを取得する
        /// </summary>
        public static string GetShopBackGroundViewIconPath(int iconId)
        {
            return string.Format("Common/Images/icon/shop_background_view/{0}.png", iconId);
        }

        /// <summary>
        /// キャラ画像のパスを取得する
        /// </summary>
        public static string GetCharacterIconPath(int iconId)
        {
            // Example: 3 gives "Common/Images/icon/characters/3.png", with no card id conversion.
            return string.Format("Common/Images/icon/characters/{0}.png", iconId);
        }

        /// <summary>
        /// キャラLアイコンのパスを取得する。
        /// </summary>
        public static string GetCardIconLPath(long cardId)
        {
            // The file name uses the converted id, not the argument. The L, M and S icons differ
            // only in the chara_l, chara_m or chara_s folder.
            cardId = CardHelper.ConvertGeneration1(cardId);
            return string.Format("Characters/chara_l/Raw/{0}.png", cardId);
        }

        /// <summary>
        /// キャラMアイコンのパスを取得する。
        /// </summary>
        public static string GetCardIconMPath(long cardId)
        {
            cardId = CardHelper.ConvertGeneration1(cardId);
            return string.Format("Characters/chara_m/Raw/{0}.png", cardId);
        }

        /// <summary>
        /// キャラSアイコンのパスを取得する。
        /// </summary>
        public static string GetCardIconSPath(long cardId)
        {
            cardId = CardHelper.ConvertGeneration1(cardId);
            return string.Format("Characters/chara_s/Raw/{0}.png", cardId);
        }

        /// <summary>
        /// 武勲庫デッキ選択のタイトル画像のパスを取得する。
        /// </summary>
        public static string GetExpeditionDeckSelectTitleIconPath(int iconId)
        {
            // Despite the expedition name, this path sits under
            // QuestTitles/Images/Raw/stage_titles.
            return string.Format("QuestTitles/Images/Raw/stage_titles/{0}.png", iconId);
        }

        /// <summary>
        /// キャラ選択のキャラストーリーのアイコンを取得する。
        /// </summary>
        public static string GetLoreCharactor(long cardId)
        {
            cardId = CardHelper.ConvertGeneration1(cardId);
            // The file name is always chara_quest.png; the converted card id selects the folder.
            return string.Format("CharactersQuest/{0}/Raw/chara_quest.png", cardId);
        }

        /// <summary>
        /// 作戦アイコンのパスを取得する
        /// </summary>
        public static string GetStrategyIconPath(int iconId)
        {
            return string.Format("Common/Images/icon/strategy/{0}.png", iconId);
        }
        
        /// <summary>
        /// キャラ画像のパスを取得する
        /// </summary>
        public static string GetGachaCharGeneration1(int iconId)
        {
            // The id fills both the folder and the file name: 7 gives "Characters/7/7.png". Unlike
            // the card icon methods, no generation conversion is applied.
            return string.Format("Characters/{0}/{0}.png", iconId);
        }

        /// <summary>
        /// 背景画像のパスを取得する。
        /// </summary>
        public static string GetBackground(string key)
        {
            // Example: the key "sky" gives "AnimateBG/sky/sky.png".
            return string.Format("AnimateBG/{0}/{0}.png", key);
        }

        /// <summary>
        /// 前景画像のパスを取得する。
        /// </summary>
        public static string GetForeground(string key)
        {
            return string.Format("Foreground/{0}/{0}.png", key);
        }

        /// <summary>
        /// キャラFULLのパスを生成する。
        /// </summary>
        public static string GetCharacterFullPath(long cardId, FacePattern pattern = FacePattern.Base)
        {
            cardId = CardHelper.ConvertGeneration1(cardId);
            // The enum name is lower-cased to form the file name, so the default FacePattern.Base
            // gives ".../Raw/base.png".
            return string.Format("CharactersFull/{0}/Raw/{1}.png", cardId, pattern.ToString().ToLower());
        }
        
        /// <summary>
        /// キャラUPのパスを生成する。
        /// </summary>
        public static string GetCharacterUpPath(long cardId)
        {
            cardId = CardHelper.ConvertGeneration1(cardId);
            // The file name is fixed; only the converted card id varies.
            return string.Format("CharactersUp/{0}/Raw/chara_up.png", cardId);
        }

        /// <summary>
        /// キャラSPECIALのパスを生成する。
        /// </summary>
        public static string GetCharacterSpecial(long cardId)
        {
            // No generation conversion is applied here, so the passed id is used exactly as given.
            return string.Format("CharactersSpecial/{0}/Raw/chara_special.png", cardId);
        }

        /// <summary>
        /// マップ画像のパスを生成する。
        /// </summary>
        public static string GetQuestMapPath(string key)
        {
            // Example: the key "map1" gives "QuestMaps/map1/map1.png".
            return string.Format("QuestMaps/{0}/{0}.png", key);
        }

        /// <summary>
        /// 特殊スキル名画像のパスを取得する。
        /// </summary>
        public static string GetSpecialSkillNameSPath(long skillId)
        {
            return string.Format("Common/Images/Raw/common/font/special_skill_s/{0}.png", skillId);
        }

        /// <summary>
        /// キャラクリック画面キャラ名画像のパスを生成する。
        /// </summary>
        public static string GetCollectionCardName(long cardId)
        {
            cardId = CardHelper.ConvertGeneration1(cardId);
            // The folder is fixed; the converted card id forms the file name.
            return string.Format("CharactersName/Images/Raw/{0}.png", cardId);
        }

        /// <summary>
        /// キャラクリック画面キャラ画像のパスを生成する。
        /// </summary>
        public static string GetCollectionCardImage(long cardId, FacePattern pattern = FacePattern.Base)
        {
            cardId = CardHelper.ConvertGeneration1(cardId);
            // Uses the same lower-cased pattern naming as GetCharacterFullPath, under
            // CharactersCollection.
            return string.Format("CharactersCollection/{0}/Raw/{1}.png", cardId, pattern.ToString().ToLower());
        }

        /// <summary>
        /// チュートリアルの画像を取得する。
        /// </summary>
        public static string GetTutorialImagePath(int tutorialId, string key){
            // The format arguments are id, key, then suffix. In SP mode, tutorial 3 with the key
            // "a" gives "TutorialImages_SP/3/a.png"; otherwise it gives "TutorialImages/3/a.png".
            return string.Format("TutorialImages{2}/{0}/{1}.png", tutorialId.ToString(), key, ConfigService.Instance.General.IsSP() ? "_SP" : string.Empty);
        }

        /// <summary>
        /// 戦闘の状態アイコン画像を取得する。
        /// </summary>
        /// <param name="type">"ally" or "enemy".</param>
        public static string GetStateIcon(string type, string state){
            // Example: "ally" and "poison" give ".../status/icon_ally_poison.png".
            return string.Format("BattleImages/Images/Raw/status/icon_{0}_{1}.png", type, state);
        }

        /// <summary>
        /// 通常スキル・加護画像のパスを生成する。
        /// </summary>
        public static string GetActiveSkillNameImage(long skillId, bool isLeft)
        {
            // A left-side skill name is read from the Enemy folder: skill 5 with isLeft true gives
            // "SkillNames/Enemy/Raw/5.png".
            string dir = isLeft ? "Enemy" : "Ally";
            return string.Format("SkillNames/{0}/Raw/{1}.png", dir, skillId);
        }

        /// <summary>
        /// 個別・限界スキル画像のパスを生成する。
        /// </summary>
        public static string GetSpecialSkillNameLPath(long skillId)
        {
            return string.Format("SkillNames/Special/Raw/{0}.png", skillId);
        }

        /// <summary>
        /// 戦闘ばなー、ラウンドカウントの数字の画像を生成する。
        /// </summary>
        public static string GetRoundNumberImage(int round)
        {
            // D2 pads to at least two digits: round 3 gives "sortie_number03.png", 12 stays
            // "sortie_number12.png", and 100 keeps all three digits.
            return string.Format("BattleImages/Images/Raw/font/sortie_number{0:D2}.png", round);
        }

        /// <summary>
        /// 戦闘ばなー、ラウンドカウント部分の画像を生成する。
        /// </summary>
        public static string GetRoundTextImage(int number)
        {
            // Uses the same two-digit padding as GetRoundNumberImage.
            return string.Format("BattleImages/Images/Raw/font/sortie_text{0:D2}.png", number);
        }

        /// <summary>
        /// キャラKOカットのパスを生成する。
        /// </summary>
        public static string GetCharacterKoPath(long cardId)
        {
            cardId = CardHelper.ConvertGeneration1(cardId);
            // The file name is always chara_ko.png inside the converted card id's folder.
            return string.Format("CharactersKo/{0}/Raw/chara_ko.png", cardId);
        }

        /// <summary>
        /// ガチャ家具のパスを生成する。
        /// </summary>
        public static string GetFurniturePath(long iconId)
        {
            return string.Format("Furniture/Images/Raw/{0}.png", iconId);
        }
        
        public static string GetFurnitureAnimetionPath(long iconId)
        {
            // Returns a prefab path, not a png; the id fills both the folder and the file name, so
            // 9 gives "Furniture/Animations/9/9.prefab".
            return string.Format("Furniture/Animations/{0}/{1}.prefab", iconId, iconId);
        }

        /// <summary>
        /// 背景装備背景のパスを取得する
        /// </summary>
        public static string GetBackGroundPath(long iconId)
        {
            // The id repeats as both folder and file name.
            return string.Format("Backgrounds/{0}/{0}.png", iconId);
        }

        /// <summary>
        /// 背景装備アイコンのパスを取得する
        /// </summary>
        public static string GetBackGroundIconPath(long iconId)
        {
            // Reads from Icons/ItemLargeImages rather than Backgrounds, so the icon and the full
            // background come from different folders.
            return string.Format("Icons/ItemLargeImages/Raw/{0}.png", iconId);
        }

        public static string GetLoadingTips(long tipsId){
            var tipId = tipsId.ToString();
            // Ids below 10 are padded to two digits, so 5 gives "tips_05.png", while 10 and above
            // are unchanged. Negative ids also pass this test, so -1 gives "tips_-01.png".
            if (tipsId < 10)
                tipId = tipsId.ToString("00");
            return string.Format("LoadingTips/Images/Raw/tips_{0}.png", tipId);
        }
    }
}
