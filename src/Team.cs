/// <summary>
/// A basicGroundEnemy's side: an alerted enemy alerts the others of its team. Only compared, so
/// it names no teams; enemies left at the default share one.
/// </summary>
public enum Team {
}
