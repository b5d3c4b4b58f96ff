// Stand-in for the ground station that loads the plug-in (a whole host program, not rebuilt): its
// plug-in interface, its main window with the top toolbar and dock panel, the vehicle link and the
// helpers that the plug-in calls. The link prints each message and command on standard output and
// keeps the line in Log; the vehicle answers commands as the flight stack would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DarkUI.Docking;
using MavLinkNet;

namespace GDPlugin
{
    public interface IPlugin
    {
        DarkToolWindow pluginUI { get; set; }
        bool isWidget { get; }
        string Name { get; }
        string InsertAfter { get; }
        string MenuPath { get; }
        string gcsVersion { get; }
        bool isLicenseValidated { get; set; }
        void Run();
        void RunOnClose();
        void RunOnStart();
    }
}

namespace torsaFen
{
    public class MainView : Form
    {
        private static MainView instance;

        public static MainView GetInstance()
        {
            return instance ?? (instance = new MainView());
        }

        public static GDMavlink.MAVConnection MavConnection;
        public static bool isDayMode = true;
        public static event EventHandler Connected;
        public static event EventHandler Disconnected;
        public static event EventHandler SwapJoysticks;
        public static event EventHandler ColorModeSwitched;

        public ToolStrip TopMenuToolStrip = new ToolStrip { Dock = DockStyle.Top };
        public DarkDockPanel DockPanel = new DarkDockPanel { Dock = DockStyle.Fill };
        public Joysticks joysticks = new Joysticks();

        public class Joysticks
        {
            /// <summary>Index of the flight game pad.</summary>
            public int Flight;
        }

        private MainView()
        {
            Text = "Ground station";
            Size = new System.Drawing.Size(1000, 700);
            TopMenuToolStrip.Items.Add(new ToolStripLabel("No mission") { Name = "MissionWarning", Alignment = ToolStripItemAlignment.Right });
            Controls.Add(DockPanel);
            Controls.Add(TopMenuToolStrip);
        }

        /// <summary>A new link to a vehicle comes up.</summary>
        public static void Connect()
        {
            MavConnection = new GDMavlink.MAVConnection { IsConnected = true };
            Connected?.Invoke(instance, EventArgs.Empty);
        }

        public static void Disconnect()
        {
            if (MavConnection != null)
                MavConnection.IsConnected = false;
            Disconnected?.Invoke(instance, EventArgs.Empty);
        }

        /// <summary>Game pads 0 and 1 change roles.</summary>
        public void SwapFlightJoystick()
        {
            joysticks.Flight = 1 - joysticks.Flight;
            SwapJoysticks?.Invoke(this, EventArgs.Empty);
        }

        public static void SetDayMode(bool day)
        {
            isDayMode = day;
            ColorModeSwitched?.Invoke(instance, EventArgs.Empty);
        }
    }

    public class GDMavlink
    {
        public class MAVConnection
        {
            public byte SystemId = 1;
            public bool IsConnected;
            public Func<bool> JoystickOn;
            public VehicleState CurrentState = new VehicleState();
            public VehicleEvents Events = new VehicleEvents();
            public ManualControlSources ManualControlSources = new ManualControlSources();
            /// <summary>Every line printed for a message or command, in order.</summary>
            public List<string> Log = new List<string>();

            public bool SendMessage(UasManualControl m)
            {
                return Print($"MANUAL_CONTROL target={m.Target} x={m.X} y={m.Y} z={m.Z} r={m.R} s={m.S} t={m.T} buttons={m.Buttons}");
            }

            public bool DoCommand(MavCmd cmd, float p1, float p2, float p3, float p4, float p5, float p6, float p7, int retries, Action<bool> callback, bool wait)
            {
                if (!Print($"COMMAND {cmd} {p1} {p2} {p3} {p4} {p5} {p6} {p7}"))
                    return false;
                if (cmd == MavCmd.DO_SET_MODE)
                    CurrentState.VehicleFlightMode = Common.Modes.FirstOrDefault(m => m.Value[0] == p2 && m.Value[1] == p3).Key ?? "UNKNOWN";
                else if (cmd == MavCmd.COMPONENT_ARM_DISARM)
                    CurrentState.IsVehicleArmed = p1 == 1;
                return true;
            }

            public bool doEmergencyDisarm()
            {
                if (!Print("EMERGENCY_DISARM"))
                    return false;
                CurrentState.IsVehicleArmed = false;
                return true;
            }

            private bool Print(string line)
            {
                if (!IsConnected)
                    return false;
                Console.WriteLine(line);
                lock (Log)
                    Log.Add(line);
                return true;
            }
        }

        public class VehicleState
        {
            public HeartBeatState HeartBeat = new HeartBeatState { IsValid = true };
            public string VehicleFlightMode = "MANUAL";
            public bool IsVehicleArmed;
        }

        public class HeartBeatState
        {
            public bool IsValid;
        }
    }

    public class VehicleEvents
    {
        public class ActiveState
        {
            public string Name;
            public string Text;
            public DateTime Since;
        }

        /// <summary>The events that the vehicle reports as active now.</summary>
        public List<ActiveState> States = new List<ActiveState>();

        public List<ActiveState> ActiveStates()
        {
            return new List<ActiveState>(States);
        }
    }

    public class ManualControlSources
    {
        public string Note = "";
        public bool Error;

        public string JoystickNote(out bool error)
        {
            error = Error;
            return Note;
        }
    }

    public static class Common
    {
        /// <summary>PX4's main and sub custom modes by name.</summary>
        internal static readonly Dictionary<string, uint[]> Modes = new Dictionary<string, uint[]>
        {
            { "MANUAL", new uint[] { 1, 0 } },
            { "ALTITUDE", new uint[] { 2, 0 } },
            { "POSITION", new uint[] { 3, 0 } },
            { "MISSION", new uint[] { 4, 4 } },
            { "LOITER", new uint[] { 4, 3 } },
            { "RETURN", new uint[] { 4, 5 } },
            { "ACRO", new uint[] { 5, 0 } },
            { "STABILIZED", new uint[] { 7, 0 } }
        };

        /// <summary>An unknown name gives 0, 0.</summary>
        public static void GetModeByName(string name, out uint main_mode, out uint sub_mode)
        {
            uint[] mode;
            Modes.TryGetValue(name, out mode);
            main_mode = mode?[0] ?? 0;
            sub_mode = mode?[1] ?? 0;
        }
    }

    public static class Translate
    {
        public static class MessageColorManager
        {
            public static void AddMessage(string message, string source, string color, string target, bool sound)
            {
                Console.WriteLine($"{source}: {message}");
            }
        }
    }
}
