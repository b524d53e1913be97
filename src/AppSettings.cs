using System;

internal sealed class AppSettings
{
    public static string ConnectionString;

    public AppSettings()
    { }

    public static string ServerName = ResourceStrings.Get(-1918075209);
    public static string DatabaseName = ResourceStrings.Get(-1918075245);
    public static string UserName = ResourceStrings.Get(-1918075238);
    public static string Port = ResourceStrings.Get(-1918075229);
    public static string TimeoutSeconds = ResourceStrings.Get(-1918079229);
    public static string Password = ResourceStrings.Get(-1918075182);
    public static string Engine = ResourceStrings.Get(-1918075197);
    public static string Version = ResourceStrings.Get(-1918075150);

    public static string SourceLabel = String.Empty;
    public static string SourceRevision = String.Empty;
    public static string ProductName = String.Empty;
    public static string ProductEdition = String.Empty;
}
