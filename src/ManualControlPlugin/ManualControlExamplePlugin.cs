/*
 * Adds an axis-count setting to the joystick settings and defines per-axis mapping settings (axis
 * number, scale, trim, reverse). An extension on the MAVLink connection turns roll, pitch, yaw and
 * thrust values into a MANUAL_CONTROL message, multiplying each by 1000.
 */
using DarkUI.Controls;
using torsaFen;
using torsaFen.Forms.CustomControls;
using JoystickControlApi;
using ManualControlPlugin.Properties;
using MavLinkNet;
using System.Windows.Forms;
using System.Xml.Serialization;
using static torsaFen.GDMavlink;
using Label = System.Windows.Forms.Label;
using ToolStripDropDown = System.Windows.Forms.ToolStripDropDown;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;

namespace ManualControlPlugin
{
    /// <summary>
    /// Adds the number of joystick axes, four by default.
    /// </summary>
    public partial class MavlinkJoysickSettings
    {
        public int Axis_Count { get; set; } = 4;
    }

    public class MavlinJoysickAxisSettings
    {
        public int joy_axis_number { get; set; } = 0;
        public float scale { get; set; } = 1.0f;
        public float trim { get; set; } = 0.0f;
        public bool reverse { get; set; } = false;
    }

    public static class MAVConnectionExtension
    {
        /// <summary>
        /// Sends nothing and returns false while disconnected. Pitch goes to X, roll to Y, thrust
        /// to Z and yaw to R. Each value is multiplied by 1000 and cast to short, which truncates
        /// toward zero: roll 0.5 gives Y = 500, and 0.9995 gives 999.
        /// </summary>
        public static bool SendJoystickDataThreadSafe(this GDMavlink.MAVConnection mavConnection, float roll, float pitch, float yaw, float thrust, ushort buttons)
        {
            if (mavConnection.IsConnected)
            {
                const float maxAxis = 1000; //Joystick scale
                float fRoll = roll * maxAxis;
                float fPitch = pitch * maxAxis;
                float fYaw = yaw * maxAxis;
                float fThrust = thrust * maxAxis;
                mavConnection.SendMessage(new UasManualControl
                {
                    X = (short)fPitch,
                    Y = (short)fRoll,
                    Z = (short)fThrust,
                    R = (short)fYaw,
                    Buttons = buttons,// => http://qgroundcontrol.org/mavlink/manual_control#mapping
                    Buttons2 = 0,
                    EnabledExtensions = 0,
                    S = 0,
                    T = 0
                });
                return true;
            }
            return false;
        }
    }
}
