/// <summary>
/// Ids of the Google Play Games achievements, leaderboards and events the game reports to.
/// The values are placeholders; the real ids come from the publisher's Play Console.
/// </summary>
public static class GPGSIds
{
    public const string achievement_annihilator = "achievement_annihilator";
    public const string achievement_beginner = "achievement_beginner";
    public const string achievement_charge_master = "achievement_charge_master";
    public const string achievement_conqueror = "achievement_conqueror";
    public const string achievement_getting_started = "achievement_getting_started";
    public const string achievement_killer = "achievement_killer";
    public const string achievement_maximum_charge = "achievement_maximum_charge";
    public const string achievement_power_charging = "achievement_power_charging";
    public const string achievement_slayer = "achievement_slayer";
    public const string event_power_charges = "event_power_charges";
    public const string leaderboard_lv_1 = "leaderboard_lv_1";
    public const string leaderboard_lv_2 = "leaderboard_lv_2";
    public const string leaderboard_lv_3 = "leaderboard_lv_3";
    public const string leaderboard_lv_4 = "leaderboard_lv_4";
    public const string leaderboard_lv_5 = "leaderboard_lv_5";
    public const string leaderboard_max_distance_traveled = "leaderboard_max_distance_traveled";
}
