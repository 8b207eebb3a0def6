// Stands in for JALVIBEX.ConsoleManagers.Storage, the console save service: each user's save is one
// blob of bytes kept in a file under Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;
using JALVIBEX.UnityUtils;
using JALVIBEX.ConsoleManagers.User;

namespace JALVIBEX.ConsoleManagers.Storage
{
    public class StorageManager : MonoBehaviourSingletonPersistent<StorageManager>
    {
        /// <summary>Host/tests: the file that holds a_User's save (name made from the display name).</summary>
        public static string GetSavePath(IConsoleUser a_User)
        {
            string name = a_User.UserDisplayName ?? "";
            foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return Path.Combine(Application.persistentDataPath, "save_" + name + ".bin");
        }

        /// <summary>Writes the bytes, then answers true; false (with an error logged) when there is no user or the write fails.</summary>
        public void SaveStorageForUser(IConsoleUser a_User, byte[] a_Data, Action<bool> a_OnDone)
        {
            bool ok = false;
            if (a_User == null) Debug.LogError("StorageManager: save with no user.");
            else
            {
                try
                {
                    string path = GetSavePath(a_User);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, a_Data ?? new byte[0]);
                    ok = true;
                }
                catch (Exception e) { Debug.LogError("StorageManager: save failed: " + e.Message); }
            }
            a_OnDone?.Invoke(ok);
        }

        /// <summary>Answers (true, bytes); (true, empty array) when the user has no save yet; (false, null) on a read error or no user.</summary>
        public void LoadStorageForUser(IConsoleUser a_User, Action<bool, byte[]> a_OnDone)
        {
            if (a_User == null) { Debug.LogError("StorageManager: load with no user."); a_OnDone?.Invoke(false, null); return; }
            byte[] data;
            try
            {
                string path = GetSavePath(a_User);
                data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            }
            catch (Exception e) { Debug.LogError("StorageManager: load failed: " + e.Message); a_OnDone?.Invoke(false, null); return; }
            a_OnDone?.Invoke(true, data);
        }
    }
}
