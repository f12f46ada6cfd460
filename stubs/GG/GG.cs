// Plain stand-in for the game-services plug-in (GG: leaderboards and achievements): it keeps what is reported to it
// in memory and prints it when shown.
using System;
using System.Collections.Generic;
using System.Linq;

public static class GG
{
    /// <summary>Every score reported, by leaderboard.</summary>
    public static Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
    public static List<string> achievements = new List<string>();

    public static void ReportScore(string leaderboard, long score)
    {
        if (!scores.ContainsKey(leaderboard)) scores[leaderboard] = new List<long>();
        scores[leaderboard].Add(score);
    }

    public static void UnlockAchievement(string achievement)
    {
        if (!achievements.Contains(achievement)) achievements.Add(achievement);
    }

    public static void ShowAllLeaderboards()
    {
        foreach (KeyValuePair<string, List<long>> board in scores)
            Console.WriteLine("leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(s => s)));
        if (scores.Count == 0) Console.WriteLine("leaderboards: none");
    }

    public static void ShowAchievements()
    {
        Console.WriteLine("achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements)));
    }
}
