namespace Quavibex
{
    /// <summary>
    /// 定数
    /// </summary>
    public static class Const
    {
        /// <summary>
        /// カードの世代
        /// </summary>
        public enum CardGeneration
        {
            GENERATION_2 = 2,
            GENERATION_3 = 3,
        }
    }
}
