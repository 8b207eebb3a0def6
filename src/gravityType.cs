/// <summary>
/// How a basicGroundEnemy keeps its height.
/// </summary>
public enum gravityType {
	fall,
	floatAbove,
	followTarget
}
