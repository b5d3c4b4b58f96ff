/*
 * Polls a game pad on a background thread and handles each state report in GetJoystickInfo. Held
 * buttons become mode, arm or VTOL commands once a per-button delay has passed, and configured
 * axes are scaled into a MANUAL_CONTROL message sent on the connection. The expected order is to
 * construct, call InitInputInterface to open the device and start polling, and call Stop to end
 * it. Press start times in _button_pressed_time carry over from one event to the next. The
 * connection reads isRunning through its JoystickOn callback.
 */
namespace ManualControlPlugin
{
    using torsaFen;
    using torsaFen.Forms.CustomControls;
    using JoystickControlApi;
    using MavLinkNet;
    using System;
    using System.Threading;
    using System.Windows.Forms;
    using static torsaFen.Common;

    public class ManualControlWorker
    {
        private IJoystickControl joystickControl;
        /// <summary>
        /// Holds the last message actually sent; it is replaced only when at least one axis was
        /// mapped.
        /// </summary>
        public UasManualControl _maual_control_last = new UasManualControl();
        private Thread m_oThread;
        private MavlinkJoysickSettings _config;
        private GDMavlink.MAVConnection _mav_con;
        /// <summary>
        /// One press start time per configured button. DateTime.MinValue means the button is
        /// released or its timer was just reset.
        /// </summary>
        private DateTime[] _button_pressed_time;
        private byte _mavlink_sysid;
        private int joyID;

        public ManualControlWorker(MavlinkJoysickSettings controlConfig, GDMavlink.MAVConnection mav_con, byte mavlink_sysid = 1)
        {
            this._config = controlConfig;
            this._mav_con = mav_con;
            this._mavlink_sysid = mavlink_sysid;

            // Gives the connection isRunning as a delegate, so it can ask whether the poll thread
            // is alive.
            if (_mav_con !=null)
                _mav_con.JoystickOn = isRunning;

            // Sized from the configured buttons. GetJoystickInfo only indexes buttons below this
            // length, so extra device buttons are ignored.
            _button_pressed_time = new DateTime[_config.buttons.Length];
        }

        public bool isRunning()
        {
            if (m_oThread != null)
                return m_oThread.IsAlive;

            return false;
        }

        public void Stop()
        {
            // The poll loop never exits on its own, so aborting the thread is the only way it
            // stops.
            if (m_oThread != null)
                m_oThread.Abort();

            if (joystickControl != null)
                joystickControl.CloseInputPort();
        }

        /// <summary>
        /// Opens game pad joy_id and starts the thread that asks it for its state
        /// update_frequency_Hz times a second.
        /// </summary>
        public void InitInputInterface(INPUT_TYPE input_type, int joy_id = 0)
        {
            joyID = joy_id;
            joystickControl = JoystickControlFactory.Create(input_type);
            // The handler is subscribed before the port is opened, so the first state report
            // already reaches GetJoystickInfo.
            joystickControl.JoystickEvent += GetJoystickInfo;
            joystickControl.OpenInputPort(joyID);
            // The thread captures this local rather than the field, so it keeps polling the
            // instance created here even if a later call replaces joystickControl.
            var control = joystickControl;
            m_oThread = new Thread(() =>
            {
                while (true)
                {
                    control.GetCurrentState();
                    // The pause is whole milliseconds from integer division: 50 Hz gives 20 ms and
                    // 3 Hz gives 333 ms. A frequency of zero throws DivideByZeroException inside
                    // the thread.
                    Thread.Sleep(1000 / _config.update_frequency_Hz);
                }
            }) { IsBackground = true };
            m_oThread.Start();
        }

