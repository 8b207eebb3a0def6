/// <summary>
/// How a basicGroundEnemy moves around its target between attacks.
/// </summary>
public enum maneuverTypes {
	none,
	random,
	circleLeft,
	circleRight,
	keepDistance,
	flyUp
}
