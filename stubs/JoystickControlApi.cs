// Stand-in for the JoystickControlApi game-pad input library. Its one game-pad class does the real
// work on Linux: it reads joystick events from /dev/input/js<N> (or from $JOYSTICK_INPUT_DIR/js<N>,
// so that a file of events can act as the game pad) and hands the current state to its listeners.
using System;
using System.IO;
using System.Threading;

namespace JoystickControlApi
{
    public enum INPUT_TYPE
    {
        GAMEPAD
    }

    public class JoystickDeviceInfo
    {
        /// <summary>1 while a button is pressed, else 0.</summary>
        public int[] m_aButtons = new int[0];
        /// <summary>0..255, 128 centred.</summary>
        public int[] m_axis = new int[0];
    }

    public class JoystickControlEventArgs : EventArgs
    {
        public JoystickDeviceInfo m_deviceInfo;
    }

    public delegate void JoystickControlEventHandler(object sender, JoystickControlEventArgs e, bool a_iStatus);

    public interface IJoystickControl
    {
        event JoystickControlEventHandler JoystickEvent;
        bool OpenInputPort(int joy_id);
        void CloseInputPort();
        /// <summary>Raises JoystickEvent with the current state; status false when the device can't be read.</summary>
        void GetCurrentState();
    }

    public static class JoystickControlFactory
    {
        public static IJoystickControl Create(INPUT_TYPE input_type)
        {
            return new GamepadControl();
        }
    }

    /// <summary>Reads Linux joystick events: u32 time, s16 value, u8 type (1 button, 2 axis, 0x80 init), u8 number.</summary>
    public class GamepadControl : IJoystickControl
    {
        public event JoystickControlEventHandler JoystickEvent;

        private readonly object _lock = new object();
        private int[] _buttons = new int[0];
        private int[] _axis = new int[0];
        private Stream _stream;
        private volatile bool _ok;

        public bool OpenInputPort(int joy_id)
        {
            string dir = Environment.GetEnvironmentVariable("JOYSTICK_INPUT_DIR") ?? "/dev/input";
            try
            {
                _stream = new FileStream(Path.Combine(dir, "js" + joy_id), FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 8);
            }
            catch (Exception)
            {
                return false;
            }
            _ok = true;
            new Thread(() => ReadEvents(_stream)) { IsBackground = true }.Start();
            return true;
        }

        public void CloseInputPort()
        {
            _ok = false;
            _stream?.Dispose();
        }

        public void GetCurrentState()
        {
            var info = new JoystickDeviceInfo();
            lock (_lock)
            {
                info.m_aButtons = (int[])_buttons.Clone();
                info.m_axis = (int[])_axis.Clone();
            }
            JoystickEvent?.Invoke(this, new JoystickControlEventArgs { m_deviceInfo = info }, _ok);
        }

        /// <summary>Reads to the end of the input, then waits for more.</summary>
        private void ReadEvents(Stream stream)
        {
            var ev = new byte[8];
            int have = 0;
            try
            {
                while (_ok)
                {
                    int n = stream.Read(ev, have, 8 - have);
                    if (n == 0)
                    {
                        Thread.Sleep(10);
                        continue;
                    }
                    have += n;
                    if (have < 8)
                        continue;
                    have = 0;
                    short value = BitConverter.ToInt16(ev, 4);
                    int type = ev[6] & ~0x80;
                    int number = ev[7];
                    lock (_lock)
                    {
                        if (type == 1)
                            Set(ref _buttons, number, value != 0 ? 1 : 0);
                        else if (type == 2)
                            Set(ref _axis, number, (int)Math.Round((value + 32767) * 255.0 / 65534, MidpointRounding.AwayFromZero));
                    }
                }
            }
            catch (Exception)
            {
                _ok = false;
            }
        }

        /// <summary>Grows the array to the highest number seen.</summary>
        private static void Set(ref int[] values, int number, int value)
        {
            if (number >= values.Length)
                Array.Resize(ref values, number + 1);
            values[number] = value;
        }
    }
}
