using System.Drawing;
using System.Windows.Forms;

public sealed partial class MainForm {
    private void InitializeComponent() {
        this.mainMenuStrip = new MenuStrip();
        this.menuItem1 = new ToolStripMenuItem();
        this.menuItem2 = new ToolStripMenuItem();
        this.menuSeparator = new ToolStripSeparator();
        this.menuItem4 = new ToolStripMenuItem();
        this.statusStrip = new StatusStrip();
        this.statusLabel1 = new ToolStripStatusLabel();
        this.tabControl = new TabControl();
        this.tabPage1 = new TabPage();
        this.listBox = new ListBox();
        this.progressBar = new ProgressBar();
        this.button1 = new Button();
        this.tabPage2 = new TabPage();
        this.label1 = new Label();
        this.textBox2 = new TextBox();
        this.label2 = new Label();
        this.textBox3 = new TextBox();
        this.button2 = new Button();
        this.tabPage3 = new TabPage();
        this.label7 = new Label();
        this.textBox1 = new TextBox();
        this.button5 = new Button();
        this.label8 = new Label();
        this.tabPage4 = new TabPage();
        this.textBox9 = new TextBox();
        this.SuspendLayout();
        //
        // mainMenuStrip: File > Open database, Exit
        //
        this.mainMenuStrip.Items.Add(this.menuItem1);
        this.menuItem1.Text = "&File";
        this.menuItem1.DropDownItems.AddRange(new ToolStripItem[] { this.menuItem2, this.menuSeparator, this.menuItem4 });
        this.menuItem2.Text = "&Open database...";
        this.menuItem2.Click += new System.EventHandler(this.OnOpenDatabaseClick);
        this.menuItem4.Text = "E&xit";
        this.menuItem4.Click += new System.EventHandler(this.OnExitClick);
        //
        // statusStrip
        //
        this.statusStrip.Items.Add(this.statusLabel1);
        //
        // tabControl
        //
        this.tabControl.Dock = DockStyle.Fill;
        this.tabControl.TabPages.AddRange(new TabPage[] { this.tabPage1, this.tabPage2, this.tabPage3, this.tabPage4 });
        //
        // tabPage1: the automatic sync
        //
        this.tabPage1.Text = "Sync";
        this.tabPage1.Controls.Add(this.listBox);
        this.tabPage1.Controls.Add(this.progressBar);
        this.tabPage1.Controls.Add(this.button1);
        this.listBox.Location = new Point(8, 8);
        this.listBox.Size = new Size(560, 290);
        this.listBox.HorizontalScrollbar = true;
        this.progressBar.Location = new Point(8, 306);
        this.progressBar.Size = new Size(470, 23);
        this.button1.Location = new Point(488, 306);
        this.button1.Size = new Size(80, 23);
        this.button1.Text = "Pause";
        this.button1.Click += new System.EventHandler(this.OnPauseClick);
        //
        // tabPage2: range export
        //
        this.tabPage2.Text = "Range export";
        this.tabPage2.Controls.Add(this.label1);
        this.tabPage2.Controls.Add(this.textBox2);
        this.tabPage2.Controls.Add(this.label2);
        this.tabPage2.Controls.Add(this.textBox3);
        this.tabPage2.Controls.Add(this.button2);
        this.label1.Location = new Point(8, 16);
        this.label1.Size = new Size(120, 20);
        this.label1.Text = "From (yyyy-MM-dd)";
        this.textBox2.Location = new Point(136, 14);
        this.textBox2.Size = new Size(120, 20);
        this.label2.Location = new Point(8, 46);
        this.label2.Size = new Size(120, 20);
        this.label2.Text = "To (yyyy-MM-dd)";
        this.textBox3.Location = new Point(136, 44);
        this.textBox3.Size = new Size(120, 20);
        this.button2.Location = new Point(136, 76);
        this.button2.Size = new Size(120, 23);
        this.button2.Text = "Export";
        this.button2.Click += new System.EventHandler(this.OnExportRangeClick);
        //
        // tabPage3: activation
        //
        this.tabPage3.Text = "Activation";
        this.tabPage3.Controls.Add(this.label7);
        this.tabPage3.Controls.Add(this.textBox1);
        this.tabPage3.Controls.Add(this.button5);
        this.tabPage3.Controls.Add(this.label8);
        this.label7.Location = new Point(8, 16);
        this.label7.Size = new Size(120, 20);
        this.label7.Text = "Activation key";
        this.textBox1.Location = new Point(136, 14);
        this.textBox1.Size = new Size(430, 20);
        this.button5.Location = new Point(136, 44);
        this.button5.Size = new Size(120, 23);
        this.button5.Text = "Activate";
        this.button5.Click += new System.EventHandler(this.OnActivateClick);
        this.label8.Location = new Point(136, 76);
        this.label8.Size = new Size(430, 40);
        //
        // tabPage4: the opened database
        //
        this.tabPage4.Text = "Database";
        this.tabPage4.Controls.Add(this.textBox9);
        this.textBox9.Dock = DockStyle.Fill;
        this.textBox9.Multiline = true;
        this.textBox9.ReadOnly = true;
        this.textBox9.ScrollBars = ScrollBars.Both;
        this.textBox9.Font = new Font(FontFamily.GenericMonospace, 9F);
        //
        // MainForm
        //
        this.ClientSize = new Size(584, 411);
        this.Controls.Add(this.tabControl);
        this.Controls.Add(this.statusStrip);
        this.Controls.Add(this.mainMenuStrip);
        this.MainMenuStrip = this.mainMenuStrip;
        this.Text = ProductInfo.GetFullTitle();
        this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
