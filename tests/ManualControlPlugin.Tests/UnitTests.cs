/*
 * Unit tests that pin down three behaviours: how the MAVLink connection formats and gates
 * manual-control sends, how the axis display clamps and validates its values, and how raw joystick
 * bytes are scaled.
 */
using torsaFen;
using torsaFen.Forms.CustomControls;
using Xunit;

namespace ManualControlPlugin.Tests
{
    public class UnitTests
    {
        [Fact]
        public void SendJoystickDataThreadSafe_SendsOnlyOnAConnectedLink()
        {
            var link = new GDMavlink.MAVConnection { IsConnected = true };
            Assert.True(link.SendJoystickDataThreadSafe(0.5f, -0.25f, 0.0019f, 1f, 5));
            // The expected text shows the first argument lands in y, the second in x, the third in
            // r and the fourth in z, each times 1000; 0.0019 gives r=1, so fractions are not
            // rounded up.
            Assert.Equal("MANUAL_CONTROL target=0 x=-250 y=500 z=1000 r=1 s=0 t=0 buttons=5", Assert.Single(link.Log));
            link.IsConnected = false;
            Assert.False(link.SendJoystickDataThreadSafe(1, 1, 1, 1, 0));
            // A refused send adds no log entry.
            Assert.Single(link.Log);
        }

        [Fact]
        public void AxisDisplay_ClampsValues_AndIgnoresAnArrayOfTheWrongLength()
        {
            var display = new AxisDisplay(new[] { 'R', 'P', 'Y', 'T' });
            display.SetValues(new double[] { -0.5, 0.25, 1.5, 1 });
            // Values are clamped into 0..1, so -0.5 becomes 0 and 1.5 becomes 1.
            Assert.Equal(new double[] { 0, 0.25, 1, 1 }, StationTest.AxisValues(display));
            display.SetValues(new float[] { 2, 0.5f, -1, 0 });
            Assert.Equal(new double[] { 1, 0.5, 0, 0 }, StationTest.AxisValues(display));
            // Arrays of the wrong length leave the previous values unchanged.
            display.SetValues(new double[] { 0.1, 0.1 });
            display.SetValues(new float[] { 0.1f });
            Assert.Equal(new double[] { 1, 0.5, 0, 0 }, StationTest.AxisValues(display));
        }

        [Fact]
        public void ScaleJoystickInput_AppliesDeadZone_Reverse_AndClamps()
        {
            // The centre byte 128 maps to the midpoint 512.
            Assert.Equal(512, ManualControlWorker.scaleJoystickInput(128, false, 1));
            // With the third argument at 32, 136 still reads 512, while 137 steps to 516.
            Assert.Equal(512, ManualControlWorker.scaleJoystickInput(136, false, 32));
            Assert.Equal(516, ManualControlWorker.scaleJoystickInput(137, false, 32));
            Assert.Equal(528, ManualControlWorker.scaleJoystickInput(255, false, 1));
            // Reversal mirrors 528 around 512 to give 496.
            Assert.Equal(496, ManualControlWorker.scaleJoystickInput(255, true, 1));
            // Full deflection with 32 hits the top of the range, 1023, and 0 hits the bottom.
            Assert.Equal(1023, ManualControlWorker.scaleJoystickInput(255, false, 32));
            Assert.Equal(0, ManualControlWorker.scaleJoystickInput(0, false, 32));
        }
    }
}
