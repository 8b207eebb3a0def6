/// <summary>
/// What a basicGroundEnemy does in water.
/// </summary>
public enum buoyancy {
	float_,
	matchTarget,
	sink
}
