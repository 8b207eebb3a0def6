// Engine stand-in: the data the host passes with OnCollisionEnter and OnControllerColliderHit.
namespace UnityEngine
{
	public class Collision
	{
		public Collision() { }
		public Collision(Collider collider, Vector3 relativeVelocity = default) { this.collider = collider; this.relativeVelocity = relativeVelocity; }

		public Collider collider { get; }
		public Vector3 relativeVelocity { get; }
		public Transform transform => collider ? collider.transform : null;
		public GameObject gameObject => collider ? collider.gameObject : null;
	}

	public class ControllerColliderHit
	{
		public ControllerColliderHit(CharacterController controller, Collider collider, Vector3 point, Vector3 normal, Vector3 moveDirection = default, float moveLength = 0f)
		{
			this.controller = controller; this.collider = collider; this.point = point; this.normal = normal;
			this.moveDirection = moveDirection; this.moveLength = moveLength;
		}

		public CharacterController controller { get; }
		public Collider collider { get; }
		public Vector3 point { get; }
		public Vector3 normal { get; }
		public Vector3 moveDirection { get; }
		public float moveLength { get; }
		public Transform transform => collider ? collider.transform : null;
		public GameObject gameObject => collider ? collider.gameObject : null;
	}
}
