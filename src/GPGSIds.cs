/*
 * Holds the Google Play Games leaderboard identifiers for two ranking seasons.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using UnityEngine;

public static class GPGSIds
{
    public const string leaderboard_rank__season_1 = "LEADERBOARD_ID_SEASON_1";
    public const string leaderboard_rank__season_2 = "LEADERBOARD_ID_SEASON_2";
}
