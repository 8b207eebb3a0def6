/*
 * Keeps a fixed table from each AchievementID to its AchievementData record and forwards progress
 * for the primary console user to AchievementsManager. A caller passes an ID and a count to
 * UpdateAchievementStatus. That method checks that a primary user exists, looks the record up
 * through GetAchievmentData, and hands the user, record and count on. The table is built once when
 * the class is initialized. This class stores nothing per user.
 */
using System.Collections.Generic;
using JALVIBEX.ConsoleManagers.Achievements;
using JALVIBEX.ConsoleManagers.User;
using UnityEngine;

public static class achievements
{
	/// <summary>
	/// Subtracted from every numeric ID in the table. Static initializers run in text order, so
	/// this is 0 when the dictionary is built, and FINISHER gets 1 - 0 = 1. The table reads the
	/// value only once, so changing the field later leaves the stored IDs as they are.
	/// </summary>
	private static int ID_OFFSET = 0;

	/// <summary>
	/// Each member's explicit value matches the first number written in its table entry, before the
	/// offset is applied.
	/// </summary>
	public enum AchievementID
	{
		FINISHER = 1,
		THE_BOSS = 2,
		SIDE_SWIPER = 3,
		GOOD_TRAINEE = 4,
		BOMB_SQUAD = 5,
		LOCKED_AND_LOADED = 6,
		FULL_SUIT = 7,
		SUITED_UP = 8,
		RARITY = 9,
		SUPER_RARITY = 10,
		TECH_FARMER = 11,
		BOSS_TRAINEE = 12,
		BOTANIST = 13,
		MASTER_OF_TRINKETS = 14,
		TRINKET_SCOUT = 15,
		GEOLOGIST = 16,
		ZOOLOGIST = 17,
		EXPLORER = 18,
		NOMAD = 19,
		WANDERER = 20,
		EXPERT_DRIVER = 21,
		SPACE_COWBOY = 22,
		SPACE_ROOKIE = 23,
		TRADER_ROOKIE = 24,
		TRADER_ELITE = 25,
	};

