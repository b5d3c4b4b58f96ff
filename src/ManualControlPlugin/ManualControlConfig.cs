/*
 * Builds a docked joystick manual-control settings page and saves settings to a file. The
 * constructor stores the settings object and file path, builds the fixed layout, then generates
 * eight axis group boxes into the same flow panel. InitializeComponent must run before
 * InitJoystickControls, because the latter uses flowLayoutPanel1 and groupBoxAxis, which the
 * former creates. Save writes _settings to _config_path. Close dismisses the page without writing
 * anything.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DarkUI.Controls;
using DarkUI.Docking;

namespace ManualControlPlugin
{
    internal class ManualControlConfig : DarkDocument
    {
        private Panel panel1;
        private DarkButton BTN_Close;
        private FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// Designer-built template axis box. InitJoystickControls retitles it and stores it at
        /// index 0 of axis_groups.
        /// </summary>
        private GroupBox groupBoxAxis;
        private DarkCheckBox darkCheckBoxEnabled;
        private TableLayoutPanel tableLayoutPanel1;
        private DarkLabel labelValue;
        private DarkCheckBox darkCheckBoxInvert;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private GroupBox groupBoxButton;
        private TableLayoutPanel tableLayoutPanel2;
        private DarkLabel darkLabel2;
        private ComboBox comboBox2;
        private DarkButton darkButton1;
        private NumericUpDown numericUpDown1;
        private ComboBox comboBox1;
        private DarkLabel darkLabelName;
        private GroupBox groupBox1;
        private ListView listView1;
        private ColumnHeader columnHeaderAxis;
        private ColumnHeader columnHeaderValue;
        private ColumnHeader columnHeaderInvert;
        private ColumnHeader columnHeaderFunction;
        private TableLayoutPanel tableLayoutPanel3;
        private DarkLabel darkLabel1;
        private ComboBox comboBoxJoystickName;
        private DarkButton BTN_Save;

        /// <summary>
        /// Settings passed in by the caller; only BTN_Save_Click reads it, to write it out.
        /// </summary>
        private MavlinkJoysickSettings _settings;
        /// <summary>
        /// Target file for saving; its directory part is created on save if it does not exist.
        /// </summary>
        private string _config_path;

        public ManualControlConfig(MavlinkJoysickSettings settings, string config_path)
        {
            _settings = settings;
            _config_path = config_path;
            InitializeComponent();
            InitJoystickControls();
        }

        private GroupBox InitJoyAxisConfigBox(int axis_index)
        {
            // These locals share names with the template fields, so every call builds new controls
            // and leaves the template's fields untouched.
            var groupBoxAxis = new GroupBox();
            groupBoxAxis.SuspendLayout();
            var darkCheckBoxEnabled = new DarkCheckBox();
            var darkCheckBoxInvert = new DarkCheckBox();
            var tableLayoutPanel1 = new TableLayoutPanel();
            var labelValue = new DarkLabel();
            // 
            // darkCheckBoxEnabled
            // 
            darkCheckBoxEnabled.AutoSize = true;
            darkCheckBoxEnabled.Dock = DockStyle.Fill;
            darkCheckBoxEnabled.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            darkCheckBoxEnabled.Location = new Point(3, 3);
            // The index suffix keeps names distinct among the generated boxes, e.g.
            // "darkCheckBoxEnabled3".
            darkCheckBoxEnabled.Name = "darkCheckBoxEnabled" + axis_index.ToString();
            darkCheckBoxEnabled.Size = new Size(89, 40);
            darkCheckBoxEnabled.TabIndex = 0;
            darkCheckBoxEnabled.Text = "Enabled";
            // 
            // darkCheckBoxInvert
            // 
            darkCheckBoxInvert.AutoSize = true;
            darkCheckBoxInvert.Dock = DockStyle.Fill;
            darkCheckBoxInvert.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            darkCheckBoxInvert.Location = new Point(98, 3);
            darkCheckBoxInvert.Name = "darkCheckBoxInvert";
            darkCheckBoxInvert.Size = new Size(90, 40);
            darkCheckBoxInvert.TabIndex = 0;
            darkCheckBoxInvert.Text = "Invert";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            // Two equal columns: Enabled goes in column 0 and Invert in column 1.
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(darkCheckBoxInvert, 1, 0);
            tableLayoutPanel1.Controls.Add(darkCheckBoxEnabled, 0, 0);
            // The table is docked to the top and the value label to the bottom, so they stay at
            // opposite edges of the 120-pixel box.
            tableLayoutPanel1.Dock = DockStyle.Top;
            tableLayoutPanel1.Location = new Point(3, 16);
            tableLayoutPanel1.Name = "tableLayoutPanel1" + axis_index.ToString();
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(191, 46);
            // Each axis uses a block of three tab indices. For axis 2: box 6, label 8, table 9.
            tableLayoutPanel1.TabIndex = 3 + axis_index * 3;
            // 
            // labelValue
            // 
            labelValue.AutoSize = true;
            labelValue.Dock = DockStyle.Bottom;
            labelValue.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelValue.ForeColor = Color.FromArgb(220, 220, 220);
            labelValue.Location = new Point(3, 69);
            labelValue.Name = "labelValue" + axis_index.ToString();
            labelValue.Size = new Size(54, 20);
            labelValue.TabIndex = 2 + axis_index * 3;
            labelValue.Text = "Value:";
            // 
            // groupBoxAxis
            // 
            groupBoxAxis.Controls.Add(tableLayoutPanel1);
            groupBoxAxis.Controls.Add(labelValue);
            groupBoxAxis.Location = new Point(3, 3);
            groupBoxAxis.Name = "groupBoxAxis" + axis_index.ToString();
            groupBoxAxis.Size = new Size(197, 120);
            groupBoxAxis.TabIndex = axis_index * 3;
            groupBoxAxis.TabStop = false;
            groupBoxAxis.Text = "JoystickAxis" + axis_index.ToString();
            // Passing false resumes layout without forcing it now; layout runs when the flow panel
            // and form resume in InitJoystickControls.
            groupBoxAxis.ResumeLayout(false);
            return groupBoxAxis;
        }

        private void InitJoystickControls()
        {
            // Fixed at eight, so the loop creates axes 0 through 7. axis_groups ends with nine
            // entries: the template plus axis i at index i + 1.
            var number_of_axis = 8;
            SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            groupBoxAxis.Text = "Joystick Axis: " + 0.ToString();
            axis_groups.Add(groupBoxAxis);

            for (int i = 0; i < number_of_axis; i++)
            {
                var box = InitJoyAxisConfigBox(i);
                axis_groups.Add(box);
                // New boxes are appended after the designer's three children (template, button
                // box, list box), so they flow after those.
                flowLayoutPanel1.Controls.Add(box);
            }
            flowLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }


        /// <summary>
        /// This list holds the template box followed by one box per axis. It is filled only by
        /// InitJoystickControls, which the constructor calls.
        /// </summary>
        private List<GroupBox> axis_groups = new List<GroupBox>();
        private List<GroupBox> buttons_groups = new List<GroupBox>();


        /// <summary>
        /// Builds the fixed layout. A top strip holds Save, Close and the joystick selector. The
        /// fill panel holds the template axis box, a button box with a 0–1000 ms delay in steps of
        /// 100, and a list view with one sample row.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "A",
            "1234",
            "0",
            "Pitch"}, -1);
            panel1 = new Panel();
            tableLayoutPanel3 = new TableLayoutPanel();
            darkLabel1 = new DarkLabel();
            comboBoxJoystickName = new ComboBox();
            BTN_Close = new DarkButton();
            BTN_Save = new DarkButton();
            flowLayoutPanel1 = new FlowLayoutPanel();
            groupBoxAxis = new GroupBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            comboBox1 = new ComboBox();
            labelValue = new DarkLabel();
            darkCheckBoxInvert = new DarkCheckBox();
            darkCheckBoxEnabled = new DarkCheckBox();
            darkLabelName = new DarkLabel();
            groupBoxButton = new GroupBox();
            darkButton1 = new DarkButton();
            tableLayoutPanel2 = new TableLayoutPanel();
            darkLabel2 = new DarkLabel();
            numericUpDown1 = new NumericUpDown();
            comboBox2 = new ComboBox();
            groupBox1 = new GroupBox();
            listView1 = new ListView();
            columnHeaderAxis = new ColumnHeader();
            columnHeaderValue = new ColumnHeader();
            columnHeaderInvert = new ColumnHeader();
            columnHeaderFunction = new ColumnHeader();
            printDocument1 = new System.Drawing.Printing.PrintDocument();
            panel1.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            groupBoxAxis.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            groupBoxButton.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numericUpDown1)).BeginInit();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(tableLayoutPanel3);
            panel1.Controls.Add(BTN_Close);
            panel1.Controls.Add(BTN_Save);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new Size(989, 39);
            panel1.TabIndex = 0;
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.ColumnCount = 2;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 21.7687073F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 78.23129F));
            tableLayoutPanel3.Controls.Add(darkLabel1, 0, 0);
            tableLayoutPanel3.Controls.Add(comboBoxJoystickName, 1, 0);
            tableLayoutPanel3.Dock = DockStyle.Fill;
            tableLayoutPanel3.Location = new Point(254, 0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 1;
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel3.Size = new Size(735, 39);
            tableLayoutPanel3.TabIndex = 3;
            // 
            // darkLabel1
            // 
            darkLabel1.AutoEllipsis = true;
            darkLabel1.Dock = DockStyle.Fill;
            darkLabel1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            darkLabel1.ForeColor = Color.FromArgb(220, 220, 220);
            darkLabel1.Location = new Point(1, 1);
            darkLabel1.Margin = new Padding(1);
            darkLabel1.Name = "darkLabel1";
            darkLabel1.Padding = new Padding(1);
            darkLabel1.Size = new Size(158, 37);
            darkLabel1.TabIndex = 2;
            darkLabel1.Text = "Selected Joystick:";
            darkLabel1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // comboBoxJoystickName
            // 
            comboBoxJoystickName.Dock = DockStyle.Fill;
            comboBoxJoystickName.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboBoxJoystickName.FormattingEnabled = true;
            comboBoxJoystickName.Location = new Point(163, 3);
            comboBoxJoystickName.Name = "comboBoxJoystickName";
            comboBoxJoystickName.Size = new Size(569, 28);
            comboBoxJoystickName.TabIndex = 3;
            // 
            // BTN_Close
            // 
            BTN_Close.Dock = DockStyle.Left;
            BTN_Close.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            BTN_Close.Location = new Point(127, 0);
            BTN_Close.Name = "BTN_Close";
            BTN_Close.Padding = new Padding(5);
            BTN_Close.Size = new Size(127, 39);
            BTN_Close.TabIndex = 0;
            BTN_Close.Text = "Close";
            BTN_Close.Click += BTN_Close_Click;
            // 
            // BTN_Save
            // 
            BTN_Save.Dock = DockStyle.Left;
            BTN_Save.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            BTN_Save.Location = new Point(0, 0);
            BTN_Save.Name = "BTN_Save";
            BTN_Save.Padding = new Padding(5);
            BTN_Save.Size = new Size(127, 39);
            BTN_Save.TabIndex = 0;
            BTN_Save.Text = "Save Settings";
            BTN_Save.Click += BTN_Save_Click;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(groupBoxAxis);
            flowLayoutPanel1.Controls.Add(groupBoxButton);
            flowLayoutPanel1.Controls.Add(groupBox1);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.Location = new Point(0, 39);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(989, 529);
            flowLayoutPanel1.TabIndex = 1;
            // 
            // groupBoxAxis
            // 
            groupBoxAxis.Controls.Add(tableLayoutPanel1);
            groupBoxAxis.Location = new Point(3, 3);
            groupBoxAxis.Name = "groupBoxAxis";
            groupBoxAxis.Size = new Size(488, 256);
            groupBoxAxis.TabIndex = 0;
            groupBoxAxis.TabStop = false;
            groupBoxAxis.Text = "JoystickAxis";
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 5;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 86F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 101F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 96F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 73F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 59F));
            tableLayoutPanel1.Controls.Add(comboBox1, 4, 0);
            tableLayoutPanel1.Controls.Add(labelValue, 3, 0);
            tableLayoutPanel1.Controls.Add(darkCheckBoxInvert, 2, 0);
            tableLayoutPanel1.Controls.Add(darkCheckBoxEnabled, 1, 0);
            tableLayoutPanel1.Controls.Add(darkLabelName, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(3, 16);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new Size(482, 237);
            tableLayoutPanel1.TabIndex = 3;
            // 
            // comboBox1
            // 
            comboBox1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboBox1.FormattingEnabled = true;
            comboBox1.Location = new Point(359, 3);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new Size(119, 28);
            comboBox1.TabIndex = 2;
            // 
            // labelValue
            // 
            labelValue.AutoSize = true;
            labelValue.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            labelValue.ForeColor = Color.FromArgb(220, 220, 220);
            labelValue.Location = new Point(286, 0);
            labelValue.Name = "labelValue";
            labelValue.Size = new Size(54, 20);
            labelValue.TabIndex = 2;
            labelValue.Text = "Value:";
            // 
            // darkCheckBoxInvert
            // 
            darkCheckBoxInvert.AutoSize = true;
            darkCheckBoxInvert.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            darkCheckBoxInvert.Location = new Point(190, 3);
            darkCheckBoxInvert.Name = "darkCheckBoxInvert";
            darkCheckBoxInvert.Size = new Size(68, 24);
            darkCheckBoxInvert.TabIndex = 0;
            darkCheckBoxInvert.Text = "Invert";
            // 
            // darkCheckBoxEnabled
            // 
            darkCheckBoxEnabled.AutoSize = true;
            darkCheckBoxEnabled.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            darkCheckBoxEnabled.Location = new Point(89, 3);
            darkCheckBoxEnabled.Name = "darkCheckBoxEnabled";
            darkCheckBoxEnabled.Size = new Size(87, 24);
            darkCheckBoxEnabled.TabIndex = 0;
            darkCheckBoxEnabled.Text = "Enabled";
            // 
            // darkLabelName
            // 
            darkLabelName.AutoSize = true;
            darkLabelName.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            darkLabelName.ForeColor = Color.FromArgb(220, 220, 220);
            darkLabelName.Location = new Point(3, 0);
            darkLabelName.Name = "darkLabelName";
            darkLabelName.Size = new Size(38, 20);
            darkLabelName.TabIndex = 2;
            darkLabelName.Text = "Axis";
            // 
            // groupBoxButton
            // 
            groupBoxButton.Controls.Add(darkButton1);
            groupBoxButton.Controls.Add(tableLayoutPanel2);
            groupBoxButton.Controls.Add(comboBox2);
            groupBoxButton.Location = new Point(497, 3);
            groupBoxButton.Name = "groupBoxButton";
            groupBoxButton.Size = new Size(197, 120);
            groupBoxButton.TabIndex = 1;
            groupBoxButton.TabStop = false;
            groupBoxButton.Text = "JoystickButton";
            // 
            // darkButton1
            // 
            darkButton1.Dock = DockStyle.Fill;
            darkButton1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            darkButton1.Location = new Point(3, 62);
            darkButton1.Name = "darkButton1";
            darkButton1.Padding = new Padding(5);
            darkButton1.Size = new Size(191, 27);
            darkButton1.TabIndex = 4;
            darkButton1.Text = "Pressed";
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel2.Controls.Add(darkLabel2, 0, 0);
            tableLayoutPanel2.Controls.Add(numericUpDown1, 1, 0);
            tableLayoutPanel2.Dock = DockStyle.Top;
            tableLayoutPanel2.Location = new Point(3, 16);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Size = new Size(191, 46);
            tableLayoutPanel2.TabIndex = 3;
            // 
            // darkLabel2
            // 
            darkLabel2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            darkLabel2.AutoSize = true;
            darkLabel2.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            darkLabel2.ForeColor = Color.FromArgb(220, 220, 220);
            darkLabel2.Location = new Point(3, 13);
            darkLabel2.Name = "darkLabel2";
            darkLabel2.Size = new Size(89, 20);
            darkLabel2.TabIndex = 0;
            darkLabel2.Text = "Delay (ms)";
            // 
            // numericUpDown1
            // 
            numericUpDown1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            numericUpDown1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            numericUpDown1.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            numericUpDown1.Location = new Point(98, 10);
            numericUpDown1.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.Size = new Size(90, 26);
            numericUpDown1.TabIndex = 1;
            numericUpDown1.TextAlign = HorizontalAlignment.Right;
            // 
            // comboBox2
            // 
            comboBox2.Dock = DockStyle.Bottom;
            comboBox2.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            comboBox2.FormattingEnabled = true;
            comboBox2.Location = new Point(3, 89);
            comboBox2.Name = "comboBox2";
            comboBox2.Size = new Size(191, 28);
            comboBox2.TabIndex = 1;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(listView1);
            groupBox1.Location = new Point(3, 265);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(483, 219);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            groupBox1.Text = "groupBox1";
            // 
            // listView1
            // 
            listView1.Columns.AddRange(new ColumnHeader[] { columnHeaderAxis, columnHeaderValue, columnHeaderInvert, columnHeaderFunction });
            listView1.Dock = DockStyle.Fill;
            listView1.HideSelection = false;
            listView1.Items.AddRange(new ListViewItem[] { listViewItem1 });
            listView1.Location = new Point(3, 16);
            listView1.Name = "listView1";
            listView1.Size = new Size(477, 200);
            listView1.TabIndex = 0;
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.View = View.Details;
            listView1.SelectedIndexChanged += listView1_SelectedIndexChanged;
            // 
            // columnHeaderAxis
            // 
            columnHeaderAxis.Text = "Axis";
            // 
            // columnHeaderValue
            // 
            columnHeaderValue.Text = "Value";
            // 
            // columnHeaderInvert
            // 
            columnHeaderInvert.Text = "Invert";
            // 
            // columnHeaderFunction
            // 
            columnHeaderFunction.Text = "Function";
            // 
            // ManualControlConfig
            // 
            Controls.Add(flowLayoutPanel1);
            Controls.Add(panel1);
            Name = "ManualControlConfig";
            Size = new Size(989, 568);
            panel1.ResumeLayout(false);
            tableLayoutPanel3.ResumeLayout(false);
            flowLayoutPanel1.ResumeLayout(false);
            groupBoxAxis.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            groupBoxButton.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).EndInit();
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);

        }

        /// <summary>
        /// Closes the page without saving; any unsaved changes are not written.
        /// </summary>
        private void BTN_Close_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Writes the settings to the plug-in's settings file, which the next start loads.
        /// </summary>
        private void BTN_Save_Click(object sender, System.EventArgs e)
        {
            // Creates the target directory first, so writing the file does not fail when it is
            // missing. Nothing happens if it already exists.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(_config_path));
            _settings.ToXML(_config_path);
        }

        private void tableLayoutPanel3_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Wired to listView1's selection change in InitializeComponent; with an empty body,
        /// selecting a row has no effect.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }
    }
}
