// Stand-in for Rewired (namespaces Rewired, Rewired.UI.ControlMapper, Rewired.ComponentControls, Rewired.Utils.Interfaces): one keyboard-and-mouse player whose actions are read from UnityEngine.Input through a fixed key table.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2, Custom = 20 }

    public interface IControllerTemplate { }
    public interface IControllerTemplateAxis { }

    public class Controller
    {
        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }
        internal Controller(int id, string name, ControllerType type) { this.id = id; this.name = name; this.type = type; }
    }

    public class Joystick : Controller
    {
        readonly float[] motors;
        internal Joystick(int id, string name, int motorCount) : base(id, name, ControllerType.Joystick) { motors = new float[motorCount]; }
        public bool supportsVibration => motors.Length > 0;
        public int vibrationMotorCount => motors.Length;
        public void SetVibration(int motorIndex, float motorLevel)
        {
            // Only the clamped level is stored and no device rumbles. No joystick is ever created
            // here, since nothing adds to s_Joysticks.
            if (motorIndex >= 0 && motorIndex < motors.Length) motors[motorIndex] = Mathf.Clamp01(motorLevel);
        }
    }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public int controllerId { get; }
        public ControllerType controllerType { get; }
    }

    public class ActionElementMap
    {
        public int actionId { get; }
        public KeyCode keyCode { get; }
        internal ActionElementMap(int actionId, KeyCode keyCode) { this.actionId = actionId; this.keyCode = keyCode; }
    }

    public class ControllerMap
    {
        readonly List<ActionElementMap> maps = new List<ActionElementMap>();
        public IEnumerable<ActionElementMap> AllMaps => maps;
        internal ControllerMap(Func<KeyCode, bool> keys)
        {
            foreach (var a in KeyTable.Actions)
                foreach (var k in a.keys) if (keys(k)) maps.Add(new ActionElementMap(a.id, k));
        }
    }

    // The one place where action names meet keys. An action's id is its position in this table.
    // Axes read +1 from `keys` and -1 from `negative`; a button is down while any of its keys is.
    internal static class KeyTable
    {
        internal sealed class Action
        {
            public int id; public string name; public KeyCode[] keys; public KeyCode[] negative;
        }

        internal static readonly List<Action> Actions = new List<Action>();
        static readonly Dictionary<string, Action> s_ByName = new Dictionary<string, Action>();

        static void Add(string name, KeyCode[] keys, KeyCode[] negative = null)
        {
            var a = new Action { id = Actions.Count, name = name, keys = keys, negative = negative ?? Array.Empty<KeyCode>() };
            Actions.Add(a);
            s_ByName[name] = a;
        }
        static KeyCode[] K(params KeyCode[] k) => k;

        static KeyTable()
        {
            // movement and camera
            Add("Horizontal", K(KeyCode.D), K(KeyCode.A));
            Add("Vertical", K(KeyCode.W), K(KeyCode.S));
            Add("CameraHorizontal", K(KeyCode.RightArrow), K(KeyCode.LeftArrow));
            Add("CameraVertical", K(KeyCode.UpArrow), K(KeyCode.DownArrow));
            Add("LookHorizontal", K(KeyCode.RightArrow), K(KeyCode.LeftArrow));
            Add("LookVertical", K(KeyCode.UpArrow), K(KeyCode.DownArrow));
            Add("Run", K(KeyCode.LeftShift));
            // gameplay
            Add("Jump", K(KeyCode.Space));
            Add("Fire", K(KeyCode.Mouse0, KeyCode.J));
            Add("AltAttack", K(KeyCode.Mouse1, KeyCode.K));
            Add("UmamiAttack", K(KeyCode.R));
            Add("ShellAbility", K(KeyCode.Q));
            Add("Block", K(KeyCode.LeftControl));
            Add("Dodge", K(KeyCode.C));
            Add("Sprint", K(KeyCode.LeftShift));
            Add("Interact", K(KeyCode.E));
            Add("Drink", K(KeyCode.H));
            Add("Focus", K(KeyCode.Tab, KeyCode.Mouse2));
            Add("FocusSwapLeft", K(KeyCode.Alpha1));
            Add("FocusSwapRight", K(KeyCode.Alpha2));
            Add("FocusSwapUp", K(KeyCode.Alpha3));
            Add("FocusSwapDown", K(KeyCode.Alpha4));
            Add("CycleTechnique", K(KeyCode.T));
            Add("SwapHammer", K(KeyCode.G));
            Add("InvertCameraX", K(KeyCode.F8));
            Add("InventoryLeft", K(KeyCode.Comma));
            Add("InventoryRight", K(KeyCode.Period));
            Add("SelectRight", K(KeyCode.Mouse0, KeyCode.E));
            Add("MinigameReduce", K(KeyCode.Mouse1, KeyCode.Q));
            Add("FaceUp", K(KeyCode.Y));
            Add("FaceRight", K(KeyCode.B));
            Add("FaceLeft", K(KeyCode.X));
            // menus
            Add("Menu", K(KeyCode.Escape));
            Add("Backpack", K(KeyCode.I));
            Add("Cancel", K(KeyCode.Escape, KeyCode.Backspace));
            Add("MenuConfirm", K(KeyCode.Return));
            Add("Accept", K(KeyCode.Return));
            Add("Right", K(KeyCode.RightArrow));
            Add("Left", K(KeyCode.LeftArrow));
            Add("TabLeft", K(KeyCode.PageUp));
            Add("TabRight", K(KeyCode.PageDown));
            // debug
            Add("Debug_Hide", K(KeyCode.F1));
            Add("Debug_Music_Jukebox", K(KeyCode.F2));
            Add("Debug_Jukebox_Type", K(KeyCode.F3));
            Add("Debug_Music_Decre", K(KeyCode.F4));
            Add("Debug_Music_Incre", K(KeyCode.F5));
            Add("Debug_Music_Confirm", K(KeyCode.F6));
        }

        internal static Action Get(string name) => name != null && s_ByName.TryGetValue(name, out var a) ? a : null;
        internal static Action Get(int id) => id >= 0 && id < Actions.Count ? Actions[id] : null;

        internal static bool Any(KeyCode[] keys, Func<KeyCode, bool> test) { foreach (var k in keys) if (test(k)) return true; return false; }
        internal static float Value(Action a) => a == null ? 0f : (Any(a.keys, Input.GetKey) ? 1f : 0f) - (Any(a.negative, Input.GetKey) ? 1f : 0f);
        internal static bool Held(Action a) => a != null && Any(a.keys, Input.GetKey);
        internal static bool Down(Action a) => a != null && Any(a.keys, Input.GetKeyDown);
        internal static bool Up(Action a) => a != null && Any(a.keys, Input.GetKeyUp) && !Held(a);
        internal static bool IsMouse(KeyCode k) => k >= KeyCode.Mouse0 && k <= KeyCode.Mouse2;
    }

    public class Player
    {
        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        internal Player(int id, string name) { this.id = id; this.name = name; controllers = new ControllerHelper(); }

        /// <summary>
        /// A name missing from the table gives false or 0 with no message, where real Rewired logs
        /// an error for an unknown action.
        /// </summary>
        public bool GetButton(string actionName) { ReInput.Poll(); return KeyTable.Held(KeyTable.Get(actionName)); }
        public bool GetButton(int actionId) { ReInput.Poll(); return KeyTable.Held(KeyTable.Get(actionId)); }
        public bool GetButtonDown(string actionName) { ReInput.Poll(); return KeyTable.Down(KeyTable.Get(actionName)); }
        public bool GetButtonDown(int actionId) { ReInput.Poll(); return KeyTable.Down(KeyTable.Get(actionId)); }
        public bool GetButtonUp(string actionName) { ReInput.Poll(); return KeyTable.Up(KeyTable.Get(actionName)); }
        /// <summary>
        /// The value jumps straight to -1, 0 or 1, and is 0 when both keys are held (1 - 1). Real
        /// Rewired can smooth digital axes with the input behavior's gravity and sensitivity, which
        /// GetAxisRaw bypasses.
        /// </summary>
        public float GetAxis(string actionName) { ReInput.Poll(); return KeyTable.Value(KeyTable.Get(actionName)); }
        public float GetAxisRaw(string actionName) => GetAxis(actionName);
        public Vector2 GetAxis2DRaw(string xAxisActionName, string yAxisActionName) => new Vector2(GetAxisRaw(xAxisActionName), GetAxisRaw(yAxisActionName));

        public bool GetAnyButtonDown()
        {
            ReInput.Poll();
            foreach (var a in KeyTable.Actions) if (KeyTable.Down(a) || KeyTable.Any(a.negative, Input.GetKeyDown)) return true;
            return false;
        }

        public class ControllerHelper
        {
            public MapHelper maps { get; } = new MapHelper();
            public int joystickCount => ReInput.s_Joysticks.Count;
            public IList<Joystick> Joysticks => ReInput.s_Joysticks.AsReadOnly();
            public ControllerType GetLastActiveControllerType() { ReInput.Poll(); return ReInput.s_LastActive?.type ?? ControllerType.Keyboard; }
            public Controller GetLastActiveController() { ReInput.Poll(); return ReInput.s_LastActive; }

            public class MapHelper
            {
                readonly List<ControllerMap> all = new List<ControllerMap>
                {
                    new ControllerMap(k => !KeyTable.IsMouse(k)),
                    new ControllerMap(KeyTable.IsMouse),
                };
                public IEnumerable<ControllerMap> GetAllMaps() => all;
            }
        }
    }

    public static class ReInput
    {
        static readonly Controller s_Keyboard = new Controller(0, "Keyboard", ControllerType.Keyboard);
        static readonly Controller s_Mouse = new Controller(0, "Mouse", ControllerType.Mouse);
        internal static readonly List<Joystick> s_Joysticks = new List<Joystick>();
        internal static Controller s_LastActive;
        /// <summary>
        /// There is exactly one player, id 0, named Player0; real Rewired builds its players from
        /// the Input Manager's setup.
        /// </summary>
        static readonly List<Player> s_Players = new List<Player> { new Player(0, "Player0") };
        static int s_PolledFrame = -1;

        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();

        // No pads are found here, so these never fire; listeners are kept as Rewired keeps them.
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        // Notes which controller gave input most recently (once a frame).
        internal static void Poll()
        {
            // This runs only when a query calls it and looks only at keys in the table. Input on
            // other keys, or between queries, never changes the last active controller, while real
            // Rewired tracks it on its own every update.
            if (s_PolledFrame == Time.frameCount) return;
            s_PolledFrame = Time.frameCount;
            foreach (var a in KeyTable.Actions)
            {
                foreach (var k in a.keys) if (Input.GetKey(k)) { s_LastActive = KeyTable.IsMouse(k) ? s_Mouse : s_Keyboard; return; }
                foreach (var k in a.negative) if (Input.GetKey(k)) { s_LastActive = s_Keyboard; return; }
            }
        }

        public class PlayerHelper
        {
            public int playerCount => s_Players.Count;
            public Player GetPlayer(int playerId) => s_Players.Find(p => p.id == playerId);
        }

        public class ControllerHelper
        {
            public int joystickCount => s_Joysticks.Count;
            public Controller GetControllerWithMostRecentInput() { Poll(); return s_LastActive; }
            public Controller GetController(ControllerType controllerType, int controllerId)
            {
                switch (controllerType)
                {
                    case ControllerType.Keyboard: return controllerId == 0 ? s_Keyboard : null;
                    case ControllerType.Mouse: return controllerId == 0 ? s_Mouse : null;
                    case ControllerType.Joystick: return s_Joysticks.Find(j => j.id == controllerId);
                    default: return null;
                }
            }
        }

        public class MappingHelper
        {
            public int[] DefaultRewiredPlayerIds => s_Players.ConvertAll(p => p.id).ToArray();
        }
    }
}

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public GameObject pageControllerPrefab;
        public bool isOpen { get; private set; }

        /// <summary>
        /// These only flip isOpen: no mapping screen is shown and save is ignored. The real
        /// ControlMapper opens its UI, and Close(true) saves the user's remaps.
        /// </summary>
        public void Open() => isOpen = true;
        public void Close(bool save) => isOpen = false;
    }
}

namespace Rewired.ComponentControls { internal static class RewiredComponentControlsNamespace { } }
namespace Rewired.Utils.Interfaces { internal static class RewiredUtilsInterfacesNamespace { } }