	/// <summary>
	/// The columns follow the comment below. The quantity is the count the achievement needs:
	/// SIDE_SWIPER uses 50 and FINISHER uses 1. Every entry passes string.Empty for the icon.
	/// Adding an enum member without adding an entry here makes lookups for it fail at runtime.
	/// </summary>
	private static Dictionary<AchievementID, AchievementData> m_Achievements = new Dictionary<AchievementID, AchievementData>()
	{
		// ID, Name, Achieved Description, Locked Description, Qty, Icon
		{ AchievementID.FINISHER			, new AchievementData( 1 - ID_OFFSET, "Finisher", "Finished the main story", "Complete the main story", 1, string.Empty) },
		{ AchievementID.THE_BOSS			, new AchievementData( 2 - ID_OFFSET, "The Boss", "All bosses defeated", "Beat all the bosses", 1, string.Empty) },
		{ AchievementID.SIDE_SWIPER			, new AchievementData( 3 - ID_OFFSET, "Side swiper", "Finished 50 side missions", "Finish 50 side missions", 50, string.Empty) },
		{ AchievementID.GOOD_TRAINEE		, new AchievementData( 4 - ID_OFFSET, "Good Trainee", "Finished the training mission", "Complete the training mission", 1, string.Empty) },
		{ AchievementID.BOMB_SQUAD			, new AchievementData( 5 - ID_OFFSET, "Bomb Squad", "Acquired your first weapon", "Acquire your first weapon", 1, string.Empty) },
		{ AchievementID.LOCKED_AND_LOADED	, new AchievementData( 6 - ID_OFFSET, "Locked and loaded", "Acquired all weapons", "Acquire all weapons", 1, string.Empty) },
		{ AchievementID.FULL_SUIT			, new AchievementData( 7 - ID_OFFSET, "Full Suit", "Acquired all suit upgrades", "Acquire all suit upgrades", 1, string.Empty) },
		{ AchievementID.SUITED_UP			, new AchievementData( 8 - ID_OFFSET, "Suited up", "Got your first suit upgrade", "Get your first suit upgrade", 1, string.Empty) },
		{ AchievementID.RARITY				, new AchievementData( 9 - ID_OFFSET, "Rarity", "Scanned 5 rare specimens", "Scan 5 rare specimens", 5, string.Empty) },
		{ AchievementID.SUPER_RARITY		, new AchievementData( 10 - ID_OFFSET, "Super Rarity", "Scanned 25 rare specimens", "Scan 25 rare specimens", 25, string.Empty) },
		{ AchievementID.TECH_FARMER			, new AchievementData( 11 - ID_OFFSET, "Tech farmer", "Scanned 5 tech items", "Scan 5 tech items", 5, string.Empty) },
		{ AchievementID.BOSS_TRAINEE		, new AchievementData( 12 - ID_OFFSET, "Boss Trainee", "Defeated the first boss", "Beat the first boss", 1, string.Empty) },
		{ AchievementID.BOTANIST			, new AchievementData( 13 - ID_OFFSET, "Botanist", "Scanned 25 plants", "Scan 25 plants", 25, string.Empty) },
		{ AchievementID.MASTER_OF_TRINKETS	, new AchievementData( 14 - ID_OFFSET, "Master of Trinkets", "Found 10 trinket boxes", "Find 10 trinket boxes", 10, string.Empty) },
		{ AchievementID.TRINKET_SCOUT		, new AchievementData( 15 - ID_OFFSET, "Trinket Scout", "Found a trinket", "Find a trinket", 1, string.Empty) },
		{ AchievementID.GEOLOGIST			, new AchievementData( 16 - ID_OFFSET, "Geologist", "Scanned 10 minerals", "Scan 10 minerals", 10, string.Empty) },
		{ AchievementID.ZOOLOGIST			, new AchievementData( 17 - ID_OFFSET, "Zoologist", "Scanned 20 animals", "Scan 20 animals", 20, string.Empty) },
		{ AchievementID.EXPLORER			, new AchievementData( 18 - ID_OFFSET, "Explorer", "Visited 10 planets", "Visit 10 planets", 10, string.Empty) },
		{ AchievementID.NOMAD				, new AchievementData( 19 - ID_OFFSET, "Nomad", "Visited 25 planets", "Visit 25 planets", 25, string.Empty) },
		{ AchievementID.WANDERER			, new AchievementData( 20 - ID_OFFSET, "Wanderer", "Visited 50 planets", "Visit 50 planets", 50, string.Empty) },
		{ AchievementID.EXPERT_DRIVER		, new AchievementData( 21 - ID_OFFSET, "Expert Driver", "Won the race", "Win the race", 1, string.Empty) },
		{ AchievementID.SPACE_COWBOY		, new AchievementData( 22 - ID_OFFSET, "Space Cowboy", "Survived 5 space combat encounters", "Survive 5 space combat encounters", 5, string.Empty) },
		{ AchievementID.SPACE_ROOKIE		, new AchievementData( 23 - ID_OFFSET, "Space Rookie", "Survived a space combat encounter", "Survive a space combat encounter", 1, string.Empty) },
		{ AchievementID.TRADER_ROOKIE		, new AchievementData( 24 - ID_OFFSET, "Trader Rookie", "Made 5 space trades", "Make 5 space trades", 5, string.Empty) },
		{ AchievementID.TRADER_ELITE		, new AchievementData( 25 - ID_OFFSET, "Trader Elite", "Made 25 space trades", "Make 25 space trades", 25, string.Empty) },
	};

	/// <summary>
	/// ContainsKey followed by the indexer avoids a KeyNotFoundException. An unknown ID, such as an
	/// int outside 1–25 cast to the enum, is logged and returns null, and UpdateAchievementStatus
	/// relies on that null to skip the update.
	/// </summary>
	private static AchievementData GetAchievmentData(AchievementID a_ID)
	{
		if (m_Achievements.ContainsKey(a_ID))
		{
			return m_Achievements[a_ID];
		}
		else
		{
			Debug.LogError("Cannot find achievement ID: " + a_ID.ToString());
			return null;
		}
	}

	/// <summary>
	/// The count is passed through unchanged and is not checked, so zero or negative values go on
	/// to AchievementsManager as they are. achievementTrigger always passes 1.
	/// </summary>
	public static void UpdateAchievementStatus(AchievementID a_ID, int a_Count)
	{
		Debug.Log("SHOWING ACHIEVEMENT ID: " + a_ID.ToString());
		// With no primary user the update is logged and dropped. It is not queued for later.
		if (ConsoleUserManager.Instance.PrimaryUser == null)
		{
			Debug.LogError("Cannot update achievement status for [" + a_ID + "] by [" + a_Count + "]. Primary user is null!");
			return;
		}
		
		AchievementData data = GetAchievmentData(a_ID);
		if (data != null)
		{
			AchievementsManager.Instance.UpdateAchievementProgress(ConsoleUserManager.Instance.PrimaryUser, data, a_Count);
		}
	}
}
