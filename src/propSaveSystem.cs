using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps each planet's prop states (scanned, destroyed, activated, opened), keyed by the planet
/// seed (currentPlanetSeed), so a prop comes back in the same state when its planet is visited
/// again. Props with propId.requireSetup register here and get an id made from their name and
/// place, which is the same on every visit.
/// </summary>
public class propSaveSystem : MonoBehaviour {

	public static propSaveSystem sys;

	public bool inited;

	const string saveKey = "propSaves";

	// planet seed -> its saved props. Read from the save on first use, when the user's save is loaded.
	Dictionary<int, List<propId.propStats>> planets;
	// ids handed out, with their prop, so two alike props in one place get different ids.
	Dictionary<int, GameObject> usedIds = new Dictionary<int, GameObject>();

	void Awake () {
		sys = this;
	}

	void Start () {
		inited = true;
	}

	public void setupProp (GameObject prop) {
		List<propId.propStats> props = getPlanet(saveManager.GetInt("currentPlanetSeed"), true);

		// Whole units, so a prop that settles a little between visits keeps its id.
		Vector3 pos = prop.transform.position;
		int id = makeId(prop.name.Replace("(Clone)", string.Empty).Trim() + "|" + Mathf.RoundToInt(pos.x) + "|" + Mathf.RoundToInt(pos.y) + "|" + Mathf.RoundToInt(pos.z));
		GameObject user;
		while (id == 0 || (usedIds.TryGetValue(id, out user) && user != null && user != prop)) {
			id++;
		}
		usedIds[id] = prop;

		// A prop with nothing saved yet starts untouched.
		propId.propStats stats = props.Find(s => s.id == id);
		if (stats == null) {
			stats = new propId.propStats();
			stats.id = id;
		}
		prop.GetComponent<propId>().setPropStatus(stats);
	}

	/// <summary>
	/// States only ever turn on, so a state saved before stays when the prop's copy lacks it.
	/// </summary>
	public void updateProp (propId.propStats stats) {
		List<propId.propStats> props = getPlanet(saveManager.GetInt("currentPlanetSeed"), true);
		propId.propStats saved = props.Find(s => s.id == stats.id);
		if (saved == null) {
			saved = new propId.propStats();
			saved.id = stats.id;
			props.Add(saved);
		}
		saved.scanned |= stats.scanned;
		saved.destroyed |= stats.destroyed;
		saved.activated |= stats.activated;
		saved.opened |= stats.opened;
		save();
	}

	/// <summary>
	/// True once the planet of this seed has been landed on (its props registered).
	/// </summary>
	public bool checkPlanetExists (int seed) {
		return getPlanet(seed, false) != null;
	}

	public void deleteSave () {
		planets = new Dictionary<int, List<propId.propStats>>();
		usedIds.Clear();
		saveManager.DeleteKey(saveKey);
	}

	List<propId.propStats> getPlanet (int seed, bool create) {
		if (planets == null) load();
		List<propId.propStats> props;
		if (!planets.TryGetValue(seed, out props) && create) {
			props = new List<propId.propStats>();
			planets[seed] = props;
			save();
		}
		return props;
	}

	// FNV-1a, so ids do not change between runs.
	int makeId (string key) {
		uint hash = 2166136261;
		for (int i = 0; i < key.Length; i++) {
			hash = (hash ^ key[i]) * 16777619;
		}
		return (int)hash;
	}

	void load () {
		planets = new Dictionary<int, List<propId.propStats>>();
		byte[] bytes = saveManager.GetBytes(saveKey);
		if (bytes == null) return;
		UnitySerializer serializer = new UnitySerializer(bytes, 0);
		for (int p = serializer.DeserializeInt(); p > 0; p--) {
			int seed = serializer.DeserializeInt();
			List<propId.propStats> props = new List<propId.propStats>();
			for (int n = serializer.DeserializeInt(); n > 0; n--) {
				propId.propStats stats = new propId.propStats();
				stats.Deserialize(serializer);
				props.Add(stats);
			}
			planets[seed] = props;
		}
	}

	void save () {
		UnitySerializer serializer = new UnitySerializer();
		serializer.Serialize(planets.Count);
		foreach (KeyValuePair<int, List<propId.propStats>> planet in planets) {
			serializer.Serialize(planet.Key);
			serializer.Serialize(planet.Value.Count);
			for (int i = 0; i < planet.Value.Count; i++) {
				planet.Value[i].Serialize(serializer);
			}
		}
		saveManager.SetBytes(saveKey, serializer.ByteArray);
	}
}
