namespace Quavibex.Models
{
    /// <summary>
    /// 施設の状態(current.state)
    /// </summary>
    public enum FacilityStateType
    {
        Limit = 2, // お庭番稼働中(レベルアップ不可)
    }
}
