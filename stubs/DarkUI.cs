// Stand-in for the DarkUI dark-themed control library: its controls are the plain Windows Forms
// ones, and its dock panel holds documents filled to its size.
using System.Windows.Forms;

namespace DarkUI.Controls
{
    public class DarkButton : Button { }

    public class DarkCheckBox : CheckBox { }

    public class DarkLabel : Label { }
}

namespace DarkUI.Docking
{
    public class DarkDockPanel : Panel
    {
        public void AddContent(DarkDockContent content)
        {
            content.Dock = DockStyle.Fill;
            Controls.Add(content);
            content.BringToFront();
        }
    }

    public class DarkDockContent : UserControl
    {
        /// <summary>Takes the content out of its panel.</summary>
        public void Close()
        {
            Parent?.Controls.Remove(this);
        }
    }

    public class DarkDocument : DarkDockContent { }

    public class DarkToolWindow : DarkDockContent { }
}
