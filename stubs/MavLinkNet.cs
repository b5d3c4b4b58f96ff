// Stand-in for the MAVLink message library (MavLinkNet): the message, its age stamp and the
// command numbers that the plug-in uses.
using System;

namespace MavLinkNet
{
    public class UasMessage
    {
        private DateTime _updated = DateTime.MinValue;

        /// <summary>Stamps the message as updated now.</summary>
        public void DataUpdated()
        {
            _updated = DateTime.Now;
        }

        /// <summary>Seconds since the last DataUpdated; a message never stamped is very old.</summary>
        public double GetAgeSeconds
        {
            get { return _updated == DateTime.MinValue ? double.MaxValue : (DateTime.Now - _updated).TotalSeconds; }
        }
    }

    /// <summary>MAVLink MANUAL_CONTROL (#69).</summary>
    public class UasManualControl : UasMessage
    {
        public byte Target;
        public short X;
        public short Y;
        public short Z;
        public short R;
        public short S;
        public short T;
        public ushort Buttons;
        public ushort Buttons2;
        public byte EnabledExtensions;
    }

    public enum MavCmd
    {
        DO_SET_MODE = 176,
        COMPONENT_ARM_DISARM = 400,
        DO_VTOL_TRANSITION = 3000
    }
}
