/// <summary>
/// How a basicGroundEnemy treats the player; random picks aggressive or tame when cloned.
/// </summary>
public enum aggressionType {
	aggressive,
	tame,
	projectile,
	random,
	Inky
}
