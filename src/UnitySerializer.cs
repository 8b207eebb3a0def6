using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Byte format of the saves: ints and floats little-endian in four bytes, bools and single-byte
/// ints in one byte, Color32 as four bytes r, g, b, a, byte arrays and strings (UTF-8) as an int
/// length then the bytes, with length -1 for null. Values read back in the order they were written.
/// </summary>
public class UnitySerializer {

	MemoryStream m_Stream;
	BinaryWriter m_Writer;
	BinaryReader m_Reader;

	/// <summary>
	/// An empty serializer to write into; ByteArray holds what was written.
	/// </summary>
	public UnitySerializer () {
		m_Stream = new MemoryStream ();
		m_Writer = new BinaryWriter (m_Stream);
	}

	/// <summary>
	/// A serializer that reads a_Bytes from a_Offset on.
	/// </summary>
	public UnitySerializer (byte[] a_Bytes, int a_Offset) {
		m_Stream = new MemoryStream (a_Bytes, a_Offset, a_Bytes.Length - a_Offset, false);
		m_Reader = new BinaryReader (m_Stream);
	}

	public byte[] ByteArray {
		get { return m_Stream.ToArray (); }
	}

	public void Serialize (int a_Value) { m_Writer.Write (a_Value); }
	public void Serialize (bool a_Value) { m_Writer.Write (a_Value); }
	public void Serialize (float a_Value) { m_Writer.Write (a_Value); }

	/// <summary>
	/// One byte, read back with DeserializeIntAsSingleByte (scannableObject writes its byte
	/// SAVE_VERSION this way).
	/// </summary>
	public void Serialize (byte a_Value) { m_Writer.Write (a_Value); }

	public void Serialize (Color32 a_Value) {
		m_Writer.Write (a_Value.r);
		m_Writer.Write (a_Value.g);
		m_Writer.Write (a_Value.b);
		m_Writer.Write (a_Value.a);
	}

	public void Serialize (byte[] a_Value) {
		if (a_Value == null) {
			m_Writer.Write (-1);
			return;
		}
		m_Writer.Write (a_Value.Length);
		m_Writer.Write (a_Value);
	}

	public void Serialize (string a_Value) {
		Serialize (a_Value == null ? null : Encoding.UTF8.GetBytes (a_Value));
	}

	/// <summary>
	/// Keeps only the low byte, so the value must be 0 to 255.
	/// </summary>
	public void SerializeIntAsSingleByte (int a_Value) { m_Writer.Write ((byte)a_Value); }

	public int DeserializeInt () { return m_Reader.ReadInt32 (); }
	public bool DeserializeBool () { return m_Reader.ReadBoolean (); }
	public float DeserializeFloat () { return m_Reader.ReadSingle (); }
	public int DeserializeIntAsSingleByte () { return m_Reader.ReadByte (); }

	public Color32 DeserializeColor32 () {
		return new Color32 (m_Reader.ReadByte (), m_Reader.ReadByte (), m_Reader.ReadByte (), m_Reader.ReadByte ());
	}

	public byte[] DeserializeByteArray () {
		int length = m_Reader.ReadInt32 ();
		if (length < 0) {
			return null;
		}
		byte[] bytes = m_Reader.ReadBytes (length);
		// A short read means the data ended early.
		if (bytes.Length < length) {
			throw new EndOfStreamException ();
		}
		return bytes;
	}

	public string DeserializeString () {
		byte[] bytes = DeserializeByteArray ();
		return bytes == null ? null : Encoding.UTF8.GetString (bytes);
	}
}
