// Engine stand-in: Rigidbody; it keeps its values, and nothing is simulated. As in the engine, a velocity set
// while the body is kinematic is ignored.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		Vector3 linearVelocity;
		public Vector3 velocity { get => linearVelocity; set { if (!isKinematic) linearVelocity = value; } }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }

		// With no simulation a force changes nothing.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
	}
}
