using System.Drawing;
using System.Windows.Forms;

public sealed partial class MainForm {
    private void InitializeComponent() {
        this.mainMenuStrip = new MenuStrip();
        this.fileMenuItem = new ToolStripMenuItem();
        this.openDatabaseMenuItem = new ToolStripMenuItem();
        this.menuSeparator = new ToolStripSeparator();
        this.exitMenuItem = new ToolStripMenuItem();
        this.statusStrip = new StatusStrip();
        this.statusLabel = new ToolStripStatusLabel();
        this.tabControl = new TabControl();
        this.syncPage = new TabPage();
        this.logListBox = new ListBox();
        this.progressBar = new ProgressBar();
        this.pauseButton = new Button();
        this.rangeExportPage = new TabPage();
        this.fromLabel = new Label();
        this.fromDateBox = new TextBox();
        this.toLabel = new Label();
        this.toDateBox = new TextBox();
        this.exportButton = new Button();
        this.activationPage = new TabPage();
        this.keyLabel = new Label();
        this.keyBox = new TextBox();
        this.activateButton = new Button();
        this.activationResultLabel = new Label();
        this.databasePage = new TabPage();
        this.databaseBox = new TextBox();
        this.SuspendLayout();
        //
        // mainMenuStrip: File > Open database, Exit
        //
        this.mainMenuStrip.Items.Add(this.fileMenuItem);
        this.fileMenuItem.Text = "&File";
        this.fileMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.openDatabaseMenuItem, this.menuSeparator, this.exitMenuItem });
        this.openDatabaseMenuItem.Text = "&Open database...";
        this.openDatabaseMenuItem.Click += new System.EventHandler(this.OnOpenDatabaseClick);
        this.exitMenuItem.Text = "E&xit";
        this.exitMenuItem.Click += new System.EventHandler(this.OnExitClick);
        //
        // statusStrip
        //
        this.statusStrip.Items.Add(this.statusLabel);
        //
        // tabControl
        //
        this.tabControl.Dock = DockStyle.Fill;
        this.tabControl.TabPages.AddRange(new TabPage[] { this.syncPage, this.rangeExportPage, this.activationPage, this.databasePage });
        //
        // syncPage: the automatic sync
        //
        this.syncPage.Text = "Sync";
        this.syncPage.Controls.Add(this.logListBox);
        this.syncPage.Controls.Add(this.progressBar);
        this.syncPage.Controls.Add(this.pauseButton);
        this.logListBox.Location = new Point(8, 8);
        this.logListBox.Size = new Size(560, 290);
        this.logListBox.HorizontalScrollbar = true;
        this.progressBar.Location = new Point(8, 306);
        this.progressBar.Size = new Size(470, 23);
        this.pauseButton.Location = new Point(488, 306);
        this.pauseButton.Size = new Size(80, 23);
        this.pauseButton.Text = "Pause";
        this.pauseButton.Click += new System.EventHandler(this.OnPauseClick);
        //
        // rangeExportPage: range export
        //
        this.rangeExportPage.Text = "Range export";
        this.rangeExportPage.Controls.Add(this.fromLabel);
        this.rangeExportPage.Controls.Add(this.fromDateBox);
        this.rangeExportPage.Controls.Add(this.toLabel);
        this.rangeExportPage.Controls.Add(this.toDateBox);
        this.rangeExportPage.Controls.Add(this.exportButton);
        this.fromLabel.Location = new Point(8, 16);
        this.fromLabel.Size = new Size(120, 20);
        this.fromLabel.Text = "From (yyyy-MM-dd)";
        this.fromDateBox.Location = new Point(136, 14);
        this.fromDateBox.Size = new Size(120, 20);
        this.toLabel.Location = new Point(8, 46);
        this.toLabel.Size = new Size(120, 20);
        this.toLabel.Text = "To (yyyy-MM-dd)";
        this.toDateBox.Location = new Point(136, 44);
        this.toDateBox.Size = new Size(120, 20);
        this.exportButton.Location = new Point(136, 76);
        this.exportButton.Size = new Size(120, 23);
        this.exportButton.Text = "Export";
        this.exportButton.Click += new System.EventHandler(this.OnExportRangeClick);
        //
        // activationPage: activation
        //
        this.activationPage.Text = "Activation";
        this.activationPage.Controls.Add(this.keyLabel);
        this.activationPage.Controls.Add(this.keyBox);
        this.activationPage.Controls.Add(this.activateButton);
        this.activationPage.Controls.Add(this.activationResultLabel);
        this.keyLabel.Location = new Point(8, 16);
        this.keyLabel.Size = new Size(120, 20);
        this.keyLabel.Text = "Activation key";
        this.keyBox.Location = new Point(136, 14);
        this.keyBox.Size = new Size(430, 20);
        this.activateButton.Location = new Point(136, 44);
        this.activateButton.Size = new Size(120, 23);
        this.activateButton.Text = "Activate";
        this.activateButton.Click += new System.EventHandler(this.OnActivateClick);
        this.activationResultLabel.Location = new Point(136, 76);
        this.activationResultLabel.Size = new Size(430, 40);
        //
        // databasePage: the opened database
        //
        this.databasePage.Text = "Database";
        this.databasePage.Controls.Add(this.databaseBox);
        this.databaseBox.Dock = DockStyle.Fill;
        this.databaseBox.Multiline = true;
        this.databaseBox.ReadOnly = true;
        this.databaseBox.ScrollBars = ScrollBars.Both;
        this.databaseBox.Font = new Font(FontFamily.GenericMonospace, 9F);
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
