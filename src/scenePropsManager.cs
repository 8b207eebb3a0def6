using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The props library of generated planets: finds a prop prefab by name (the catalog rebuilds scans
/// from it), picks the generated scene and biome from a planet's temperature, and places an
/// accepted side mission's structure at one of the scene's structure nodes.
/// </summary>
public class scenePropsManager : MonoBehaviour {

	public static scenePropsManager props;

	/// <summary>
	/// The scene a generated planet loads (storyManager.setPlanetScene).
	/// </summary>
	public static string genSceneName = "gen";

	/// <summary>
	/// 0 extreme cold, 1 cold, 2 temperate, 3 hot, 4 extreme heat: the landing advice's bands.
	/// </summary>
	public static int currentBiome = 2;

	public GameObject[] propPrefabs;

	List<questStructureNode> structureNodes = new List<questStructureNode>();

	void Awake () {
		props = this;
		// Nodes of the scene that woke before this manager register here.
		foreach (questStructureNode node in FindObjectsOfType<questStructureNode>()) {
			addStructureNode(node);
		}
	}

	/// <summary>
	/// Generated planets all load genSceneName; the temperature picks the biome.
	/// </summary>
	public void setGenScene (float temp) {
		if (temp < -250f) currentBiome = 0;
		else if (temp < -100f) currentBiome = 1;
		else if (temp < 400f) currentBiome = 2;
		else if (temp < 1000f) currentBiome = 3;
		else currentBiome = 4;
	}

	public void addStructureNode (questStructureNode node) {
		if (!structureNodes.Contains(node)) {
			structureNodes.Add(node);
		}
	}

	/// <summary>
	/// Spawns the mission's structure at a random free node of this scene that has one for it.
	/// </summary>
	public void spawnQuestStructure (string missionName) {
		structureNodes.RemoveAll(n => n == null);
		List<questStructureNode> free = structureNodes.FindAll(n => !n.spawned && n.structure != null &&
			System.Array.Exists(n.structure, s => s.missionName == missionName));
		if (free.Count > 0) {
			free[Random.Range(0, free.Count)].spawnSpecificItem(missionName);
		}
	}

	/// <summary>
	/// The prop prefab of that name; a scene copy's " (2)" style suffix is ignored.
	/// </summary>
	public GameObject FindPropByName (string propName) {
		string plainName = propName;
		if (plainName.Contains("(")) {
			plainName = plainName.Remove(plainName.IndexOf("(")).Trim();
		}
		for (int i = 0; i < propPrefabs.Length; i++) {
			if (propPrefabs[i].name == propName || propPrefabs[i].name == plainName) {
				return propPrefabs[i];
			}
		}
		return null;
	}
}
