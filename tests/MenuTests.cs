// Jobs 1-3: the main menu's start, saving and reloading, and switching user / signing out.
using System.IO;
using JALVIBEX.ConsoleManagers.Storage;
using JALVIBEX.ConsoleManagers.User;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Loads "menu" through EngineHost.sceneBuilder, which is called with the loaded scene's name,
	/// and runs five frames so the scene's objects wake before the test reads them; the result
	/// stays null if the builder is never called with "menu".
	/// </summary>
	static MenuScene Start()
	{
		MenuScene scene = null;
		EngineHost.sceneBuilder = name => { if (name == "menu") scene = MenuScene.Build(); };
		SceneManager.LoadScene("menu");
		Frames(5);
		return scene;
	}

	[Fact]
	public void AnyKeySignsInLoadsTheSaveAndPlayRunsTheIntroToItsScene()
	{
		MenuScene scene = Start();
		Assert.True(scene.menu.m_PressAnyKeyParent.activeSelf);
		Assert.False(scene.data.sceneObjMgr.gameObject.activeSelf);

		// The save path belongs to the signed-in user, and holding the file open with
		// FileShare.None keeps the game from reading it during the first Submit.
		string path = StorageManager.GetSavePath(SignIn());
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using (new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
		{
			Press("Submit");                    // the save can't be read: back to press any key, to try again
			Frames(2);
		}
		Assert.True(Logged("Could not load user data!", LogType.Error));
		Assert.True(scene.menu.m_PressAnyKeyParent.activeSelf);
		Assert.False(scene.data.sceneObjMgr.gameObject.activeSelf);

		// The stream is disposed by now, so this Submit reads the save: the user name, the
		// press-to-play screen and the scene objects all appear, and the install analytics line is
		// logged.
		Press("Submit");
		Frames(2);
		Assert.Equal("Tester", scene.menu.m_UserName.text);
		Assert.True(scene.menu.m_PressToPlayParent.activeSelf);
		Assert.False(scene.loading.IsLoading);
		Assert.True(scene.data.sceneObjMgr.gameObject.activeSelf);
		Assert.True(Logged("Analytics: game installed"));

		scene.play.onClick.Invoke();
		Assert.True(scene.intro.gameObject.activeSelf);
		Seconds(4);
		Assert.Equal(MenuScene.FirstScene, SceneManager.GetActiveScene().name);
		Assert.True(scene.carried.activeInHierarchy);
		NoExceptions();
	}

	[Fact]
	public void ASavedValueIsReadBackOnTheNextStart()
	{
		MenuScene scene = Start();
		Press("Submit");
		Frames(2);
		saveManager.SetInt("chunks", 1234);
		Application.Quit();

		// Reset and DeleteAll clear the running objects and the local prefs, so 1234 can't be read
		// back from the first start's prefs.
		EngineHost.Reset();
		LocalPlayerPrefs.DeleteAll();
		scene = Start();
		Press("Submit");
		Frames(2);
		Assert.Equal(1234, saveManager.GetInt("chunks"));
	}

	[Fact]
	public void AKeyReadBeforeAUserExistsLogsTheError()
	{
		// Neither the menu nor SignIn has run, so no user exists when the key is read.
		saveManager.GetInt("chunks");
		Assert.True(Logged("before save data was ready", LogType.Error));
	}

	[Fact]
	public void ActionOnTheSwitchScreenAndAConsoleSignOutGoBackToPressAnyKey()
	{
		MenuScene scene = Start();
		Press("Submit");
		Frames(2);
		Assert.True(scene.menu.m_SwitchUserParent.activeSelf);
		Press("Action");
		Assert.Null(ConsoleUserManager.Instance.PrimaryUser);
		Assert.True(scene.menu.m_PressAnyKeyParent.activeSelf);

		Press("Submit");
		Frames(2);
		scene.play.onClick.Invoke();
		Seconds(4);
		Assert.Equal(MenuScene.FirstScene, SceneManager.GetActiveScene().name);
		// Simulates a console sign-out during play; three frames give the game time to return to
		// "menu" and show the signed-out panel.
		ConsoleUserManager.Instance.HostSignOut();
		Frames(3);
		Assert.Equal("menu", SceneManager.GetActiveScene().name);
		Assert.True(Object.FindObjectOfType<mainMenuUserUI>().m_UserSignedOutParent.gameObject.activeSelf);
		NoExceptions();
	}
}
