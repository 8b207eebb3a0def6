// Engine stand-in: NavMesh queries; every position counts as on the mesh and every path is a straight line.
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}

	public sealed class NavMeshPath
	{
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		// The sampled point is the position itself.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
	}
}
