using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using MySql.Data.MySqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Tests begin behind activation: this fixture writes the registry values that activation writes
// (encrypted, the password split as Activate splits it), loads them and the data files, and
// removes them after. No activation key is made.
public sealed class Branch : IDisposable
{
    public const string Db = "Server=localhost;Database=evnedor;Uid=evnedor;Pwd=evnedor;SslMode=None";
    public const string LicenceServer = "http://127.0.0.1:18085/";
    public static readonly string KeyPath = ResourceStrings.Get(-1918090259);

    public Branch()
    {
        RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath);
        // The order matches ids. "3600" is the timeout in seconds, "1.0" loads into Version and
        // "InnoDB" loads into Engine.
        string[] values = { "3600", "brn01", "evnedor", "cashier", "1.0", "InnoDB", Db };
        int[] ids = { -1918090176, -1918090236, -1918090163, -1918090120, -1918090085, -1918090135, -1918090107 };
        for (int i = 0; i < ids.Length; i++)
            key.SetValue(ResourceStrings.Get(ids[i]), RijndaelCrypto.EncryptText(values[i]));
        string password = "secret";
        key.SetValue(ResourceStrings.Get(-1918090053), password.Length);
        for (int i = 0; i < password.Length; i++)
            key.SetValue(ResourceStrings.Get(-1918090073) + i,
                RijndaelCrypto.EncryptText(RandomCodeGenerator.RandomAlphanumeric(password.Length).Remove(i, 1).Insert(i, password.Substring(i, 1))));
        key.Close();
        RegistrationManager.LoadSettingsFromRegistry();
        AppPaths.Initialize();
        // Every table is emptied, users included, so each test starts with no data.
        Sql("DELETE FROM sales; DELETE FROM stock_moves; DELETE FROM daily_summary; DELETE FROM item_summary;" +
            "DELETE FROM uploads; DELETE FROM export_counter; DELETE FROM users");
    }

    public void Dispose()
    {
        // Passing false means a key that is already gone does not throw.
        Registry.CurrentUser.DeleteSubKeyTree(KeyPath, false);
    }

    public static object Sql(string sql)
    {
        using (MySqlConnection conn = new MySqlConnection(Db))
        {
            conn.Open();
            // ExecuteScalar returns only the first column of the first row, or null when there are
            // no rows.
            return new MySqlCommand(sql, conn).ExecuteScalar();
        }
    }

    // Points the licence server file beside the program at the stand-in, or removes it (null).
    public static void Licence(string url)
    {
        string file = Path.Combine(AppPaths.GetEntryPath(), "license-server.txt");
        if (url == null)
            File.Delete(file);
        else
            File.WriteAllText(file, url);
        // The field name must match the private static field in FileLoader. Otherwise GetField
        // returns null and SetValue throws.
        typeof(FileLoader).GetField("isLicensed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    // Points the SCP settings at the test sshd (tests/run.sh) and returns a fresh remote folder.
    public static string HeadOffice()
    {
        AppSettings.Port = Environment.GetEnvironmentVariable("EVNEDOR_SSH_PORT") ?? "2222";
        // If EVNEDOR_SSH_KEY is unset, the key file is null and connecting fails.
        AppPaths.DefaultKeyFile = Environment.GetEnvironmentVariable("EVNEDOR_SSH_KEY");
        AppPaths.DefaultUser = Environment.UserName;
        AppPaths.DefaultPath = Temp();
        return AppPaths.DefaultPath;
    }

    public static string Temp()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static T Field<T>(object target, string name)
    {
        // Only non-public instance fields are found. A wrong name gives null and this throws.
        return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    public static object Call(object target, string name, params object[] args)
    {
        return target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
    }

    public static void Click(Form form, string handler)
    {
        // A null sender and EventArgs.Empty are passed, as a click handler with the (object,
        // EventArgs) signature expects.
        Call(form, handler, null, EventArgs.Empty);
    }

    // Runs the window's message loop until the condition holds or the seconds pass.
    public static bool Pump(Func<bool> condition, double seconds = 60)
    {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!condition() && DateTime.Now < end)
        {
            // DoEvents lets the handlers that ScpUploader queued with BeginInvoke run on this
            // thread.
            Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
        // The condition is checked once more, so a condition met just at the deadline still
        // counts.
        return condition();
    }
}
