/*
 * Holds social platform data in one static field, built when Context is first used; Leaderboard
 * and SocialPlatformBase only carry public fields, and the ids run easy, normal, hard, hell.
 */
namespace PriveLio
{
    public class Leaderboard
    {
        public string id;
    }

    public class SocialPlatformBase
    {
        public Leaderboard[] leaderboards;
    }

    public static class Context
    {
        /// <summary>
        /// One leaderboard per DIFFICULT, in its order.
        /// </summary>
        public static SocialPlatformBase SocialPlatformBase = new SocialPlatformBase
        {
            leaderboards = new[]
            {
                new Leaderboard { id = "best_time_easy" },
                new Leaderboard { id = "best_time_normal" },
                new Leaderboard { id = "best_time_hard" },
                new Leaderboard { id = "best_time_hell" },
            }
        };
    }
}
