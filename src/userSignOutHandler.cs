/*
 * Survives scene loads and listens for console user sign-out on the persistent user manager
 * singleton. If a sign-out leaves no primary user and the main-menu user panel is active, the
 * panel handles it directly. Otherwise a static flag asks the menu to report the sign-out later,
 * and a new object with destroyAndReload is told to selfDestruct.
 */
using UnityEngine;
using JALVIBEX.UnityUtils;

public class userSignOutHandler : MonoBehaviour
{
    void Awake() {
        DontDestroyOnLoad(this.gameObject);
        MonoBehaviourSingletonPersistent<JALVIBEX.ConsoleManagers.User.ConsoleUserManager>.Instance.OnConsoleUserSignedOut += ConsoleUserManager_Instance_OnConsoleUserSignedOut;
    }

    /// <summary>
    /// The null check skips unsubscribing once the singleton no longer exists.
    /// </summary>
    void OnDestroy() {
        if (MonoBehaviourSingletonPersistent<JALVIBEX.ConsoleManagers.User.ConsoleUserManager>.Instance != null) {
            MonoBehaviourSingletonPersistent<JALVIBEX.ConsoleManagers.User.ConsoleUserManager>.Instance.OnConsoleUserSignedOut -= ConsoleUserManager_Instance_OnConsoleUserSignedOut;
        }
    }

    void ConsoleUserManager_Instance_OnConsoleUserSignedOut(JALVIBEX.ConsoleManagers.User.IConsoleUser a_SignedOutUser) {
        if (MonoBehaviourSingletonPersistent<JALVIBEX.ConsoleManagers.User.ConsoleUserManager>.Instance.PrimaryUser == null) {
            mainMenuUserUI findUI = FindObjectOfType<mainMenuUserUI>();
            // activeSelf only checks the panel's own flag, not its parents.
            if (findUI != null && findUI.gameObject.activeSelf) {
                findUI.HandleConsoleUserSignedOut();
            } else {
                mainMenuUserUI.m_MustShowUserSignedOut = true;
                GameObject destroy = new GameObject();
                    destroyAndReload destoryForReload = destroy.AddComponent<destroyAndReload>();
                destoryForReload.selfDestruct();
            }
        }
    }
}
