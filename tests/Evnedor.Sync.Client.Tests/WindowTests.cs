using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

public class StartTests
{
    [Fact]
    public void WindowOpensWithDataFilesLoadedAndShowsReady()
    {
        using (MainForm form = new MainForm())
        {
            // Constructing the form, without showing it, already loads the data files and sets the
            // ready status.
            Assert.Equal(ResourceStrings.Get(-1918078588), Branch.Field<ToolStripStatusLabel>(form, "statusLabel").Text);
            Assert.Equal(new[] { "evnedor.sales", "evnedor.stock_moves" }, ManifestReader.GetEntries());
            Assert.Equal("Branch tables", AppSettings.SourceLabel);
            Assert.Equal("Branch edition", AppSettings.ProductEdition);
        }
    }

    [Fact]
    public void RangeExportTellsADateThatDoesNotParse()
    {
        using (MainForm form = new MainForm())
        {
            // Month 13 does not parse. The status explains the format, and the button stays
            // enabled for another try.
            Branch.Field<TextBox>(form, "fromDateBox").Text = "2026-13-40";
            Branch.Field<TextBox>(form, "toDateBox").Text = "2026-03-31";
            Branch.Click(form, "OnExportRangeClick");
            Assert.Equal("Type both dates as yyyy-MM-dd.", Branch.Field<ToolStripStatusLabel>(form, "statusLabel").Text);
            Assert.True(Branch.Field<Button>(form, "exportButton").Enabled);
        }
    }

    [Fact]
    public void WrongOrEmptyActivationKeyIsRefusedAndNothingIsWritten()
    {
        // false: no error if the key is already absent.
        Registry.CurrentUser.DeleteSubKeyTree(Branch.KeyPath, false);
        using (MainForm form = new MainForm())
        {
            // Both an empty key and a malformed one must be refused without creating the registry
            // key.
            foreach (string key in new[] { "", "A#B#C#D#E#F#G#H#I#J" })
            {
                Branch.Field<TextBox>(form, "keyBox").Text = key;
                Branch.Click(form, "OnActivateClick");
                Assert.Equal(ResourceStrings.Get(-1918090068), Branch.Field<Label>(form, "activationResultLabel").Text);
                Assert.Null(Registry.CurrentUser.OpenSubKey(Branch.KeyPath));
            }
        }
    }
}

public class SettingsTests : IClassFixture<Branch>
{
    [Fact]
    public void SettingsLoadFromTheRegistryAndAMissingValueFails()
    {
        // Cleared first so the assertions prove a fresh load rather than values left by another
        // test.
        AppSettings.Password = AppSettings.ServerName = null;
        RegistrationManager.LoadSettingsFromRegistry();
        Assert.Equal("brn01", AppSettings.ServerName);
        Assert.Equal("secret", AppSettings.Password);
        Assert.Equal(Branch.Db, AppPaths.GetConnectionString());

        // Opened writable so one required value can be removed; loading must then throw.
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Branch.KeyPath, true))
            key.DeleteValue(ResourceStrings.Get(-1918090085));
        Exception ex = Assert.Throws<Exception>(() => RegistrationManager.LoadSettingsFromRegistry());
        Assert.Equal(ResourceStrings.Get(-1918090187), ex.Message);
    }

    [Fact]
    public void AFileEncryptedAndDecryptedOverLongerFilesComesBackWhole()
    {
        string folder = Branch.Temp();
        string plain = Path.Combine(folder, "plain"), crypt = Path.Combine(folder, "crypt"), back = Path.Combine(folder, "back");
        File.WriteAllText(plain, "branch brn01");
        // The targets start longer than the output, so both steps must truncate rather than
        // overwrite in place.
        File.WriteAllBytes(crypt, new byte[1000]);
        File.WriteAllBytes(back, new byte[1000]);
        RijndaelCrypto.EncryptFile(plain, crypt);
        RijndaelCrypto.DecryptFile(crypt, back);
        Assert.Equal("branch brn01", File.ReadAllText(back));
    }
}

public class OpenDatabaseTests : IClassFixture<Branch>
{
    [Fact]
    public void WrongPasswordWarnsAndTheRightOneShowsManifestAndColumnMap()
    {
        // Stored as a SHA-256 hash, which is what the login compares against.
        Branch.Sql("INSERT INTO users (name, password) VALUES ('manager', SHA2('s3cret', 256))");
        MainForm form = new MainForm();
        form.Show();
        LoginForm login = new LoginForm(form, AppSettings.DatabaseName);
        login.Show();
        TextBox password = Branch.Field<TextBox>(login, "txtPassword");
        Label warning = Branch.Field<Label>(login, "lblWarning");

        // A blank password is ignored without showing the warning.
        password.Text = " ";
        Branch.Click(login, "btnSave_Click");
        Assert.False(warning.Visible);

        password.Text = "wrong";
        Branch.Click(login, "btnSave_Click");
        Assert.True(warning.Visible);

        password.Text = "s3cret";
        Branch.Click(login, "btnSave_Click");
        // The right password closes the login and fills the database box.
        Assert.True(login.IsDisposed);
        string shown = Branch.Field<TextBox>(form, "databaseBox").Text;
        // Entries are numbered from 1 with a two-space indent, and known columns are listed after
        // a colon.
        Assert.Contains("  2. evnedor.stock_moves", shown);
        Assert.Contains("  1. evnedor.sales: id, trans_date, receipt_no, amount", shown);
        form.Close();
    }
}
