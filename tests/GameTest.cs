// The base of every test: a fresh engine stand-in, input, prefs and save folder; objects are built in code
// as a scene holds them (fields set before they wake), and frames are run through EngineHost.
using System;
using System.IO;
using System.Linq;
using JALVIBEX.ConsoleManagers.Storage;
using JALVIBEX.ConsoleManagers.User;
using Rewired;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		EngineHost.Reset();
		ReInput.HostReset();
		LocalPlayerPrefs.DeleteAll();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		ConsoleUserManager.LocalUserName = "Tester";
	}

	public void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(Application.persistentDataPath, true); } catch (IOException) { }
	}

	/// Signs the local user in, as the main menu does before any save is read.
	protected static IConsoleUser SignIn()
	{
		IConsoleUser user = null;
		ConsoleUserManager.Instance.SignInPrimaryUser((ok, u) => user = u, 0);
		return user;
	}

	/// A new object with the component, woken only after setup has set its fields (as a scene's objects are).
	protected static T Make<T>(Action<T> setup = null, GameObject parent = null, string name = null) where T : Component
	{
		T c;
		using (EngineHost.Hold())
		{
			var go = new GameObject(name ?? typeof(T).Name);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			c = go.AddComponent<T>();
			setup?.Invoke(c);
		}
		return c;
	}

	protected static void Frames(int count = 1) { EngineHost.Run(count); }
	protected static void Seconds(float seconds) { EngineHost.RunSeconds(seconds); }

	/// Presses a Rewired button for one frame.
	protected static void Press(string button)
	{
		ReInput.HostPress(button);
		EngineHost.Step();
		ReInput.HostRelease(button);
	}

	/// Presses a key for one frame.
	protected static void PressKey(KeyCode key)
	{
		Input.PressKey(key);
		Frames(1);
		Input.ReleaseKey(key);
	}

	protected static bool Logged(string fragment, LogType type = LogType.Log)
	{
		return EngineHost.log.Any(l => l.type == type && l.message.Contains(fragment));
	}

	protected static void NoExceptions()
	{
		Assert.DoesNotContain(EngineHost.log, l => l.type == LogType.Exception);
	}
}
