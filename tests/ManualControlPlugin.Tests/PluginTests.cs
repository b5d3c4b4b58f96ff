/*
 * xUnit tests of the manual-control plug-in, built on StationTest. StartAndSettingsTests check
 * where the plug-in puts its toolbar items, and whether the settings document loads the file,
 * falls back to defaults, and writes the file back. InputTests write game-pad events to files,
 * connect the stub vehicle link and click the toolbar button. They then check the lines the link
 * logged, the button's image pixels and its tooltip. The timing relies on Thread.Sleep, while the
 * input runs on its own, and on Pump, when the plug-in's tick must run.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DarkUI.Docking;
using ManualControlPlugin.Properties;
using torsaFen;
using torsaFen.Forms.CustomControls;
using Xunit;

namespace ManualControlPlugin.Tests
{
    public class StartAndSettingsTests : StationTest
    {
        string[] ToolbarNames()
        {
            return View.TopMenuToolStrip.Items.Cast<ToolStripItem>().Select(i => i.Name).ToArray();
        }

        [Fact]
        public void Start_PlacesButtonAndAxisDisplayBeforeMissionWarning_OrLastWithoutIt()
        {
            // A foreign item at the front shows that the two new items go just before
            // MissionWarning, not at a fixed index.
            View.TopMenuToolStrip.Items.Insert(0, new ToolStripLabel { Name = "Other" });
            Start((string)null);
            Assert.Equal(new[] { "Other", "Manual control over mavlink", "axisDisplay", "MissionWarning" }, ToolbarNames());

            // With no MissionWarning on the toolbar, the two items go at the end.
            View.TopMenuToolStrip.Items.Clear();
            View.TopMenuToolStrip.Items.Add(new ToolStripLabel { Name = "Other" });
            Start((string)null);
            Assert.Equal(new[] { "Other", "Manual control over mavlink", "axisDisplay" }, ToolbarNames());
        }

        /// <summary>Opens the settings document, clicks Save Settings and Close, and reads the file back.</summary>
        MavlinkJoysickSettings RunAndSave()
        {
            // The whole settings folder is removed so that the file read back can come only from
            // Save Settings. Start must have run first, since it creates this folder and
            // Directory.Delete throws when it is missing.
            Directory.Delete(Path.GetDirectoryName(ConfigPath), true);
            Plugin.Run();
            var document = View.DockPanel.Controls.OfType<DarkDocument>().Single();
            // Each of the eight axis group boxes, 0 to 7, must appear exactly once in the
            // document.
            Assert.All(Enumerable.Range(0, 8), i => Assert.Single(document.Controls.Find("groupBoxAxis" + i, true)));
            ((Button)document.Controls.Find("BTN_Save", true).Single()).PerformClick();
            ((Button)document.Controls.Find("BTN_Close", true).Single()).PerformClick();
            // Close must take the document out of the dock panel.
            Assert.Empty(View.DockPanel.Controls);
            return MavlinkJoysickSettings.FromXml(File.ReadAllText(ConfigPath));
        }

        /// <summary>
        /// A null argument means no file at all. The second case is cut-off XML, which must also
        /// give the defaults rather than a failure.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("<MavlinkJoysickSettings><buttons>")]
        public void Start_TakesTheDefaults_WhenTheFileIsMissingOrMalformed(string file)
        {
            Start(file);
            var saved = RunAndSave();
            Assert.Equal("LOITER", saved.buttons[12].button_action);
            Assert.Equal(1000, saved.buttons[8].button_activation_delay_ms);
            Assert.Equal(3, saved.roll.joy_axis_number);
            Assert.Equal(0.8f, saved.pitch.scale);
        }

        [Fact]
        public void Start_KeepsTheFileValues_AndSaveSettingsWritesThemForTheNextStart()
        {
            // A plain new MavlinkJoysickSettings leaves buttons[12] without an action, so the null
            // asserted below shows that file values are kept as they are and not merged with the
            // LOITER default.
            var settings = new MavlinkJoysickSettings { update_frequency_Hz = 5, Axis_Dead_Zone = 0.2f };
            settings.buttons[2].button_action = "MISSION";
            settings.roll.joy_axis_number = 6;
            Start(settings);
            var saved = RunAndSave();
            Assert.Equal(settings.ToXML(), saved.ToXML());
            Assert.Null(saved.buttons[12].button_action);
        }
    }

    public class InputTests : StationTest
    {
        [Fact]
        public void ToolbarButton_StartsAndStopsInput_AndTheChoiceIsKeptForTheNextConnection()
        {
            // The file js0 exists with axis 0 centred, so the game pad can be opened.
            Js(0, Axis, 0, 0);
            Start((string)null);
            // Clicking while not connected must leave the saved choice off.
            Click();
            Assert.False(Settings.Default.JoystickEnabled);

            MainView.Connect();
            Click();
            Pump(400);
            Assert.True(InputRunning());
            Assert.NotEmpty(Sent("MANUAL_CONTROL"));
            Assert.Equal(Resources.inputDevices_joystick_active.GetPixel(12, 12), Pixel(12, 12));
            // Reload rereads the stored settings, so the assert checks what was saved and not only
            // the value in memory.
            Settings.Default.Reload();
            Assert.True(Settings.Default.JoystickEnabled);

            Click();
            Pump(300);
            Assert.False(InputRunning());
            Assert.Equal(Resources.inputDevices_joystick_disabled.GetPixel(12, 12), Pixel(12, 12));
            Settings.Default.Reload();
            Assert.False(Settings.Default.JoystickEnabled);

            // Input is switched on again and left on, so the next Start followed by Connect must
            // start input without a click.
            Click();
            Start((string)null);
            MainView.Connect();
            Assert.True(InputRunning());
        }

        [Fact]
        public void NothingIsSent_WhileTheGamePadCantBeRead()
        {
            Start((string)null);
            MainView.Connect();
            Click();
            Thread.Sleep(300);
            Assert.True(InputRunning());
            Assert.Empty(Sent("MANUAL_CONTROL"));
        }

        [Fact]
        public void Axes_AreSentAsManualControl_Mapped_Scaled_Reversed_WithDeadZone_AtTheSetRate()
        {
            var settings = new MavlinkJoysickSettings { update_frequency_Hz = 10, Axis_Dead_Zone = 0.1f };
            settings.roll = new MavlinkJoysickSettings.AxisAction { joy_axis_number = 1, reverse = true, scale = 0.5f };
            settings.pitch = new MavlinkJoysickSettings.AxisAction { joy_axis_number = 2, scale = 1 };
            settings.throttle = new MavlinkJoysickSettings.AxisAction { joy_axis_number = 3, scale = 0.5f };
            Start(settings);
            // The stub scales axis values to 0..255: 32767 gives (32767+32767)*255/65534 = 255,
            // and 2000 gives 34767*255/65534 ≈ 135.3, which rounds to 135. Axis 3, the throttle
            // axis, is never written.
            Js(0, Axis, 0, 32767, Axis, 1, 2000, Axis, 2, 32767);
            MainView.Connect();
            // The system id must show up as target=7 in each message.
            MainView.MavConnection.SystemId = 7;
            Click();
            Thread.Sleep(1000);
            Click();
            var sent = Sent("MANUAL_CONTROL");
            // At 10 Hz for about one second, 7 to 11 messages leave room for start-up and for
            // timer jitter.
            Assert.InRange(sent.Count, 7, 11);
            Assert.Equal("MANUAL_CONTROL target=7 x=0 y=-500 z=499 r=32767 s=32767 t=32767 buttons=0", sent.Last());
        }

        [Fact]
        public void Buttons_HeldForTheirDelay_GiveTheirCommands()
        {
            var settings = new MavlinkJoysickSettings();
            string[] actions = { "ARM", "DISARM", "COPTER", "AIRPLANE", "RETURN" };
            for (int i = 0; i < actions.Length; i++)
                settings.buttons[i].button_action = actions[i];
            // Button 5 has a lowercase mode name and a 400 ms delay, so the 150 ms holds below
            // must give it no command.
            settings.buttons[5] = new MavlinkJoysickSettings.ButtonAction { button_action = "loiter", button_activation_delay_ms = 400 };
            Start(settings);
            Js(0);
            MainView.Connect();
            Click();
            for (int i = 0; i < 6; i++)
                Hold(i, 150);
            // Distinct lets a button that fires more than once during its hold still pass.
            // DO_SET_MODE 1 4 5 is RETURN, main mode 4 and sub mode 5 in Common.Modes.
            Assert.Equal(new[] {
                "COMMAND COMPONENT_ARM_DISARM 1 0 0 0 0 0 0",
                "COMMAND COMPONENT_ARM_DISARM 0 0 0 0 0 0 0",
                "COMMAND DO_VTOL_TRANSITION 3 0 0 0 0 0 0",
                "COMMAND DO_VTOL_TRANSITION 4 0 0 0 0 0 0",
                "COMMAND DO_SET_MODE 1 4 5 0 0 0 0" }, Sent("COMMAND").Distinct());

            // Held past its 400 ms delay, button 5 gives LOITER (4, 3), so the lowercase name
            // still matches.
            Hold(5, 600);
            Assert.Equal("COMMAND DO_SET_MODE 1 4 3 0 0 0 0", Sent("COMMAND").Last());
        }

        [Fact]
        public void Buttons6And7And9Together_GiveTheEmergencyDisarm()
        {
            Start((string)null);
            Js(0);
            MainView.Connect();
            Click();
            var output = new StringWriter();
            var console = Console.Out;
            // Console output is captured to read the emergency message, which the stub
            // MessageColorManager prints. It is wrapped in Synchronized because the input thread
            // writes to it, and it is restored in finally even when the test fails.
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                Js(0, Button, 6, 1, Button, 7, 1, Button, 9, 1);
                Thread.Sleep(600);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.NotEmpty(Sent("EMERGENCY_DISARM"));
            // The three-button combination must give the disarm alone and none of the buttons' own
            // commands.
            Assert.Empty(Sent("COMMAND"));
            Assert.Contains("Emergency Disarm Triggered", output.ToString());
        }

        [Theory]
        [InlineData("acro", false, 1)]
        [InlineData("MANUAL", true, 0)]
        [InlineData("POSITION", false, 0)]
        public void TheTick_AsksForAltitude_UntilTheModeChanges_OnADisarmedVehicleInAManualMode(string mode, bool armed, int asked)
        {
            Start((string)null);
            MainView.Connect();
            MainView.MavConnection.CurrentState.VehicleFlightMode = mode;
            MainView.MavConnection.CurrentState.IsVehicleArmed = armed;
            Click();
            Pump(800);
            // The prefix ends in a space so that it matches only main mode 2 with sub mode 0,
            // which is ALTITUDE.
            Assert.Equal(asked, Sent("COMMAND DO_SET_MODE 1 2 0 ").Count);
        }

        [Fact]
        public void Swap_MovesRunningInputToTheFlightGamePad_DisconnectAndCloseStopIt()
        {
            // Game pad 0 reads 255 and game pad 1 reads 0 after the stub's scaling, so r=998 and
            // r=-1000 show which pad is in use.
            Js(0, Axis, 0, 32767);
            Js(1, Axis, 0, -32767);
            Start((string)null);
            MainView.Connect();
            Click();
            Thread.Sleep(300);
            Assert.Contains(" r=998 ", Sent("MANUAL_CONTROL").Last());

            // SwapFlightJoystick turns the flight pad index from 0 to 1, and running input must
            // follow it to js1.
            View.SwapFlightJoystick();
            Thread.Sleep(300);
            Assert.Contains(" r=-1000 ", Sent("MANUAL_CONTROL").Last());

            MainView.Disconnect();
            Thread.Sleep(200);
            Assert.False(InputRunning());

            // Clicking after Disconnect starts input again on the same link object, and RunOnClose
            // must stop it.
            Click();
            Assert.True(InputRunning());
            Plugin.RunOnClose();
            Thread.Sleep(200);
            Assert.False(InputRunning());
        }

        [Fact]
        public void TheButton_ShowsTheLastValues_RcLost_TheJoystickNote_AndDayOrNight()
        {
            // A value of 0 scales to (0+32767)*255/65534 = 127.5, which rounds away from zero to
            // 128, the centre. So roll and pitch show 0 and the throttle shows its middle, 500,
            // while 255 on yaw shows 998 and 0.999.
            Js(0, Axis, 0, 32767, Axis, 1, 0, Axis, 2, 0, Axis, 3, 0);
            Start((string)null);
            MainView.Connect();
            Click();
            Pump(600);
            Assert.EndsWith("Roll=0\r\nPitch=0\r\nYaw=998\r\nThrottle=500", ToolbarButton.ToolTipText);
            var display = (AxisDisplay)View.TopMenuToolStrip.Items["axisDisplay"];
            Assert.Equal(new[] { 0.5, 0.5, 0.999, 0.5 }, AxisValues(display));
            Assert.Equal(Resources.inputDevices_joystick_active.GetPixel(1, 1), Pixel(1, 1));

            // While an rc-lost state is active, the tooltip starts with its text and the time it
            // began, and the icon is red.
            MainView.MavConnection.Events.States.Add(new VehicleEvents.ActiveState { Name = "commander_rc_lost", Text = "Manual control lost", Since = new DateTime(2026, 1, 1, 10, 20, 30) });
            Pump(300);
            Assert.StartsWith("PX4: Manual control lost since 10:20:30\r\nEnable", ToolbarButton.ToolTipText);
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), Pixel(1, 1).ToArgb());

            MainView.MavConnection.Events.States.Clear();
            // A joystick note with Error set turns the icon red too, once the rc-lost state is
            // gone.
            MainView.MavConnection.ManualControlSources.Note = "Joystick 0 not responding";
            MainView.MavConnection.ManualControlSources.Error = true;
            Pump(300);
            Assert.StartsWith("Joystick 0 not responding\r\nEnable", ToolbarButton.ToolTipText);
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), Pixel(1, 1).ToArgb());

            MainView.MavConnection.ManualControlSources.Error = false;
            // Night mode swaps in the _b images, both while active and after the click turns input
            // off.
            MainView.SetDayMode(false);
            Assert.Equal(Resources.inputDevices_joystick_active_b.GetPixel(1, 1), Pixel(1, 1));
            Click();
            Pump(300);
            Assert.Equal(Resources.inputDevices_joystick_disabled_b.GetPixel(1, 1), Pixel(1, 1));
        }
    }
}
