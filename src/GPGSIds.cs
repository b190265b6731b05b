/// <summary>
/// Holds achievement and leaderboard identifiers as string constants, so callers refer to them by
/// name rather than by raw id. Each achievement name spells out its goal: kill totals, kills with a
/// gun, shotgun or automatic rifle, rounds played, rounds won, and deaths. Two constants name
/// leaderboards. Entries are not grouped by kind or ordered by threshold. These are const fields,
/// so C# copies each value into the code that uses it at compile time. Changing a value therefore
/// needs every dependent assembly rebuilt.
/// </summary>
public static class GPGSIds {
    public const string achievement_commit_a_murder_of_50_people = "YOUR_ACHIEVEMENT_ID_01";
    public const string achievement_commit_a_murder_of_500_people = "YOUR_ACHIEVEMENT_ID_02";
    public const string achievement_commit_a_murder_of_1000_people = "YOUR_ACHIEVEMENT_ID_03";
    public const string achievement_commit_100_murders_using_a_gun = "YOUR_ACHIEVEMENT_ID_04";
    public const string achievement_commit_20_murders_using_an_automatic_rifle = "YOUR_ACHIEVEMENT_ID_05";
    public const string achievement_play_5_rounds = "YOUR_ACHIEVEMENT_ID_06";
    public const string achievement_win_the_round_50_times = "YOUR_ACHIEVEMENT_ID_07";
    public const string achievement_play_500_rounds = "YOUR_ACHIEVEMENT_ID_08";
    public const string leaderboard_killer = "YOUR_LEADERBOARD_ID_01";
    public const string leaderboard_1 = "YOUR_LEADERBOARD_ID_02";
    public const string achievement_die_20_times = "YOUR_ACHIEVEMENT_ID_09";
    public const string achievement_commit_20_murders_using_a_gun = "YOUR_ACHIEVEMENT_ID_10";
    public const string achievement_win_the_round_100_times = "YOUR_ACHIEVEMENT_ID_11";
    public const string achievement_commit_500_murders_using_a_gun = "YOUR_ACHIEVEMENT_ID_12";
    public const string achievement_commit_20_murders_using_a_shotgun = "YOUR_ACHIEVEMENT_ID_13";
    public const string achievement_commit_500_murders_using_a_shotgun = "YOUR_ACHIEVEMENT_ID_14";
    public const string achievement_win_the_round_once = "YOUR_ACHIEVEMENT_ID_15";
    public const string achievement_play_100_rounds = "YOUR_ACHIEVEMENT_ID_16";
    public const string achievement_commit_a_murder_of_100_people = "YOUR_ACHIEVEMENT_ID_17";
    public const string achievement_commit_100_murders_using_a_shotgun = "YOUR_ACHIEVEMENT_ID_18";
    public const string achievement_play_50_rounds = "YOUR_ACHIEVEMENT_ID_19";
    public const string achievement_commit_500_murders_using_an_automatic_rifle = "YOUR_ACHIEVEMENT_ID_20";
    public const string achievement_commit_a_murder_of_20_people = "YOUR_ACHIEVEMENT_ID_21";
    public const string achievement_commit_100_murders_using_an_automatic_rifle = "YOUR_ACHIEVEMENT_ID_22";
}
