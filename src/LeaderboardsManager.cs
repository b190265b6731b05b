/*
 * Keeps running kill and win totals in PlayerPrefs and reports each new total to the platform's
 * Social leaderboards. One instance survives scene loads and later copies destroy themselves. The
 * TrackedEvent subscriber maps Kill and RoundWin to the two counters and ignores other events.
 */
using MessageSystem;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class LeaderboardsManager : MessagingBehaviour
{
    public static string KeyKills = "LeaderboardKills";
    public static string KeyWins = "LeaderboardWins";

    public static LeaderboardsManager Instance;
    
    void Start()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        
        AchievementsManager.ActivatePlatform();


    }

    [Subscribe]
    public void OnTrackedEvent(AchievementsManager.TrackedEvent e)
    {
        switch (e)
        {
            case AchievementsManager.TrackedEvent.Kill:
                IncrementKills();
                break;
            
            case AchievementsManager.TrackedEvent.RoundWin:
                IncrementWins();
                break;
        }
    }

    public void IncrementKills()
    {
        var total = PlayerPrefs.GetInt(KeyKills, 0) + 1;
        PlayerPrefs.SetInt(KeyKills, total);
        
        // The whole running total is reported, not the increment, and the report's success flag is
        // ignored.
        Social.ReportScore(total, "YOUR_KILLS_LEADERBOARD_ID", success => {});
    }


    public void IncrementWins()
    {
        var total = PlayerPrefs.GetInt(KeyWins, 0) + 1;
        PlayerPrefs.SetInt(KeyWins, total);
        
        Social.ReportScore(total, "YOUR_WINS_LEADERBOARD_ID", success => {});
    }
}
