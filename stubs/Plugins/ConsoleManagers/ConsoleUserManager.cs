// Stands in for JALVIBEX.ConsoleManagers.User, the console sign-in service: one local user, no
// avatar. Signing in needs a press (no auto sign-in) and the user can be changed, so the main menu
// runs press any key -> sign in -> load storage -> press to play, with the switch-user screen shown.
using System;
using UnityEngine;
using JALVIBEX.UnityUtils;

namespace JALVIBEX.ConsoleManagers.User
{
    public interface IConsoleUser
    {
        string UserDisplayName { get; }
        void GetUserIconAsync(ConsoleUserManager.UserIconSize a_Size, Action<bool, Texture2D> a_OnDone);
    }

    /// <summary>The machine's one local user. It has no avatar: the icon request answers (false, null).</summary>
    public class LocalConsoleUser : IConsoleUser
    {
        public string UserDisplayName { get; }
        public LocalConsoleUser(string a_Name) { UserDisplayName = a_Name; }
        public void GetUserIconAsync(ConsoleUserManager.UserIconSize a_Size, Action<bool, Texture2D> a_OnDone) => a_OnDone?.Invoke(false, null);
        public override string ToString() => UserDisplayName;
    }

    public class ConsoleUserManager : MonoBehaviourSingletonPersistent<ConsoleUserManager>
    {
        public enum UserIconSize { Small, Medium, Large }

        /// <summary>Host: the local user's name, used for the next sign-in (default: the OS user name, else "Player").</summary>
        public static string LocalUserName = DefaultName();

        /// <summary>Host: whether the menu signs in without a press first (default false).</summary>
        public bool AutoSignIn = false;
        /// <summary>Host: whether the switch-user screen is offered (default true).</summary>
        public bool AllowChangeUser = true;
        /// <summary>Host: set false to make sign-in requests fail.</summary>
        public bool SignInSucceeds = true;

        public IConsoleUser PrimaryUser { get; private set; }
        /// <summary>The last user signed in; kept after a sign-out so saves still have a target.</summary>
        public IConsoleUser LastValidPrimaryUser { get; private set; }

        /// <summary>Raised with the user when the system signs the primary user out (HostSignOut).</summary>
        public event Action<IConsoleUser> OnConsoleUserSignedOut;

        public bool CanAutoSignIn() => AutoSignIn;
        public bool CanChangePrimaryUser() => AllowChangeUser;

        /// <summary>Answers (true, user) at once; a_ControllerId (the pressing joystick's unityId, or 0) is not needed.</summary>
        public void SignInPrimaryUser(Action<bool, IConsoleUser> a_OnDone, int a_ControllerId)
        {
            if (!SignInSucceeds) { a_OnDone?.Invoke(false, null); return; }
            if (LastValidPrimaryUser == null || LastValidPrimaryUser.UserDisplayName != LocalUserName) LastValidPrimaryUser = new LocalConsoleUser(LocalUserName);
            PrimaryUser = LastValidPrimaryUser;
            a_OnDone?.Invoke(true, PrimaryUser);
        }

        /// <summary>The player asked to change user: the primary user is let go (no sign-out event); the next sign-in picks again.</summary>
        public void DoChangePrimaryUser() { PrimaryUser = null; }

        /// <summary>Host: the system signs the primary user out: PrimaryUser becomes null, then OnConsoleUserSignedOut is raised.</summary>
        public void HostSignOut()
        {
            IConsoleUser user = PrimaryUser;
            if (user == null) return;
            PrimaryUser = null;
            OnConsoleUserSignedOut?.Invoke(user);
        }

        static string DefaultName()
        {
            try { if (!string.IsNullOrEmpty(Environment.UserName)) return Environment.UserName; } catch (Exception) { }
            return "Player";
        }
    }
}
