// Engine stand-in: the data passed with OnCollisionEnter (made by the host) and OnControllerColliderHit (the scripts
// take it; the stand-in CharacterController sends no collision messages).
namespace UnityEngine
{
	public class Collision
	{
		public Collision(Collider collider) { this.collider = collider; }

		public Collider collider { get; }
		public Transform transform => collider ? collider.transform : null;
	}

	public class ControllerColliderHit
	{
		public Collider collider { get; }
		public Vector3 point { get; }
		public Vector3 normal { get; }
		public Transform transform => collider ? collider.transform : null;
	}
}
