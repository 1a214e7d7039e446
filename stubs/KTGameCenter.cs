// Stand-in for the Game Center plug-in: signs the local player in at once and keeps the best score per leaderboard in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KTGameCenter
{
    static KTGameCenter shared = new KTGameCenter();
    Dictionary<string, long> best = new Dictionary<string, long>();
    public bool authenticated;

    public static KTGameCenter SharedCenter() => shared;

    public void Authenticate()
    {
        authenticated = true;
        Debug.Log("Game Center: local player signed in");
    }

    public bool IsGameCenterAuthenticated() => authenticated;

    public void SubmitScore(long score, string leaderboardId)
    {
        best[leaderboardId] = Math.Max(score, best.GetValueOrDefault(leaderboardId));
        Debug.Log("Game Center: score " + score + " submitted to " + leaderboardId);
    }

    public void ShowLeaderboard(string leaderboardId)
    {
        Debug.Log("Game Center leaderboard: " + string.Join(", ", best.Select(b => b.Key + " " + b.Value)));
    }
}
