namespace Quavibex.Models
{
    /// <summary>
    /// 大型施設 (庭園・上級鍛冶場・戦略の間) の情報
    /// </summary>
    public static class LargeFacilityInfo
    {
        /// <summary>
        /// UserStatus の garden / smithy / strategy の state の値
        /// </summary>
        public static class State
        {
            // 利用不可
            public const int Impossible = 1;
        }
    }
}
