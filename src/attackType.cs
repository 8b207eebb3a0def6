/// <summary>
/// What a basicGroundEnemy does when it reaches attack distance.
/// </summary>
public enum attackType {
	stop,
	stopAndDodge,
	dash
}