        /// <summary>
        /// Maps a raw 0..255 axis to 0..1023, centred on 512, with a dead zone and a cubic-like
        /// curve. Tracing raw 255 with sensitivity 1: mapped 127, nonlinear part 127*127/8 = 2016,
        /// (127+2016)/128 = 16, so the result is 528.
        /// </summary>
        public static ushort scaleJoystickInput(short axisState, bool reverse, float sensitivity, float dead_zone = 0.07f)
        {
            int inputMapped = axisState - 128;   // 0-255  to  -128-127
            // With the default 0.07 the threshold is 8.96, so raw values 120..136 read as centre.
            if (Math.Abs(inputMapped) < dead_zone * 128) inputMapped = 0;

            if (reverse)
                inputMapped = inputMapped * -1;

            // non-linear scale
            int nonlinPart = ((inputMapped * Math.Abs(inputMapped)) / 8);
            inputMapped = (int)(((inputMapped + nonlinPart) * sensitivity) / 128);

            if (inputMapped > 511) inputMapped = 511;
            if (inputMapped < -512) inputMapped = -512;
            // Clamping to -512..511 keeps the result within 0..1023 before the unsigned cast.
            return (ushort)(inputMapped + 512);
        }


        void GetJoystickInfo(object sender, JoystickControlEventArgs e, Boolean a_iStatus)
        {
            // A false status skips the whole event, so neither buttons nor axes are processed.
            if (a_iStatus)
            {
                // Reset on every event, then set again if any configured button is down.
                isButtonPressed = false;

                for (int i = 0; i < e.m_deviceInfo.m_aButtons.Length; i++)
                {
                    if (i < _config.buttons.Length)
                    {
                        if (e.m_deviceInfo.m_aButtons[i] == 1)
                        {
                            isButtonPressed = true;

                            if (_button_pressed_time[i] == DateTime.MinValue)
                                _button_pressed_time[i] = DateTime.Now;

                            // Fires once the delay has elapsed and then restarts the timer, so a
                            // held button repeats every button_activation_delay_ms. With a delay
                            // of 0 it fires on every poll.
                            if ((DateTime.Now - _button_pressed_time[i]).TotalMilliseconds >= _config.buttons[i].button_activation_delay_ms)
                            {
                                _button_pressed_time[i] = DateTime.MinValue;

                                string modein = _config.buttons[i].button_action;
                                // Buttons 6, 7 and 9 (zero-based) held together trigger an
                                // emergency disarm through MainView.MavConnection instead of the
                                // configured action. The check is only reached when some
                                // configured button's delay has elapsed, and the return skips
                                // sending axes for this event.
                                if (e.m_deviceInfo.m_aButtons.Length > 9 && e.m_deviceInfo.m_aButtons[6] == 1 && e.m_deviceInfo.m_aButtons[7] == 1 && e.m_deviceInfo.m_aButtons[9] == 1)
                                {
                                    MainView.MavConnection.doEmergencyDisarm();
                                    Translate.MessageColorManager.AddMessage("Emergency Disarm Triggered", "GCS", "", "DockMessages", false);
                                    //fail safe triggered
                                    return;
                                }
                                else if (setFlightMode(modein)) { }
                            }
                        }
                        else
                        {
                            // Releasing a button clears its timer, so the next press waits the
                            // full delay again.
                            _button_pressed_time[i] = DateTime.MinValue;
                        }
                    }
                }
                UasManualControl manual = new UasManualControl();

                float AXIS_MAX = 1000.0f;

                bool update_required = false;

                // Int16.MaxValue stays in every axis that is not mapped; MAVLink MANUAL_CONTROL
                // treats that value as an invalid axis.
                manual.X = Int16.MaxValue;  // 'x' / 'pitch'
                manual.Y = Int16.MaxValue;  // 'y' / 'roll'
                manual.Z = Int16.MaxValue; // 'throttle'
                manual.R = Int16.MaxValue; // 'yaw'
                manual.S = Int16.MaxValue;
                manual.T = Int16.MaxValue;

                // joy_axis_number is one-based: 0 leaves the axis unmapped, and a number beyond
                // the device's axis count is skipped.
                if (_config.roll.joy_axis_number > 0 && _config.roll.joy_axis_number - 1 < e.m_deviceInfo.m_axis.Length)
                {
                    var val = scaleJoystickInput((short)e.m_deviceInfo.m_axis[this._config.roll.joy_axis_number - 1], _config.roll.reverse, _config.Axis_Sensitivity, _config.Axis_Dead_Zone);
                    // Recentres 0..1023 to -1000..1000 times the scale: 1023 gives about 998, 512
                    // gives 0 and 0 gives -1000.
                    manual.Y = (short)(((val - 512.0f) / 512.0f) * AXIS_MAX * _config.roll.scale);
                    update_required = true;
                }
                // joystick axis from 0 -255 to -1000 - 1000

                if (_config.pitch.joy_axis_number > 0 && _config.pitch.joy_axis_number - 1 < e.m_deviceInfo.m_axis.Length)
                {
                    var val = scaleJoystickInput((short)e.m_deviceInfo.m_axis[this._config.pitch.joy_axis_number - 1], _config.pitch.reverse, _config.Axis_Sensitivity, _config.Axis_Dead_Zone);
                    manual.X = (short)(((val - 512.0f) / 512.0f) * AXIS_MAX * _config.pitch.scale);
                    update_required = true;
                }

                if (_config.yaw.joy_axis_number > 0 && _config.yaw.joy_axis_number - 1 < e.m_deviceInfo.m_axis.Length)
                {
                    var val = scaleJoystickInput((short)e.m_deviceInfo.m_axis[this._config.yaw.joy_axis_number - 1], _config.yaw.reverse, _config.Axis_Sensitivity, _config.Axis_Dead_Zone);
                    manual.R = (short)(((val - 512.0f) / 512.0f) * AXIS_MAX * _config.yaw.scale);
                    update_required = true;
                }

                if (_config.throttle.joy_axis_number > 0 && _config.throttle.joy_axis_number - 1 < e.m_deviceInfo.m_axis.Length)
                {
                    var val = scaleJoystickInput((short)e.m_deviceInfo.m_axis[this._config.throttle.joy_axis_number - 1], _config.throttle.reverse, _config.Axis_Sensitivity, _config.Axis_Dead_Zone);
                    // Throttle is not centred; it maps 0..1023 to 0..about 999 times the scale, so
                    // 512 gives 500.
                    manual.Z = (short)((val * AXIS_MAX * _config.throttle.scale) / 1024);
                    update_required = true;
                }
                manual.DataUpdated();

                // Events where only buttons changed and no axis is mapped send nothing.
                if (update_required)
                {

                    // Addressed to the connection's SystemId; _mavlink_sysid is not used here.
                    manual.Target = _mav_con.SystemId;
                    _maual_control_last = manual;
                    _maual_control_last.DataUpdated();
                    _mav_con.SendMessage(manual);
                }
            }
        }
        public Boolean isButtonPressed;

