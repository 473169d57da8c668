namespace Quavibex
{
    /// <summary>
    /// 装備品の区分値
    /// </summary>
    public static class EquipmentHelper
    {
        /// <summary>
        /// 装備品の種類
        /// </summary>
        public enum PartType
        {
            Human = 2,          // 装飾
        }

        /// <summary>
        /// 装備スロット
        /// </summary>
        public enum PartSlot
        {
            Hat = 2,            // 装飾スロット1
            Accessories = 3,    // 装飾スロット2
        }
    }
}
