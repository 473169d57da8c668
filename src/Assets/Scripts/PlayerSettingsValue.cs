/// <summary>
/// プレイヤーセッティングの定数.
/// </summary>
public static class PlayerSettingsValue {
    /// <summary> bundle-identifier. </summary>
    public const string BUNDLE_IDENTIFIER = "example.studio.games.itchibanketsu";
}
