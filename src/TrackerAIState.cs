/// <summary>
/// Which logic drives a basicGroundEnemy at the moment.
/// </summary>
public enum TrackerAIState {
	basicGroundEnemyState,
	wandering,
	attacking,
	usingNavMeshForAgro,
	trackerState
}
