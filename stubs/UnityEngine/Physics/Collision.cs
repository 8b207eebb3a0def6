// Engine stand-in: the data passed with OnCollisionEnter (made by the host) and OnControllerColliderHit (sent by the
// stand-in CharacterController's Move).
namespace UnityEngine
{
	public class Collision
	{
		public Collision(Collider collider) { this.collider = collider; }

		public Collider collider { get; }
		public Transform transform => collider ? collider.transform : null;
		public GameObject gameObject => collider ? collider.gameObject : null;
	}

	public class ControllerColliderHit
	{
		internal ControllerColliderHit(Collider collider, Vector3 point, Vector3 normal) { this.collider = collider; this.point = point; this.normal = normal; }

		public Collider collider { get; }
		public Vector3 point { get; }
		public Vector3 normal { get; }
		public Transform transform => collider ? collider.transform : null;
		public GameObject gameObject => collider ? collider.gameObject : null;
	}
}
