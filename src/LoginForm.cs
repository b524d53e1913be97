/*
 * A fixed-size, centered dialog that checks a password before the main form opens a database. The
 * constructor keeps the MainForm and database name. On load, the title is replaced and focus goes
 * to the password box. Save trims and escapes the password and runs one scalar query over a new
 * MySQL connection. A count above zero closes the dialog and asks the main form to open the stored
 * database; anything else shows the red warning label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

public sealed class LoginForm : Form
{
  private IContainer components = null;

  #region Windows Form Designer generated code
  private System.Windows.Forms.TextBox txtDatabase;
  private System.Windows.Forms.Label lblDatabase;
  private System.Windows.Forms.Label lblPassword;
  private System.Windows.Forms.TextBox txtPassword;
  private System.Windows.Forms.Button btnSave;
  private System.Windows.Forms.Button btnCancel;
  private System.Windows.Forms.Label lblWarning;
  private void InitializeComponent()
  {
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
    this.txtDatabase = new System.Windows.Forms.TextBox();
    this.lblDatabase = new System.Windows.Forms.Label();
    this.lblPassword = new System.Windows.Forms.Label();
    this.txtPassword = new System.Windows.Forms.TextBox();
    this.btnSave = new System.Windows.Forms.Button();
    this.btnCancel = new System.Windows.Forms.Button();
    this.lblWarning = new System.Windows.Forms.Label();
    this.SuspendLayout();
    // 
    // txtDatabase
    // 
    this.txtDatabase.Location = new System.Drawing.Point(29, 31);
    this.txtDatabase.Name = ResourceStrings.Get(-1918075167);
    this.txtDatabase.ReadOnly = true;
    this.txtDatabase.Size = new System.Drawing.Size(221, 20);
    this.txtDatabase.TabIndex = 1;
    this.txtDatabase.Text = ResourceStrings.Get(-1918075156);
    // 
    // lblDatabase
    // 
    this.lblDatabase.AutoSize = true;
    this.lblDatabase.Location = new System.Drawing.Point(29, 15);
    this.lblDatabase.Name = ResourceStrings.Get(-1918082156);
    this.lblDatabase.Size = new System.Drawing.Size(56, 13);
    this.lblDatabase.TabIndex = 2;
    this.lblDatabase.Text = ResourceStrings.Get(-1918075107);
    // 
    // lblPassword
    // 
    this.lblPassword.AutoSize = true;
    this.lblPassword.Location = new System.Drawing.Point(29, 61);
    this.lblPassword.Name = ResourceStrings.Get(-1918080629);
    this.lblPassword.Size = new System.Drawing.Size(59, 13);
    this.lblPassword.TabIndex = 4;
    this.lblPassword.Text = ResourceStrings.Get(-1918075122);
    // 
    // txtPassword
    // 
    this.txtPassword.Location = new System.Drawing.Point(32, 77);
    this.txtPassword.Name = ResourceStrings.Get(-1918075075);
    this.txtPassword.PasswordChar = '?';
    this.txtPassword.Size = new System.Drawing.Size(218, 20);
    this.txtPassword.TabIndex = 3;
    this.txtPassword.Text = ResourceStrings.Get(-1918075182);
    // 
    // btnSave
    // 
    this.btnSave.Location = new System.Drawing.Point(60, 113);
    this.btnSave.Name = ResourceStrings.Get(-1918075092);
    this.btnSave.Size = new System.Drawing.Size(75, 23);
    this.btnSave.TabIndex = 5;
    this.btnSave.Text = ResourceStrings.Get(-1918075042);
    this.btnSave.UseVisualStyleBackColor = true;
    this.btnSave.Click += new System.EventHandler(btnSave_Click);
    // 
    // btnCancel
    // 
    this.btnCancel.Location = new System.Drawing.Point(141, 113);
    this.btnCancel.Name = ResourceStrings.Get(-1918075062);
    this.btnCancel.Size = new System.Drawing.Size(75, 23);
    this.btnCancel.TabIndex = 6;
    this.btnCancel.Text = ResourceStrings.Get(-1918075020);
    this.btnCancel.UseVisualStyleBackColor = true;
    this.btnCancel.Click += new System.EventHandler(btnCancel_Click);
    // 
    // lblWarning
    // 
    this.lblWarning.AutoSize = true;
    this.lblWarning.ForeColor = System.Drawing.Color.Red;
    this.lblWarning.Location = new System.Drawing.Point(58, 140);
    this.lblWarning.Name = ResourceStrings.Get(-1918080918);
    this.lblWarning.Size = new System.Drawing.Size(161, 13);
    this.lblWarning.TabIndex = 7;
    this.lblWarning.Text = ResourceStrings.Get(-1918075040);
    this.lblWarning.Visible = false;
    // 
    // LoginForm
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.ClientSize = new System.Drawing.Size(286, 162);
    this.Controls.Add(this.lblWarning);
    this.Controls.Add(this.btnCancel);
    this.Controls.Add(this.btnSave);
    this.Controls.Add(this.lblPassword);
    this.Controls.Add(this.txtPassword);
    this.Controls.Add(this.lblDatabase);
    this.Controls.Add(this.txtDatabase);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
    this.Icon = ((System.Drawing.Icon)(resources.GetObject(ResourceStrings.Get(-1918078936))));
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = ResourceStrings.Get(-1918074997);
    this.ShowInTaskbar = false;
    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
    this.Text = ResourceStrings.Get(-1918074997);
    this.Load += new System.EventHandler(LoginForm_Load);
    this.ResumeLayout(false);
    this.PerformLayout();
  }
  #endregion

  #region Properties/Fields
  private MainForm mainForm;
  private string database;
  #endregion

  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
      components.Dispose();
    base.Dispose(disposing);
  }

  public LoginForm(MainForm form, string database)
  {
    //
    // Required for Windows Form Designer support
    //
    InitializeComponent();

    //
    // Constructor Logic
    //
    mainForm = form;
    this.database = database;
  }

  #region Handlers
  private void LoginForm_Load(object sender, EventArgs e)
  {
    this.Text = ProductInfo.GetFullTitle();
    txtPassword.Focus();
  }

  private void btnCancel_Click(object sender, EventArgs e)
  {
    this.Close();
  }

  private void btnSave_Click(object sender, EventArgs e)
  {
    lblWarning.Visible = false;
    String passwd = txtPassword.Text.Trim();
    // A blank or whitespace-only entry returns without querying and without showing the warning.
    if (passwd.Length == 0)
      return;

    Boolean isok = false;
    MySqlConnection conn = null;
    try
    {
      conn = new MySqlConnection(AppPaths.GetConnectionString());
      conn.Open();
      String strsql = ResourceStrings.Get(-1918074949);
      strsql = String.Format(strsql, MySqlHelper.EscapeString(passwd));
      MySqlCommand cmd = new MySqlCommand(strsql, conn);
      // The scalar result is converted to int, so one matching row gives true and zero rows give
      // false.
      int count = EmptyHolder.ToType<int>(cmd.ExecuteScalar());
      isok = count > 0;
    }
    catch (Exception ex)
    {
      // isok stays false after an exception, so the finally block shows the warning again after
      // the message box closes.
      lblWarning.Visible = true;
      MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
    finally
    {
      if (conn != null)
        conn.Close();

      // The outcome is decided after the connection is closed, whether or not an exception
      // occurred.
      if (isok)
      {
        // The dialog closes first, then the main form opens the name stored by the constructor.
        this.Close();
        mainForm.OpenDatabase(database);
      }
      else
        lblWarning.Visible = true;
    }
  }
  #endregion
}
