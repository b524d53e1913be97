using System.Diagnostics;
using System.IO;

internal sealed class AppPaths {
    public static string[] SupportedLanguages;
    public static string[] ExcludedFiles;

    public AppPaths() {
    }

    public static string DefaultHost = ResourceStrings.GetString(-1918076233);
    public static string DefaultUser = ResourceStrings.GetString(-1918076249);
    public static string DefaultKeyFile = ResourceStrings.GetString(-1918076244);
    public static string DefaultPath = ResourceStrings.GetString(-1918076194);
    public static string DefaultFileName = ResourceStrings.GetString(-1918076213);
    public static int TimeoutMs = 10000;

    private static string applicationDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
    private static string firstLocalFile = Path.Combine(applicationDirectory, ResourceStrings.GetString(-1918081607));
    private static string secondLocalFile = Path.Combine(applicationDirectory, ResourceStrings.GetString(-1918076167));
    private static string thirdLocalFile = Path.Combine(applicationDirectory, ResourceStrings.GetString(-1918076186));
    private static string fourthLocalFile = Path.Combine(applicationDirectory, ResourceStrings.GetString(-1918076140));

    public static string TempDirectory = ResourceStrings.GetString(-1918076149);
    public static string ExportDirectory = ResourceStrings.GetString(-1918076105);
}
