/*
 * Adds a joystick toggle button and an RC axis display to the main toolbar and loads the joystick
 * mapping from an XML file in the user's personal folder, falling back to built-in button and axis
 * defaults. Each MAVLink connection gets a new ManualControlWorker built from those settings,
 * which starts at once if the saved JoystickEnabled flag is set. A 250 ms timer and the
 * colour-mode event refresh the icon, tooltip and axis bars from the worker's last manual control
 * values. While the vehicle is disarmed in MANUAL, ACRO or UNKNOWN mode, that refresh also asks
 * the worker for ALTITUDE mode. Clicking the button starts or stops the worker and saves the flag;
 * disconnect and close stop it, and a joystick swap rebuilds it on the flight joystick.
 */
using DarkUI.Docking;
using torsaFen;
using torsaFen.Forms.CustomControls;

using GDPlugin;
using JoystickControlApi;
using MavLinkNet;
using ManualControlPlugin.Properties;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Threading;

namespace ManualControlPlugin
{
  public partial class MavlinkJoysickSettings
  {
    /// <summary>
    /// These initial values stay in place whenever the loaded XML lacks the matching element,
    /// because XmlSerializer only overwrites the fields it finds.
    /// </summary>
    public float Axis_Sensitivity = 32.0f;
    public float Axis_Dead_Zone = 0.07f;
    public int update_frequency_Hz = 20;
    public AxisAction throttle;
    public AxisAction roll;
    public AxisAction pitch;
    public AxisAction yaw;
    /// <summary>
    /// RunOnStart's defaults write into indexes 1 to 13, so this array must keep at least 14
    /// entries.
    /// </summary>
    public ButtonAction[] buttons = new ButtonAction[32];

    /// <summary>
    /// A struct held in public fields, which is why RunOnStart can assign members such as
    /// pitch.joy_axis_number in place; turning these fields into properties would make those
    /// assignments fail to compile.
    /// </summary>
    public struct AxisAction
    {
      public bool reverse;
      public float scale;
      public int joy_axis_number;
    }

    public struct ButtonAction
    {
      public string button_action;
      public int button_activation_delay_ms;
    }

    /// <summary>
    /// With no filename the XML is built in a StringWriter and returned as text; with a filename
    /// the file is overwritten (append is false). The output is indented and has no XML
    /// declaration.
    /// </summary>
    public string ToXML(String filename = null)
    {
      TextWriter stringwriter = new StringWriter();
      if (filename != null)
      {
        stringwriter = new StreamWriter(filename, false);
      }

      System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings
      {
        OmitXmlDeclaration = true,
        Indent = true,
        CloseOutput = true,
        NewLineOnAttributes = false
      };
      System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stringwriter, settings);
      System.Xml.Serialization.XmlSerializer xsSubmit = new System.Xml.Serialization.XmlSerializer(this.GetType());
      xsSubmit.Serialize(writer, this);
      // Closing flushes the XML, and because CloseOutput is set it also closes the underlying
      // writer, which releases the file; a StringWriter's text can still be read afterwards.
      writer.Close();
      return stringwriter.ToString();
    }

