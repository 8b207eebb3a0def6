// Stands in for Rewired, the input plug-in: players with named actions (buttons, axes) and the
// controllers (keyboard, mouse, joysticks) assigned to them. Nothing reads real devices: the host
// (start program, tests) presses and releases actions and connects joysticks through the Host* calls.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    /// <summary>
    /// One button's state. A press or release made while frame F runs, or between frames F and F+1,
    /// is seen as "down"/"up" in frame F if something reads it during F, otherwise in frame F+1
    /// (so it works whether the host calls in a frame or between frames).
    /// </summary>
    internal sealed class ButtonState
    {
        public bool pressed;
        int m_ChangeFrame = int.MinValue, m_SeenFrame = int.MinValue;

        public void Set(bool a_Pressed)
        {
            if (a_Pressed == pressed) return;
            pressed = a_Pressed;
            m_ChangeFrame = UnityEngine.Time.frameCount;
            m_SeenFrame = int.MinValue;
        }

        /// <summary>True in the frame the last change is seen in.</summary>
        bool ChangedThisFrame()
        {
            int f = UnityEngine.Time.frameCount;
            if (m_SeenFrame == int.MinValue)
            {
                if (f == m_ChangeFrame || f == m_ChangeFrame + 1) m_SeenFrame = f;
                else if (f > m_ChangeFrame + 1) m_SeenFrame = m_ChangeFrame;
            }
            return m_SeenFrame == f;
        }

        public bool Down => pressed && ChangedThisFrame();
        public bool Up => !pressed && ChangedThisFrame();

        /// <summary>The named button's state in a_Buttons, made released on first use.</summary>
        public static ButtonState Of(Dictionary<string, ButtonState> a_Buttons, string a_Name)
        {
            if (!a_Buttons.TryGetValue(a_Name, out ButtonState b)) a_Buttons[a_Name] = b = new ButtonState();
            return b;
        }
    }

    public class Controller
    {
        readonly Dictionary<string, ButtonState> m_Buttons = new Dictionary<string, ButtonState>();

        public ControllerType type { get; }
        public int id { get; }

        public Controller(ControllerType a_Type, int a_Id) { type = a_Type; id = a_Id; }

        internal static Controller Find(List<Controller> a_List, ControllerType a_Type, int a_Id) => a_List.Find(c => c.type == a_Type && c.id == a_Id);

        /// <summary>True when one of this controller's buttons went down this frame.</summary>
        public bool GetAnyButtonDown()
        {
            foreach (ButtonState b in m_Buttons.Values) if (b.Down) return true;
            return false;
        }

        /// <summary>Host: presses or releases one of this controller's buttons (any name).</summary>
        public void SetButton(string a_Button, bool a_Pressed) => ButtonState.Of(m_Buttons, a_Button).Set(a_Pressed);
    }

    public class Joystick : Controller
    {
        /// <summary>The engine's number for the device (what the console sign-in is given).</summary>
        public int unityId { get; }

        public Joystick(int a_Id, int a_UnityId) : base(ControllerType.Joystick, a_Id) { unityId = a_UnityId; }
    }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public ControllerType controllerType { get; }
        public int controllerId { get; }

        public ControllerStatusChangedEventArgs(int a_Id, ControllerType a_Type) { controllerId = a_Id; controllerType = a_Type; }
    }

    public class Player
    {
        readonly Dictionary<string, ButtonState> m_Buttons = new Dictionary<string, ButtonState>();
        readonly Dictionary<string, float> m_Axes = new Dictionary<string, float>();

        public ControllerHelper controllers { get; }

        public Player() { controllers = new ControllerHelper(this); }

        ButtonState Button(string a_Action) => ButtonState.Of(m_Buttons, a_Action);

        public bool GetButtonDown(string a_Action) => Button(a_Action).Down;
        public bool GetButton(string a_Action) => Button(a_Action).pressed;
        public bool GetButtonUp(string a_Action) => Button(a_Action).Up;
        public float GetAxis(string a_Action) => m_Axes.TryGetValue(a_Action, out float v) ? v : 0f;

        /// <summary>Host: presses (true) or releases (false) this player's action.</summary>
        public void SetButton(string a_Action, bool a_Pressed) => Button(a_Action).Set(a_Pressed);

        /// <summary>Host: sets this player's axis value until changed (0 = centred).</summary>
        public void SetAxis(string a_Action, float a_Value) => m_Axes[a_Action] = a_Value;

        /// <summary>The controllers assigned to one player.</summary>
        public sealed class ControllerHelper
        {
            readonly Player m_Owner;
            internal readonly List<Controller> m_List = new List<Controller>();

            internal ControllerHelper(Player a_Owner) { m_Owner = a_Owner; }

            public IList<Joystick> Joysticks => m_List.FindAll(c => c is Joystick).ConvertAll(c => (Joystick)c).AsReadOnly();

            public void ClearControllersOfType(ControllerType a_Type) => m_List.RemoveAll(c => c.type == a_Type);

            public void AddController(Controller a_Controller, bool a_RemoveFromOtherPlayers)
            {
                if (a_Controller == null) return;
                if (a_RemoveFromOtherPlayers)
                    foreach (Player p in ReInput.players.AllPlayersInternal())
                        if (p != m_Owner && p != ReInput.players.GetSystemPlayer()) p.controllers.m_List.Remove(a_Controller);
                if (!m_List.Contains(a_Controller)) m_List.Add(a_Controller);
            }

            public void AddController(ControllerType a_Type, int a_ControllerId, bool a_RemoveFromOtherPlayers)
                => AddController(Controller.Find(ReInput.controllers.m_List, a_Type, a_ControllerId), a_RemoveFromOtherPlayers);

            public Controller GetController(ControllerType a_Type, int a_ControllerId)
                => Controller.Find(m_List, a_Type, a_ControllerId);
        }
    }

    public static class ReInput
    {
        static PlayerHelper s_Players = new PlayerHelper();
        static ControllerHelper s_Controllers = new ControllerHelper();

        /// <summary>True once input is set up; true from the start.</summary>
        public static bool isReady { get; } = true;

        public static PlayerHelper players => s_Players;
        public static ControllerHelper controllers => s_Controllers;

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        /// <summary>No joystick is ever disconnected, so the handlers are not kept.</summary>
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent { add { } remove { } }

        // ---- host-facing ----

        /// <summary>Host: presses an action on player 0 and the system player, and a button of that
        /// name on a_From (default: the keyboard), so "any button down" sees it too.</summary>
        public static void HostPress(string a_Action, Controller a_From = null) => HostSet(a_Action, true, a_From);

        /// <summary>Host: releases what HostPress pressed.</summary>
        public static void HostRelease(string a_Action, Controller a_From = null) => HostSet(a_Action, false, a_From);

        static void HostSet(string a_Action, bool a_Pressed, Controller a_From)
        {
            players.GetPlayer(0).SetButton(a_Action, a_Pressed);
            players.GetSystemPlayer().SetButton(a_Action, a_Pressed);
            (a_From ?? controllers.Keyboard).SetButton(a_Action, a_Pressed);
        }

        /// <summary>Host: sets an axis on player 0 and the system player.</summary>
        public static void HostSetAxis(string a_Action, float a_Value)
        {
            players.GetPlayer(0).SetAxis(a_Action, a_Value);
            players.GetSystemPlayer().SetAxis(a_Action, a_Value);
        }

        /// <summary>Host: connects a joystick: listed in controllers, given to the system player (and
        /// to player 0 if it has none), then ControllerConnectedEvent is raised.</summary>
        public static Joystick HostConnectJoystick(int a_UnityId = -1)
        {
            int id = s_Controllers.m_NextJoystickId++;
            Joystick j = new Joystick(id, a_UnityId >= 0 ? a_UnityId : id + 1);
            s_Controllers.m_List.Add(j);
            players.GetSystemPlayer().controllers.AddController(j, false);
            if (players.GetPlayer(0).controllers.Joysticks.Count == 0) players.GetPlayer(0).controllers.AddController(j, false);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(j.id, j.type));
            return j;
        }

        /// <summary>Host: back to the start state (new players, keyboard and mouse only, no event
        /// subscribers).</summary>
        public static void HostReset()
        {
            s_Players = new PlayerHelper();
            s_Controllers = new ControllerHelper();
            ControllerConnectedEvent = null;
        }

        public sealed class PlayerHelper
        {
            readonly Dictionary<int, Player> m_Players = new Dictionary<int, Player>();
            readonly Player m_System = new Player();

            internal PlayerHelper() { }

            /// <summary>Players are made on first use; a negative id answers null.</summary>
            public Player GetPlayer(int a_PlayerId)
            {
                if (a_PlayerId < 0) return null;
                if (!m_Players.TryGetValue(a_PlayerId, out Player p)) m_Players[a_PlayerId] = p = new Player();
                return p;
            }

            public Player GetSystemPlayer() => m_System;

            internal IEnumerable<Player> AllPlayersInternal()
            {
                yield return m_System;
                foreach (Player p in new List<Player>(m_Players.Values)) yield return p;
            }
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Controller> m_List = new List<Controller>();
            internal int m_NextJoystickId;

            internal ControllerHelper()
            {
                m_List.Add(Keyboard = new Controller(ControllerType.Keyboard, 0));
                m_List.Add(new Controller(ControllerType.Mouse, 0));
            }

            /// <summary>Host: the keyboard (the mouse is connected too).</summary>
            public Controller Keyboard { get; }

            /// <summary>Every connected controller.</summary>
            public IList<Controller> Controllers => m_List.AsReadOnly();

            public bool GetAnyButtonDown()
            {
                foreach (Controller c in m_List) if (c.GetAnyButtonDown()) return true;
                return false;
            }
        }
    }
}
