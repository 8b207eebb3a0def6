/// <summary>
/// Whether a basicGroundEnemy uses its NavMeshAgent: never, only to chase, or as a tracker.
/// </summary>
public enum NavMeshUsageType {
	basicGroundEnemy,
	basicGroundEnemyCanUseNavmeshForAggro,
	tracker
}
