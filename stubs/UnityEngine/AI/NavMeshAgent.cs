// Engine stand-in: NavMeshAgent; it keeps its settings and path but moves nothing.
using System;

namespace UnityEngine.AI
{
	/// <summary>
	/// Aims straight at the destination at full speed through desiredVelocity but never moves;
	/// Unity's agent moves itself along a navmesh path.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
		[NonSerialized] Vector3 m_Destination;
		[NonSerialized] bool m_HasPath;

		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; }
		public bool updateRotation { get; set; } = true;
		public bool isStopped { get; }
		[field: NonSerialized] public Vector3 velocity { get; }
		[field: NonSerialized] public NavMeshPath path { get; } = new NavMeshPath();
		public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;

		public Vector3 destination { set => SetDestination(value); }

		// Full speed straight at the destination until within stoppingDistance.
		public Vector3 desiredVelocity
		{
			get
			{
				if (!m_HasPath || isStopped || !isOnNavMesh) return Vector3.zero;
				Vector3 toTarget = m_Destination - transform.position;
				return toTarget.magnitude <= stoppingDistance ? Vector3.zero : toTarget.normalized * speed;
			}
		}

		public bool SetDestination(Vector3 target)
		{
			if (!isOnNavMesh) return false;
			m_Destination = target;
			m_HasPath = NavMesh.CalculatePath(transform.position, target, NavMesh.AllAreas, path);
			return true;
		}

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) =>
			NavMesh.CalculatePath(transform.position, targetPosition, NavMesh.AllAreas, path);
	}
}
