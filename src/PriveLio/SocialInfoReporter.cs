/*
 * Reports a score to one leaderboard through Social, ignoring whether it succeeds.
 */
using UnityEngine;

namespace PriveLio
{
    public static class SocialInfoReporter
    {
        public static void ReportScore(long score, string leaderboardID)
        {
            Social.ReportScore(score, leaderboardID, delegate(bool success) { });
        }
    }
}
