/// <summary>
/// A component listed in scannableObject.visualSerializerComponents: writes the look of its object
/// into a scan and restores it, reading in the order it wrote.
/// </summary>
public interface IScanVisualSerializer {
	void serializeVisualState (UnitySerializer a_UnitySerializer);
	void deserializeVisualState (UnitySerializer a_UnitySerializer);
}
