/*
 * Base class of the plug-in tests, which share one static window, link and set of static events,
 * so parallel test runs are turned off. The constructor resets the window's toolbar, dock panel,
 * flight pad and day mode, and empties the game-pad folder that the stub GamepadControl reads
 * through JOYSTICK_INPUT_DIR. Start closes any earlier plug-in and clears the window's event
 * handlers. It then writes the settings file and starts a fresh plug-in. Js and Hold append event
 * records to that folder, Pump runs window messages, and Sent, Pixel and AxisValues read back what
 * the plug-in did.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using torsaFen;
using torsaFen.Forms.CustomControls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ManualControlPlugin.Tests
{
    /// <summary>
    /// Does the station's part for a test: starts the plug-in on a settings file in the test's HOME,
    /// feeds game pads from files of Linux joystick events and pumps the window's messages.
    /// </summary>
    public abstract class StationTest : IDisposable
    {
        /// <summary>
        /// These are the Linux joystick event types that the stub reader accepts.
        /// </summary>
        protected const int Button = 1, Axis = 2;
        /// <summary>
        /// Personal is the HOME folder on Linux, so the settings file lives under whatever HOME the
        /// test run gets.
        /// </summary>
        protected static readonly string ConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "torsaFen", "mavlink_joystick.xml");
        static readonly string JsDir = Path.Combine(Path.GetTempPath(), "ManualControlPlugin.Tests.js");
        protected ManualControl Plugin;
        protected static MainView View { get { return MainView.GetInstance(); } }

        protected StationTest()
        {
            // The guard refuses to run unless HOME lies under the temp folder, so the tests never
            // delete or overwrite a real settings file.
            if (!ConfigPath.StartsWith(Path.GetTempPath()))
                throw new InvalidOperationException("Give the tests a HOME of their own: dotnet test -e HOME=$(mktemp -d)");
            Environment.SetEnvironmentVariable("JOYSTICK_INPUT_DIR", JsDir);
            // Each test starts with an empty folder, so a game pad exists only if the test writes
            // it.
            if (Directory.Exists(JsDir))
                Directory.Delete(JsDir, true);
            Directory.CreateDirectory(JsDir);
            View.TopMenuToolStrip.Items.Clear();
            View.TopMenuToolStrip.Items.Add(new ToolStripLabel { Name = "MissionWarning" });
            View.Show();
            View.DockPanel.Controls.Clear();
            View.joysticks.Flight = 0;
            MainView.isDayMode = true;
            // The enable choice is only set in memory here; the plug-in's own saving decides what
            // gets stored.
            Properties.Settings.Default.JoystickEnabled = false;
        }

        /// <summary>Starts the plug-in on this settings file text; null: no file.</summary>
        protected void Start(string settingsFile)
        {
            // The previous plug-in is closed first, so its input thread stops before a new one
            // starts.
            Plugin?.RunOnClose();
            foreach (string name in new[] { "Connected", "Disconnected", "SwapJoysticks", "ColorModeSwitched" })
                typeof(MainView).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // With MavConnection set to null, each plug-in starts disconnected until the test
            // calls Connect.
            MainView.MavConnection = null;
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            File.Delete(ConfigPath);
            if (settingsFile != null)
                File.WriteAllText(ConfigPath, settingsFile);
            Plugin = new ManualControl();
            Plugin.RunOnStart();
        }

        protected void Start(MavlinkJoysickSettings settings)
        {
            Start(settings.ToXML());
        }

        public void Dispose()
        {
            Plugin?.RunOnClose();
        }

        /// <summary>Appends events (type, number, value) to game pad n.</summary>
        protected static void Js(int n, params int[] events)
        {
            // Append keeps the events the reader has already read. The stub reader polls at the
            // end of the file every 10 ms, so new records reach it. Each record is 8 bytes,
            // matching the offsets the stub reads: for example Js(0, Button, 6, 1) writes a zero
            // time, the value 1, type 1 and number 6.
            using (var w = new BinaryWriter(new FileStream(Path.Combine(JsDir, "js" + n), FileMode.Append)))
                for (int i = 0; i < events.Length; i += 3)
                {
                    w.Write(0u);
                    w.Write((short)events[i + 2]);
                    w.Write((byte)events[i]);
                    w.Write((byte)events[i + 1]);
                }
        }

        /// <summary>Holds a button of game pad 0 for ms, then lets it go.</summary>
        protected static void Hold(int button, int ms)
        {
            Js(0, Button, button, 1);
            Thread.Sleep(ms);
            Js(0, Button, button, 0);
            // The extra 100 ms lets the reader see the release before the next event is written.
            Thread.Sleep(100);
        }

        /// <summary>Runs the window's messages, and so the plug-in's 250 ms tick, for ms.</summary>
        protected static void Pump(int ms)
        {
            // The plug-in's timer fires only while this thread handles window messages, so
            // Thread.Sleep alone would stop the tick. DoEvents every 10 ms keeps it running.
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(10))
                Application.DoEvents();
        }

        protected static ToolStripButton ToolbarButton
        {
            get { return (ToolStripButton)View.TopMenuToolStrip.Items["Manual control over mavlink"]; }
        }

        protected static void Click()
        {
            ToolbarButton.PerformClick();
        }

        protected static bool InputRunning()
        {
            // This needs a link, so Connect must have run, and the JoystickOn delegate must be set
            // by then.
            return MainView.MavConnection.JoystickOn();
        }

        protected static Color Pixel(int x, int y)
        {
            return ((Bitmap)ToolbarButton.Image).GetPixel(x, y);
        }

        /// <summary>What the link sent, the lines that start with prefix.</summary>
        protected static List<string> Sent(string prefix)
        {
            // The lock matches the one in the stub link's Print, because lines are added from the
            // input thread while the test reads them.
            lock (MainView.MavConnection.Log)
                return MainView.MavConnection.Log.Where(l => l.StartsWith(prefix)).ToList();
        }

        internal static double[] AxisValues(AxisDisplay display)
        {
            // The private _values field is read through reflection and cloned, so later updates do
            // not change the returned snapshot.
            return (double[])((double[])typeof(AxisDisplay).GetField("_values", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(display)).Clone();
        }
    }
}
