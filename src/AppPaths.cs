using System.Diagnostics;
using System.IO;

internal sealed class AppPaths {
    public static string[] SupportedLanguages;
    public static string[] ExcludedFiles;

    public AppPaths() {
    }

    public static string DefaultHost = ResourceStrings.Get(-1918076233);
    public static string DefaultUser = ResourceStrings.Get(-1918076249);
    public static string DefaultKeyFile = ResourceStrings.Get(-1918076244);
    public static string DefaultPath = ResourceStrings.Get(-1918076194);
    public static string DefaultFileName = ResourceStrings.Get(-1918076213);
    public static int TimeoutMs = 10000;

    private static string applicationDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
    private static string firstLocalFile = Path.Combine(applicationDirectory, ResourceStrings.Get(-1918081607));
    private static string secondLocalFile = Path.Combine(applicationDirectory, ResourceStrings.Get(-1918076167));
    private static string thirdLocalFile = Path.Combine(applicationDirectory, ResourceStrings.Get(-1918076186));
    private static string fourthLocalFile = Path.Combine(applicationDirectory, ResourceStrings.Get(-1918076140));

    public static string TempDirectory = ResourceStrings.Get(-1918076149);
    public static string ExportDirectory = ResourceStrings.Get(-1918076105);

    public static void Initialize() {
        Directory.CreateDirectory(GetTempFolder());
        using (Stream stream = File.OpenRead(Path.Combine(GetEntryPath(), "manifest.xml"))) {
            ManifestReader.LoadManifest(stream);
        }
        using (Stream stream = File.OpenRead(Path.Combine(GetEntryPath(), "columns.xml"))) {
            LocalizationTable.LoadTableFromStream(stream);
        }
    }

    public static string GetEntryPath() {
        return System.AppDomain.CurrentDomain.BaseDirectory;
    }

    public static string GetDesktopDir() {
        return System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
    }

    public static string GetConnectionString() {
        return AppSettings.ConnectionString;
    }

    public static string GetTempFolder() {
        return Path.Combine(GetEntryPath(), TempDirectory);
    }

    public static string GetSyncArchiveFolder() {
        return Path.Combine(GetEntryPath(), ExportDirectory, "sync");
    }

    public static string GetRangeArchiveFolder() {
        return Path.Combine(GetEntryPath(), ExportDirectory, "range");
    }

    public static string GetCategory() {
        return "branch";
    }

    public static int GetImportRetryCount() {
        return 3;
    }
}
