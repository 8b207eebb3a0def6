using UnityEngine;

/// <summary>
/// Saves and loads the catalog's scans (catalogPage.savedScans) and the starmap's old routes
/// (starmapManager.oldPath) through saveManager, each as a count followed by its entries.
/// </summary>
public class saveSystem : MonoBehaviour {

	public static saveSystem saveSys;

	const string scansKey = "savedScans";
	const string waypointsKey = "oldWaypoints";

	void Awake () {
		saveSys = this;
	}

	public void SaveScans () {
		catalogPage.scanInfo[] scans = catalogPage.savedScans ?? new catalogPage.scanInfo[0];
		UnitySerializer serializer = new UnitySerializer();
		serializer.Serialize(scans.Length);
		for (int i = 0; i < scans.Length; i++) {
			scans[i].Serialize(serializer);
		}
		saveManager.SetBytes(scansKey, serializer.ByteArray);
	}

	/// <summary>
	/// Without a save the catalog is empty (never null: the catalog reads savedScans.Length).
	/// </summary>
	public void LoadScans () {
		byte[] bytes = saveManager.GetBytes(scansKey);
		if (bytes == null) {
			catalogPage.savedScans = new catalogPage.scanInfo[0];
			return;
		}
		UnitySerializer serializer = new UnitySerializer(bytes, 0);
		catalogPage.scanInfo[] scans = new catalogPage.scanInfo[serializer.DeserializeInt()];
		for (int i = 0; i < scans.Length; i++) {
			scans[i] = new catalogPage.scanInfo();
			scans[i].Deserialize(serializer);
		}
		catalogPage.savedScans = scans;
	}

	public void SaveOldWaypoints () {
		starmapManager.waypoint[] path = starmapManager.oldPath;
		UnitySerializer serializer = new UnitySerializer();
		serializer.Serialize(path.Length);
		for (int i = 0; i < path.Length; i++) {
			starmapManager.saveWaypoint route = new starmapManager.saveWaypoint();
			route.start = path[i].start;
			route.end = path[i].end;
			route.Serialize(serializer);
		}
		saveManager.SetBytes(waypointsKey, serializer.ByteArray);
	}

	/// <summary>
	/// Fills the routes of starmapManager.oldPath (already made, newest first) from the save.
	/// </summary>
	public void LoadOldWaypoints () {
		byte[] bytes = saveManager.GetBytes(waypointsKey);
		if (bytes == null) return;
		UnitySerializer serializer = new UnitySerializer(bytes, 0);
		int count = serializer.DeserializeInt();
		for (int i = 0; i < count; i++) {
			starmapManager.saveWaypoint route = new starmapManager.saveWaypoint();
			route.Deserialize(serializer);
			if (i < starmapManager.oldPath.Length) {
				starmapManager.oldPath[i].start = route.start;
				starmapManager.oldPath[i].end = route.end;
			}
		}
	}

	public void deleteAllData () {
		saveManager.DeleteKey(scansKey);
		saveManager.DeleteKey(waypointsKey);
		catalogPage.savedScans = new catalogPage.scanInfo[0];
	}
}
