using UnityEngine;

/// <summary>
/// Makes system and planet names from Random, which the callers seed first (starmapManager with
/// the star's seed, solarsystemManager with the ship's star), so a star always gets the same names.
/// </summary>
public class nameGenerator : MonoBehaviour {

	/// <summary>
	/// The chosen planet's name, shown on the pod's screen.
	/// </summary>
	public static string planetName = string.Empty;

	static readonly string[] starts = { "Ka", "Zo", "Vel", "Mor", "Xe", "Tal", "Qua", "Ry", "Ne", "Sol",
		"Ar", "Bex", "Cy", "Dra", "Eo", "Fen", "Gly", "Hal", "Ix", "Jor", "Lu", "Pra", "Sko", "Tho", "Ul", "Vo", "Wy", "Yr" };
	static readonly string[] middles = { "ra", "lo", "ni", "the", "vu", "xa", "mi", "ro", "ta", "ze", "ko", "ly" };
	static readonly string[] ends = { "n", "s", "x", "th", "ra", "on", "is", "us", "ar", "ia", "or", "ex" };
	static readonly string[] numerals = { "I", "II", "III", "IV", "V", "VI", "VII" };

	public string getSystemName () {
		return makeName() + " System";
	}

	public string getPlanetName () {
		string name = makeName();
		int form = Random.Range(0, 3);
		if (form == 0) return name + " " + numerals[Random.Range(0, numerals.Length)];
		if (form == 1) return name + "-" + Random.Range(1, 1000);
		return name;
	}

	string makeName () {
		string name = starts[Random.Range(0, starts.Length)];
		if (Random.Range(0, 2) == 0) {
			name += middles[Random.Range(0, middles.Length)];
		}
		return name + ends[Random.Range(0, ends.Length)];
	}
}
