using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Tamir.SharpSsh;

public sealed partial class MainForm : Form {
    private MenuStrip mainMenuStrip;
    private ToolStripMenuItem fileMenuItem;
    private StatusStrip statusStrip;
    private Panel mainPanel;
    private TabControl tabControl;
    private TabPage syncPage;
    private TabPage rangeExportPage;
    private Button pauseButton;
    private Button exportButton;
    private Button button3;
    private TabPage activationPage;
    private TabPage databasePage;
    private ProgressBar progressBar;
    private Button button4;
    private TabPage tabPage5;
    private GroupBox groupBox1;
    private ComboBox comboBox1;
    private ComboBox comboBox2;
    private ComboBox comboBox3;
    private ComboBox comboBox4;
    private ComboBox comboBox5;
    private ComboBox comboBox6;
    private GroupBox groupBox2;
    private Label fromLabel;
    private Label toLabel;
    private TabPage tabPage6;
    private Label label3;
    private Label label4;
    private Label label5;
    private LinkLabel linkLabel1;
    private Label label6;
    private GroupBox groupBox3;
    private TextBox keyBox;
    private Label keyLabel;
    private Button activateButton;
    private Label activationResultLabel;
    private GroupBox groupBox4;
    private Label label9;
    private TextBox fromDateBox;
    private Label label10;
    private TextBox toDateBox;
    private Label label11;
    private TextBox textBox4;
    private Label label12;
    private TextBox textBox5;
    private Label label13;
    private TextBox textBox6;
    private Label label14;
    private TextBox textBox7;
    private Label label15;
    private TextBox textBox8;
    private Label label16;
    private Label label17;
    private ComboBox comboBox7;
    private Label label18;
    private ComboBox comboBox8;
    private ComboBox comboBox9;
    private Label label19;
    private ListView listView;
    private TextBox databaseBox;
    internal LinkLabel helpLink;
    internal Label helpLabel;
    internal LinkLabel donateLink;
    internal Label donateLabel;
    internal PictureBox logoPicture;
    internal PictureBox bannerPicture;
    private Button button6;
    private ColumnHeader columnHeader1;
    private ColumnHeader columnHeader2;
    private ColumnHeader columnHeader3;
    private ColumnHeader columnHeader4;
    private ColumnHeader columnHeader5;
    private ToolStripMenuItem openDatabaseMenuItem;
    private ContextMenuStrip contextMenu;
    private ToolStripMenuItem menuItem3;
    private SaveFileDialog saveFileDialog;
    internal GroupBox outputGroup;
    internal TextBox outputBox;
    internal Label outputLabel;
    internal Label outputPathLabel;
    internal TextBox outputPathBox;
    internal Label outputNameLabel;
    internal TextBox outputNameBox;
    internal TextBox outputExtBox;
    internal Label outputExtLabel;
    internal TextBox outputFormatBox;
    internal GroupBox optionsGroup;
    internal Label optionsLabel;
    internal TextBox optionsBox;
    internal Label optionsHintLabel;
    internal Label timeLabel;
    internal TextBox timeBox;
    internal Label delayLabel;
    internal TextBox delayBox;
    internal Label retryLabel;
    internal Label retryBox;
    internal TextBox retryDelayBox;
    internal Label retryDelayLabel;
    internal Button applyButton;
    private Label label20;
    private ListBox logListBox;
    private TextBox textBox10;
    private Label label21;
    private Button button7;
    private ToolStripSeparator menuSeparator;
    private ToolStripMenuItem exitMenuItem;
    private ToolStripStatusLabel statusLabel;
    private ToolStripStatusLabel statusLabel2;
    private ToolStripStatusLabel statusLabel3;
    private OpenFileDialog openFileDialog;
    private TabPage tabPage7;
    private SplitContainer splitContainer;
    private TextBox textBox11;
    private Label label22;
    private Label label23;
    private TextBox textBox12;
    private PictureBox pictureBox1;
    private TextBox textBox13;
    private TextBox textBox14;
    private Label label24;
    private Label label25;
    private ColumnHeader columnHeader6;
    private ToolStripMenuItem menuItem5;
    private PictureBox pictureBox2;
    private ScpUploader uploader;
    private System.ComponentModel.IContainer components = null;
    private string statusText = string.Empty;
    private bool isUploading = false;
    private bool isCancelRequested = false;
    private bool isClosing = false;

