/// <summary>
/// A save object that writes its fields to a UnitySerializer and reads them back in the same order.
/// </summary>
public interface IUnitySerializable {
	void Serialize (UnitySerializer a_UnitySerializer);
	void Deserialize (UnitySerializer a_UnitySerializer);
}