    /// <summary>
    /// Throws on missing or malformed XML, and the "as" cast yields null if the result is not this
    /// type, so callers must handle both outcomes, as RunOnStart does.
    /// </summary>
    public static MavlinkJoysickSettings FromXml(string xml)
    {
      System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new StringReader(xml));
      System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(MavlinkJoysickSettings));
      return serializer.Deserialize(reader) as MavlinkJoysickSettings;
    }
  }

  public class ManualControl : IPlugin
  {

    public DarkUI.Docking.DarkToolWindow pluginUI { get; set; }
    public bool isWidget { get { return false; } }
    public string Name { get { return "Joystick manual control"; } }
    public string InsertAfter { get { return ""; } }
    public string MenuPath { get { return ""; } }
    public string gcsVersion { get { return "1.8.11.0"; } }
    public bool isLicenseValidated { get; set; } = false;

    private MavlinkJoysickSettings _mav_joy_settings = new MavlinkJoysickSettings();
    private ManualControlWorker _mav_joy_worker;

    /// <summary>
    /// Filled by RunOnStart; Run hands it to the config window, so a Run before RunOnStart passes
    /// an empty path.
    /// </summary>
    private string _config_path = "";
    /// <summary>
    /// Reset on every connect and cleared once the vehicle is armed, in another mode, or its state
    /// throws; while set, each timer tick requests ALTITUDE.
    /// </summary>
    private bool try_to_switch_to_Altitude_mode = true;
    public void Run()
    {
      // Each call docks a new config window, and every window shares this one settings instance.
      MainView.GetInstance().DockPanel.AddContent(new ManualControlConfig(_mav_joy_settings, _config_path));
    }
    public void RunOnClose()
    {
      if (_mav_joy_worker != null)
        _mav_joy_worker.Stop();
    }
    public void RunOnStart()
    {
      string configfilename = "mavlink_joystick.xml";
      // On Windows this resolves to the Documents folder, giving for example
      // Documents\torsaFen\mavlink_joystick.xml.
      string folder = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      string configfolder = folder + Path.DirectorySeparatorChar + "torsaFen" + Path.DirectorySeparatorChar;
      _config_path = Path.Combine(configfolder, configfilename);
      bool load_defaults = false;
      // A missing or unreadable file throws here, which leaves the existing settings object in
      // place so that the defaults below are written into it.
      try
      {
        _mav_joy_settings = MavlinkJoysickSettings.FromXml(File.ReadAllText(_config_path));
      }
      catch(Exception e)
      {
        load_defaults = true;
      }

      if (_mav_joy_settings == null)
      {
        _mav_joy_settings = new MavlinkJoysickSettings();
        load_defaults = true;
      }

      // Defaults apply only when loading failed; a file that loads keeps its own mapping, even if
      // it leaves buttons unassigned.
      if (load_defaults)
      {
        _mav_joy_settings.buttons[12].button_action = "LOITER";
        _mav_joy_settings.buttons[12].button_activation_delay_ms = 100;

        _mav_joy_settings.buttons[13].button_action = "MISSION";

        _mav_joy_settings.buttons[10].button_action = "POSITION";
        _mav_joy_settings.buttons[10].button_activation_delay_ms = 200;

        _mav_joy_settings.buttons[1].button_action = "RETURN";
        _mav_joy_settings.buttons[4].button_action = "AIRPLANE";
        _mav_joy_settings.buttons[5].button_action = "COPTER";
        _mav_joy_settings.buttons[3].button_action = "STABILIZED";
        _mav_joy_settings.buttons[3].button_activation_delay_ms = 100;

        _mav_joy_settings.buttons[11].button_action = "ALTITUDE";
        _mav_joy_settings.buttons[11].button_activation_delay_ms = 100;

        _mav_joy_settings.buttons[8].button_action = "ARM";
        _mav_joy_settings.buttons[8].button_activation_delay_ms = 1000;

        _mav_joy_settings.buttons[9].button_action = "DISARM";
        _mav_joy_settings.buttons[9].button_activation_delay_ms = 500;

        // Default axes: yaw 1, throttle 2, roll 3, pitch 4, with roll and pitch scaled to 0.8.
        _mav_joy_settings.pitch.joy_axis_number = 4;
        _mav_joy_settings.pitch.reverse = false;
        _mav_joy_settings.pitch.scale = 0.8f;

        _mav_joy_settings.roll.joy_axis_number = 3;
        _mav_joy_settings.roll.scale = 0.8f;

        _mav_joy_settings.yaw.joy_axis_number = 1;
        _mav_joy_settings.yaw.scale = 1.0f;

        _mav_joy_settings.throttle.joy_axis_number = 2;
        _mav_joy_settings.throttle.scale = 1.0f;
      }

      // The controls must exist first, because the colour-mode handler calls TsButton_Update,
      // which uses tsButton.
      CreateTopMenuControls();
      HandleColorModeSwitch();

      MainView.Connected += MavConnected;
      MainView.SwapJoysticks += SwapRc;
      MainView.Disconnected += (cs,ce) =>
      {
        if (_mav_joy_worker != null)
          _mav_joy_worker.Stop();
      };

    }

    /// <summary>
    /// Resetting the flag lets the ALTITUDE request happen again on each new connection.
    /// </summary>
    void MavConnected(object sender, EventArgs e)
    {
      try_to_switch_to_Altitude_mode = true;
      _mav_joy_worker = new ManualControlWorker(_mav_joy_settings, MainView.MavConnection);
      // JoystickEnabled is the value that TsButton_Click saves, so the choice the user last made
      // carries over across connections and restarts.
      if (Properties.Settings.Default.JoystickEnabled)
        _mav_joy_worker.InitInputInterface(JoystickControlApi.INPUT_TYPE.GAMEPAD);
     }

    private ToolStripButton tsButton;
    private System.Windows.Forms.Timer tmrTimer;
    private AxisDisplay axisDisplay;
    private const string TOOL_STRIP_TEXT = "Enable/Disable joystick control over mavlink";
    private void CreateTopMenuControls()
    {
      MainView main_view = MainView.GetInstance();

      tsButton = new ToolStripButton()
      {
        Alignment = System.Windows.Forms.ToolStripItemAlignment.Right,
        DisplayStyle = ToolStripItemDisplayStyle.Image,
        Name = "Manual control over mavlink",
        ToolTipText = TOOL_STRIP_TEXT,
        Text = "Manual control over mavlink",
        Size = new Size(29, 29),
        Margin = new Padding(7, 1, 0, 2),
        Image = Resources.inputDevices_joystick_disabled,
        ImageScaling = ToolStripItemImageScaling.None,
        ImageTransparentColor = Color.Magenta
      };
      // The letters follow the same order as the values passed to SetValues: roll, pitch, yaw,
      // throttle.
      axisDisplay = new AxisDisplay(new[] { 'R', 'P', 'Y', 'T' });
      axisDisplay.Alignment= System.Windows.Forms.ToolStripItemAlignment.Right;
      axisDisplay.AutoSize = false;
      axisDisplay.ForeColor = Color.FromArgb(220, 220, 220);
      axisDisplay.Margin = new Padding(7, 1, 0, 2);
      axisDisplay.Name = "axisDisplay";
      axisDisplay.Size = new Size(64, 29);
      axisDisplay.ToolTipText = "RC Axis display\n R, P, Y, Th";

      // The button and the axis display go before the first item named "Gimbal_ToggleJoystick" or
      // "MissionWarning", or at the end if neither exists.
      int insertLocation = -1;
      for (int i = 0; i < main_view.TopMenuToolStrip.Items.Count; i++)
      {
        if (main_view.TopMenuToolStrip.Items[i].Name == "Gimbal_ToggleJoystick" ||
            main_view.TopMenuToolStrip.Items[i].Name == "MissionWarning")
        {
          insertLocation = i;
          break;
        }
      }
      if (insertLocation >= 0)
      {
        // Both items go in at the same index, so the button, inserted second, ends up just left of
        // the axis display.
        main_view.TopMenuToolStrip.Items.Insert(insertLocation, axisDisplay);
        main_view.TopMenuToolStrip.Items.Insert(insertLocation, tsButton);
      }
      else
        main_view.TopMenuToolStrip.Items.AddRange(new ToolStripItem[] { tsButton, axisDisplay });

      tsButton.Visible = true;
      tsButton.AutoSize = true;
      tsButton.Click += TsButton_Click;
      // A Windows Forms timer ticks on the UI thread, so TsButton_Update can touch the toolbar
      // items directly.
      tmrTimer = new System.Windows.Forms.Timer() { Interval = 250, Enabled = true };
      tmrTimer.Tick += this.TsButton_Update;
    }

    private void HandleColorModeSwitch()
    {
      MainView.ColorModeSwitched += (s,e) => TsButton_Update(s,e);
    }

    private static Image redFramedIcon;
    private static bool redFramedIconDayMode;
    /// <summary>
    /// The framed bitmap is cached for the colour mode it was built in, and built again after a
    /// day/night switch.
    /// </summary>
    private static Image withRedFrame(Image icon)
    {
      // The framed bitmap is reused only while the colour mode still matches the one it was built
      // in.
      if (redFramedIcon != null && redFramedIconDayMode == MainView.isDayMode)
        return redFramedIcon;
      // Drawing on a copy keeps the shared resource image unchanged.
      Bitmap bmp = new Bitmap(icon);
      using (Graphics g = Graphics.FromImage(bmp))
      {
        using (var pen = new Pen(Color.Red, 2f))
        {
          // A 2 px pen centred 1 px in from the edge keeps the whole stroke inside the bitmap.
          g.DrawRectangle(pen, 1, 1, bmp.Width - 2, bmp.Height - 2);
        }
      }
      redFramedIcon = bmp;
      redFramedIconDayMode = MainView.isDayMode;
      return bmp;
    }

    private void TsButton_Update(object sender, EventArgs e)
    {
      if (_mav_joy_worker != null && _mav_joy_worker.isRunning())
      {
        // Flashes the button as checked for about 200 ms. The reset runs on a pool thread, so it
        // goes back through BeginInvoke, and it is skipped if the button has no parent.
        if (_mav_joy_worker.isButtonPressed )
        {
          tsButton.Checked = true;
          Task.Run(() =>
          {
            Thread.Sleep(200);
            tsButton.GetCurrentParent()?.BeginInvoke(new Action(() =>
            {
                tsButton.Checked = false;
            }));
          });
        }

        // PX4 may be silent about flight mode when we are not using any
        try
        {
          // Mode names are compared in upper case, so "Manual" and "MANUAL" match alike.
          if (MainView.MavConnection.CurrentState.HeartBeat.IsValid
            && (MainView.MavConnection.CurrentState.VehicleFlightMode.ToUpper().Equals("MANUAL") ||
                MainView.MavConnection.CurrentState.VehicleFlightMode.ToUpper().Equals("ACRO") ||
                MainView.MavConnection.CurrentState.VehicleFlightMode.ToUpper().Equals("UNKNOWN")))// We are in MANUAL mode
          {
            if (try_to_switch_to_Altitude_mode) // Just enabled
            {
              // While the vehicle stays disarmed, the request repeats every tick until the mode
              // changes; arming ends the attempts.
              if (!MainView.MavConnection.CurrentState.IsVehicleArmed)
              {
                _mav_joy_worker.setFlightMode("ALTITUDE");
              }
              else
                try_to_switch_to_Altitude_mode = false;
            }
          }
          else
            try_to_switch_to_Altitude_mode = false; // Once switched to stabilize mode, we should not be switching it back
        }
        catch
        {
          try_to_switch_to_Altitude_mode = false; // Unknown connection mode, stop doing anything..
        }

        // The null-conditional operators leave rc_lost null and the note empty when there is no
        // connection.
        VehicleEvents.ActiveState rc_lost = MainView.MavConnection?.Events.ActiveStates().Find(s => s.Name == "commander_rc_lost");
        bool joystick_note_err = false;
        string joystick_note = MainView.MavConnection?.ManualControlSources.JoystickNote(out joystick_note_err) ?? "";
        // A red frame marks either a PX4 RC-lost event or an error flagged by the joystick note;
        // otherwise the plain active icon for the current colour mode is used.
        tsButton.Image = (rc_lost != null || joystick_note_err) 
          ? withRedFrame(MainView.isDayMode ? Resources.inputDevices_joystick_active : Resources.inputDevices_joystick_active_b) 
          : (MainView.isDayMode ? Resources.inputDevices_joystick_active : Resources.inputDevices_joystick_active_b);

        // Roll comes from Y, pitch from X, yaw from R and throttle from Z of the last
        // MANUAL_CONTROL values.
        tsButton.ToolTipText = $"{(rc_lost != null ? $"PX4: {rc_lost.Text} since {rc_lost.Since:HH:mm:ss}\r\n" : "")}" +
          $"{(joystick_note.Length>0 ? $"{joystick_note}\r\n" : "")}" +
          TOOL_STRIP_TEXT + "\r\n" +
          $"Roll={_mav_joy_worker._maual_control_last.Y}" + "\r\n" +
          $"Pitch={_mav_joy_worker._maual_control_last.X}" + "\r\n" +
          $"Yaw={_mav_joy_worker._maual_control_last.R}" + "\r\n" +
          $"Throttle={_mav_joy_worker._maual_control_last.Z}";

        // Values older than one second are not shown, so the bars keep their previous positions.
        if(_mav_joy_worker._maual_control_last.GetAgeSeconds < 1.0)
        {
          // X, Y and R range from -1000 to 1000 and map to 0 to 1 (for example -500 becomes 0.25);
          // Z ranges from 0 to 1000 and is divided by 1000 (600 becomes 0.6).
          axisDisplay.SetValues(new double[] { (_mav_joy_worker._maual_control_last.Y + 1000.0) / 2000.0,
          (_mav_joy_worker._maual_control_last.X + 1000.0) / 2000.0,
          (_mav_joy_worker._maual_control_last.R + 1000.0) / 2000.0,
          _mav_joy_worker._maual_control_last.Z / 1000.0});
        }
      }
      else
      {
        // Shows the disabled icon for the current colour mode.
        tsButton.ToolTipText = TOOL_STRIP_TEXT;
        if (!MainView.isDayMode)
          tsButton.Image = Resources.inputDevices_joystick_disabled_b;
        else
          tsButton.Image = Resources.inputDevices_joystick_disabled;
      }
    }

    private void TsButton_Click(object sender, EventArgs e)
    {
      // Before the first connection there is no worker, so a click does nothing.
      if (_mav_joy_worker == null)
        return;

      if (_mav_joy_worker.isRunning())
      {
        _mav_joy_worker.Stop();
        Properties.Settings.Default.JoystickEnabled = false;
      }
      else
      {
        _mav_joy_worker.InitInputInterface(JoystickControlApi.INPUT_TYPE.GAMEPAD);
        Properties.Settings.Default.JoystickEnabled = true;
      }

      // Saving persists the flag, which MavConnected reads on the next connection.
      Properties.Settings.Default.Save();
    }

    private void SwapRc(object sender, EventArgs e)
    {

      // Only a running worker is rebuilt, now bound to the flight joystick; a stopped one is left
      // as it is.
      if (_mav_joy_worker != null && _mav_joy_worker.isRunning())
      {
        _mav_joy_worker.Stop();
        _mav_joy_worker = new ManualControlWorker(_mav_joy_settings, MainView.MavConnection);
        _mav_joy_worker.InitInputInterface(JoystickControlApi.INPUT_TYPE.GAMEPAD, MainView.GetInstance().joysticks.Flight);
      }
    }

  }
}