    /// <summary>
    /// AppPaths is initialized before the uploader is built. All handlers are subscribed before
    /// Prepare runs.
    /// </summary>
    public MainForm() {
        InitializeComponent();
        AppPaths.Initialize();
        uploader = new ScpUploader(this);
        uploader.Subscribe(new ScpUploader.ProgressHandler(OnUploadProgress));
        uploader.Subscribe(new ScpUploader.CompletedHandler(OnUploadCompleted));
        uploader.Subscribe(new ScpUploader.ErrorHandler(OnUploadError));
        uploader.Subscribe(new ScpUploader.StartHandler(OnUploadStarted));
        uploader.Subscribe(new ScpUploader.CancelHandler(OnUploadCancelled));
        uploader.Subscribe(new FileTransferEvent(OnTransferStart));
        uploader.SubscribeTransferProgress(new FileTransferEvent(OnTransferProgress));
        uploader.SubscribeTransferEnd(new FileTransferEvent(OnTransferEnd));
        uploader.Subscribe(new ScpUploader.StatusHandler(OnStatusChanged));
        uploader.Prepare();
        ShowStatus(ResourceStrings.Get(-1918078588));
    }

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// statusText keeps a copy of the last text shown in the status bar.
    /// </summary>
    public void ShowStatus(string text) {
        statusText = text;
        statusLabel.Text = text;
    }

    public void OpenDatabase(string database) {
        databaseBox.Text = ManifestReader.FormatEntries() + Environment.NewLine + LocalizationTable.BuildReportText();
        tabControl.SelectedTab = databasePage;
        ShowStatus("Opened " + database);
    }

    private void AddLog(string line) {
        logListBox.Items.Add(line);
        // This keeps the newest line scrolled into view.
        logListBox.TopIndex = logListBox.Items.Count - 1;
    }

    private void OnUploadStarted() {
        AddLog("Sync started");
    }

    private void OnUploadProgress(string category, string message) {
        AddLog(category + ": " + message);
    }

    private void OnUploadCompleted(string title, string message) {
        AddLog(title + ": " + message);
        ShowStatus(message);
    }

    /// <summary>
    /// Errors are reported the same way as completion: logged and shown in the status bar.
    /// </summary>
    private void OnUploadError(string title, string message) {
        OnUploadCompleted(title, message);
    }

    private void OnUploadCancelled() {
        AddLog("Sync stopped");
    }

    private void OnStatusChanged(string status) {
        ShowStatus(status);
    }

    private void OnTransferStart(string src, string dst, long done, long total, string message) {
        // The bar is reset at the start of each file, so it shows per-file progress, not total
        // progress.
        progressBar.Value = 0;
        AddLog("Uploading " + Path.GetFileName(src) + " (" + total + " bytes)");
    }

    private void OnTransferProgress(string src, string dst, long done, long total, string message) {
        // The value is a whole percentage. For example, done 512 of total 2048 gives 25. A zero
        // total shows 100 instead of dividing by zero. done * 100 is computed in long before the
        // cast.
        progressBar.Value = total > 0 ? (int)(done * 100 / total) : 100;
    }

    private void OnTransferEnd(string src, string dst, long done, long total, string message) {
        progressBar.Value = 100;
    }

    private void OnPauseClick(object sender, EventArgs e) {
        // The button caption is the only record of the pause state. Changing the text "Pause" here
        // or in the designer breaks the toggle.
        if (pauseButton.Text == "Pause") {
            uploader.Pause();
            pauseButton.Text = "Resume";
        } else {
            uploader.Resume();
            pauseButton.Text = "Pause";
        }
    }

    private void OnExportRangeClick(object sender, EventArgs e) {
        DateTime from;
        DateTime to;
        // Both dates must parse, or nothing starts. TryParse follows the current culture, so it
        // may accept formats other than the hinted yyyy-MM-dd.
        if (!DateTime.TryParse(fromDateBox.Text, out from) || !DateTime.TryParse(toDateBox.Text, out to)) {
            ShowStatus("Type both dates as yyyy-MM-dd.");
            return;
        }
        // The button stays disabled until the worker ends. It is re-enabled whether or not the
        // export threw, because the catch swallows the exception.
        exportButton.Enabled = false;
        new Thread(delegate() {
            try {
                new ExportJob(uploader).ExportRange(new TimeWindow(0, from, to));
            } catch (Exception ex) {
                // The worker thread must not touch controls, so both the error report and the
                // re-enable are posted to the UI thread with BeginInvoke.
                BeginInvoke(new ScpUploader.ErrorHandler(OnUploadError), "Range export failed", ex.Message);
            }
            BeginInvoke(new MethodInvoker(delegate() { exportButton.Enabled = true; }));
        }).Start();
    }

    private void OnActivateClick(object sender, EventArgs e) {
        // After a successful activation, Prepare runs again, the same call the constructor makes.
        if (RegistrationManager.Activate(keyBox.Text.Trim())) {
            activationResultLabel.Text = "Activated.";
            uploader.Prepare();
        } else {
            activationResultLabel.Text = ResourceStrings.Get(-1918090068);
        }
    }

    private void OnOpenDatabaseClick(object sender, EventArgs e) {
        // The dialog is modal. LoginForm calls OpenDatabase back on this form only when the
        // password check succeeds.
        new LoginForm(this, AppSettings.DatabaseName).ShowDialog(this);
    }

    private void OnExitClick(object sender, EventArgs e) {
        Close();
    }

    private void OnFormClosing(object sender, FormClosingEventArgs e) {
        // The uploader is cancelled as soon as the form starts closing.
        uploader.Cancel();
    }
}