        /// <summary>
        /// Upper-cases the name and first looks it up as a flight mode; a positive base mode sends
        /// DO_SET_MODE and returns true without checking the command's result. Otherwise ARM,
        /// DISARM, COPTER and AIRPLANE return the DoCommand result. VTOL states 3 and 4 are
        /// multicopter and fixed-wing. A null or unknown name returns false.
        /// </summary>
        public Boolean setFlightMode(string modein)
        {
            if (modein == null)
                return false;
            uint mode;
            uint custom;
            GetModeByName(modein.ToUpper(), out mode, out custom);
            if ((mode > 0) && (custom >= 0))
            {
                _mav_con.DoCommand(MavLinkNet.MavCmd.DO_SET_MODE, 1, mode, custom, 0, 0, 0, 0, 3, null, true);
                return true;
            }
            if (modein.ToUpper() == "ARM")
            {
                return _mav_con.DoCommand(MavLinkNet.MavCmd.COMPONENT_ARM_DISARM, 1, 0, 0, 0, 0, 0, 0, 3, null, true);
            }
            if (modein.ToUpper() == "DISARM")
            {
                return _mav_con.DoCommand(MavLinkNet.MavCmd.COMPONENT_ARM_DISARM, 0, 0, 0, 0, 0, 0, 0, 3, null, true);
            }
            if (modein.ToUpper() == "COPTER")
            {
                return _mav_con.DoCommand(MavLinkNet.MavCmd.DO_VTOL_TRANSITION, 3, 0, 0, 0, 0, 0, 0, 3, null, true);
            }
            if (modein.ToUpper() == "AIRPLANE")
            {
                return _mav_con.DoCommand(MavLinkNet.MavCmd.DO_VTOL_TRANSITION, 4, 0, 0, 0, 0, 0, 0, 3, null, true);
            }
            return false;

        }
    }
}
