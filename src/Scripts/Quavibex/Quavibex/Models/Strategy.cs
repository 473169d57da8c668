/*
 * Wraps one tactic record with an id, name, point cost, category and owned flag. The values are
 * filled from JSON at construction and can be refreshed later through UpdateCommand. The Constants
 * class names the category values 1 to 6.
 */
namespace Quavibex.Models
{
    public class Strategy : Model
    {
        public static class Constants
        {
            public const int CategoryBase = 1;      // 基本
            public const int CategoryEiketu = 2;    // 英傑
            public const int CategoryAkuryo = 3;    // 悪霊
            public const int CategoryZokusei = 4;   // 属性
            public const int CategoryIjo = 5;       // 異常状態
            public const int CategoryNoryoku = 6;   // 能力
        }

        public Strategy(JsonDictionary raw) : base(raw) { }

        public string strategyId { get; private set; }     // 戦術ID
        public string strategyName { get; private set; }   // 戦術名
        public int needPoint { get; private set; }          // 必要ポイント
        public int strategyCategory { get; private set; }   // 戦術種類
        public bool owned { get; private set; }          // 登録済か否か

        protected override void Initialize(JsonDictionary raw)
        {
            if (raw == null)
                return;

            // The id is kept as a string that falls back to "0"; need_point and strategy_category
            // are read as long, narrowed to int, and each defaults to 1.
            strategyId = raw.GetValue<string>("strategy_id", "0");
            strategyName = raw.GetValue<string>("strategy_name", string.Empty);
            needPoint = (int)raw.GetValue<long>("need_point", 1);
            strategyCategory = (int)raw.GetValue<long>("strategy_category", 1);
            owned = raw.GetValue<bool>("owned", false);
        }

        /// <summary>
        /// Overwrites all five properties with the same keys and defaults as Initialize, so a key
        /// missing from the update resets that property to its default instead of keeping the old
        /// value; a null dictionary changes nothing.
        /// </summary>
        public void UpdateCommand(JsonDictionary raw)
        {
            if (raw == null)
                return;

            strategyId = raw.GetValue<string>("strategy_id", "0");
            strategyName = raw.GetValue<string>("strategy_name", string.Empty);
            needPoint = (int)raw.GetValue<long>("need_point", 1);
            strategyCategory = (int)raw.GetValue<long>("strategy_category", 1);
            owned = raw.GetValue<bool>("owned", false);
        }
    }
}
