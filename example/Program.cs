// The start: does the ground station's part. It opens the station window with the plug-in loaded,
// and takes one command a line on standard input: connect, disconnect, swap, day, night, run,
// mode NAME, rclost [TEXT], note [TEXT], quit.
using System;
using System.Threading;
using System.Windows.Forms;
using ManualControlPlugin;
using torsaFen;

static class Program
{
    [STAThread]
    static void Main()
    {
        // GetInstance builds the one shared window on first call and returns the same one after
        // that, so later calls and the static MainView members all refer to this window.
        MainView view = MainView.GetInstance();
        var plugin = new ManualControl();
        plugin.RunOnStart();
        // The reader thread starts only once the window is shown, because Invoke needs the
        // window's handle to exist. It is a background thread, so a read blocked on standard input
        // does not keep the process alive after the window closes.
        view.Shown += (s, e) => new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string text = line.Trim();
                try
                {
                    // Invoke runs the command on the window's thread and waits for it to finish.
                    // An exception thrown by Command comes back through Invoke to the catch below,
                    // so a bad line is printed and the loop goes on reading.
                    view.Invoke(new Action(() => Command(view, plugin, text)));
                }
                catch (Exception ex)
                {
                    Console.WriteLine(text + ": " + ex.Message);
                }
            }
        }) { IsBackground = true }.Start();
        Application.Run(view);
        // This runs only after Application.Run returns, which happens when the window closes, for
        // example after "quit".
        plugin.RunOnClose();
    }

    static void Command(MainView view, ManualControl plugin, string line)
    {
        // The line is split at its first space only, so "note two words" gives "note" and "two
        // words", and "rclost" alone gives an empty text.
        string[] parts = line.Split(new[] { ' ' }, 2);
        string text = parts.Length > 1 ? parts[1] : "";
        switch (parts[0])
        {
            case "connect": MainView.Connect(); break;
            case "disconnect": MainView.Disconnect(); break;
            case "swap": view.SwapFlightJoystick(); break;
            case "day": MainView.SetDayMode(true); break;
            case "night": MainView.SetDayMode(false); break;
            case "run": plugin.Run(); break;
            // Before "connect", MavConnection is null, so this line and the rclost and note
            // commands throw; the reader thread prints the error.
            case "mode": MainView.MavConnection.CurrentState.VehicleFlightMode = text; break;
            case "rclost":
                // Any old entry is removed first, so at most one rc-lost state is active, and
                // "rclost" with no text only clears it.
                MainView.MavConnection.Events.States.RemoveAll(s => s.Name == "commander_rc_lost");
                if (text.Length > 0)
                    MainView.MavConnection.Events.States.Add(new VehicleEvents.ActiveState { Name = "commander_rc_lost", Text = text, Since = DateTime.Now });
                break;
            case "note":
                MainView.MavConnection.ManualControlSources.Note = text;
                MainView.MavConnection.ManualControlSources.Error = text.Length > 0;
                break;
            case "quit": view.Close(); break;
            // A blank input line does nothing.
            case "": break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }
}
