// Stands in for JALVIBEX.ConsoleManagers.Storage's LocalPlayerPrefs: key/value prefs held in memory
// (one value per key, kept by type), serialized to one blob that StorageManager writes per user.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace JALVIBEX.ConsoleManagers.Storage
{
    public static class LocalPlayerPrefs
    {
        const string Magic = "LPP1";
        static readonly Dictionary<string, float> s_Floats = new Dictionary<string, float>();
        static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();
        static readonly Dictionary<string, string> s_Strings = new Dictionary<string, string>();
        static readonly Dictionary<string, byte[]> s_Bytes = new Dictionary<string, byte[]>();

        /// <summary>Saved when the application quits, as the engine saves its prefs.</summary>
        static LocalPlayerPrefs() { Application.quitting += Save; }

        /// <summary>Raised by Save(); listeners write SerializePlayerPrefsToBytes() to storage.</summary>
        public static event Action OnLocalPlayerPrefsSaved;

        static void Forget(string a_Key) { s_Floats.Remove(a_Key); s_Ints.Remove(a_Key); s_Strings.Remove(a_Key); s_Bytes.Remove(a_Key); }

        public static void SetFloat(string a_Key, float a_Value) { Forget(a_Key); s_Floats[a_Key] = a_Value; }
        public static void SetInt(string a_Key, int a_Value) { Forget(a_Key); s_Ints[a_Key] = a_Value; }
        public static void SetString(string a_Key, string a_Value) { Forget(a_Key); s_Strings[a_Key] = a_Value ?? ""; }
        public static void SetBytes(string a_Key, byte[] a_Value) { Forget(a_Key); if (a_Value != null) s_Bytes[a_Key] = (byte[])a_Value.Clone(); }

        public static float GetFloat(string a_Key, float a_Default = 0f) => s_Floats.TryGetValue(a_Key, out float v) ? v : a_Default;
        public static int GetInt(string a_Key, int a_Default = 0) => s_Ints.TryGetValue(a_Key, out int v) ? v : a_Default;
        public static string GetString(string a_Key, string a_Default = "") => s_Strings.TryGetValue(a_Key, out string v) ? v : a_Default;
        /// <summary>A copy of the stored bytes; null when the key holds none.</summary>
        public static byte[] GetBytes(string a_Key) => s_Bytes.TryGetValue(a_Key, out byte[] v) ? (byte[])v.Clone() : null;

        public static bool HasKey(string a_Key) => s_Floats.ContainsKey(a_Key) || s_Ints.ContainsKey(a_Key) || s_Strings.ContainsKey(a_Key) || s_Bytes.ContainsKey(a_Key);
        public static void DeleteKey(string a_Key) => Forget(a_Key);
        public static void DeleteAll() { s_Floats.Clear(); s_Ints.Clear(); s_Strings.Clear(); s_Bytes.Clear(); }

        public static void Save() => OnLocalPlayerPrefsSaved?.Invoke();

        /// <summary>All keys: "LPP1", then floats, ints, strings, bytes, each as a count and (key, value) pairs.</summary>
        public static byte[] SerializePlayerPrefsToBytes()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8, true))
                {
                    w.Write(Magic);
                    w.Write(s_Floats.Count); foreach (var kv in s_Floats) { w.Write(kv.Key); w.Write(kv.Value); }
                    w.Write(s_Ints.Count); foreach (var kv in s_Ints) { w.Write(kv.Key); w.Write(kv.Value); }
                    w.Write(s_Strings.Count); foreach (var kv in s_Strings) { w.Write(kv.Key); w.Write(kv.Value); }
                    w.Write(s_Bytes.Count); foreach (var kv in s_Bytes) { w.Write(kv.Key); w.Write(kv.Value.Length); w.Write(kv.Value); }
                }
                return ms.ToArray();
            }
        }

        /// <summary>Replaces every key with the blob's; null or empty (a user with no save) leaves none.
        /// A blob that cannot be read logs an error and leaves none.</summary>
        public static void DeserializePlayerPrefs(byte[] a_Data)
        {
            DeleteAll();
            if (a_Data == null || a_Data.Length == 0) return;
            try
            {
                using (BinaryReader r = new BinaryReader(new MemoryStream(a_Data), Encoding.UTF8))
                {
                    if (r.ReadString() != Magic) throw new InvalidDataException("not a LocalPlayerPrefs blob");
                    for (int n = r.ReadInt32(); n > 0; n--) { string k = r.ReadString(); s_Floats[k] = r.ReadSingle(); }
                    for (int n = r.ReadInt32(); n > 0; n--) { string k = r.ReadString(); s_Ints[k] = r.ReadInt32(); }
                    for (int n = r.ReadInt32(); n > 0; n--) { string k = r.ReadString(); s_Strings[k] = r.ReadString(); }
                    for (int n = r.ReadInt32(); n > 0; n--) { string k = r.ReadString(); s_Bytes[k] = r.ReadBytes(r.ReadInt32()); }
                }
            }
            catch (Exception e)
            {
                DeleteAll();
                Debug.LogError("LocalPlayerPrefs: could not read saved prefs: " + e.Message);
            }
        }
    }
}
