// Stands in for JALVIBEX.ConsoleManagers.Achievements, the console achievements service: keeps the
// progress it is sent per user and achievement, for tests to read.
using System.Collections.Generic;
using UnityEngine;
using JALVIBEX.UnityUtils;
using JALVIBEX.ConsoleManagers.User;

namespace JALVIBEX.ConsoleManagers.Achievements
{
    public class AchievementData
    {
        public int ID { get; }
        /// <summary>Progress needed to unlock (1 for a one-off).</summary>
        public int ProgressTarget { get; }

        /// <summary>The name, descriptions and platform id are not kept: nothing reads them.</summary>
        public AchievementData(int a_ID, string a_Name, string a_UnlockedDescription, string a_LockedDescription, int a_ProgressTarget, string a_PlatformID)
        {
            ID = a_ID; ProgressTarget = a_ProgressTarget;
        }
    }

    public class AchievementsManager : MonoBehaviourSingletonPersistent<AchievementsManager>
    {
        readonly Dictionary<(string user, int id), int> m_Progress = new Dictionary<(string, int), int>();
        readonly Dictionary<int, AchievementData> m_Data = new Dictionary<int, AchievementData>();

        /// <summary>Records a_Progress as the user's progress on the achievement (keyed by display name and ID).</summary>
        public void UpdateAchievementProgress(IConsoleUser a_User, AchievementData a_Data, int a_Progress)
        {
            if (a_User == null || a_Data == null) { Debug.LogError("AchievementsManager: no user or no achievement."); return; }
            m_Data[a_Data.ID] = a_Data;
            m_Progress[(a_User.UserDisplayName, a_Data.ID)] = a_Progress;
        }

        /// <summary>Tests: the last progress sent for the user and achievement ID, 0 if none.</summary>
        public int GetProgress(IConsoleUser a_User, int a_ID) => a_User != null && m_Progress.TryGetValue((a_User.UserDisplayName, a_ID), out int p) ? p : 0;

        /// <summary>Tests: whether that progress has reached the achievement's target.</summary>
        public bool IsUnlocked(IConsoleUser a_User, int a_ID) => m_Data.TryGetValue(a_ID, out AchievementData d) && GetProgress(a_User, a_ID) >= d.ProgressTarget;
    }
}
