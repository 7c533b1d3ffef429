// Stand-in for the game-services glue (achievements and leaderboard). Nothing is signed in: each call is written
// to the log.
using UnityEngine;

public static class PlayGamesScript
{
    public static void UnlockAchievement(string id)
    {
        Debug.Log("game services: achievement " + id);
    }

    public static void AddScoreToLeaderboard(string id, long score)
    {
        Debug.Log("game services: leaderboard " + id + " score " + score);
    }
}
