/*
 * Keeps one shared instance that holds the named achievements. updateAchievement adds one to a
 * saved counter and reports the new total for the achievement found by name.
 */
using UnityEngine;

public class checkAchievements : MonoBehaviour
{
	public achievement[] allAchievements;
	public static checkAchievements manager;

	[System.Serializable]
	public class achievement
	{
		public string name;
		public achievements.AchievementID id;
		public string pref;
	}

	void Awake()
	{
		// A later instance destroys only this component, not its GameObject.
		if (!manager)
		{
			manager = this;
		}
		else
		{
			Destroy(this);
		}
	}

	public void updateAchievement(string achievementName, string pref)
	{
		// Get saved value
		int originalValue = saveManager.GetInt(pref);

		// Add to it
		int newValue = originalValue + 1;

		// Save
		saveManager.SetInt(pref, newValue);

		// Retrieve the name of it
		achievement targetAchievement = null;

		// The counter is saved before the lookup, so it grows even when no name matches; a counter
		// at 4 becomes 5, and 5 is reported. Setting i to Length ends the loop at the first match.
		for (int i = 0; i < allAchievements.Length; i++)
		{
			if (allAchievements[i].name == achievementName)
			{
				targetAchievement = allAchievements[i];
				i = allAchievements.Length;
			}
		}

		if (targetAchievement == null)
		{
			Debug.LogError("There is no achievement with the name " + achievementName + ".");
		}
		else
		{
			achievements.UpdateAchievementStatus(targetAchievement.id, newValue);
		}
	}
}
