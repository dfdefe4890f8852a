// Stand-in for Steam (not Steamworks): achievements are kept in memory, where a test can read them; it unlocks nothing anywhere else.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        internal static readonly HashSet<string> set = new HashSet<string>(), stored = new HashSet<string>();
        /// <summary>The achievements stored by StoreStats.</summary>
        public static IReadOnlyCollection<string> Stored => stored;

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = set.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            set.Add(name);
            return true;
        }

        public static bool StoreStats()
        {
            stored.UnionWith(set);
            return true;
        }
    }
}
