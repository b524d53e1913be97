using System;

internal sealed class AppSettings
{
    public static string ConnectionString;

    public AppSettings()
    { }

    public static string ServerName = ResourceStrings.oo(-1918075209);
    public static string DatabaseName = ResourceStrings.oo(-1918075245);
    public static string UserName = ResourceStrings.oo(-1918075238);
    public static string Port = ResourceStrings.oo(-1918075229);
    public static string TimeoutSeconds = ResourceStrings.oo(-1918079229);
    public static string Password = ResourceStrings.oo(-1918075182);
    public static string Engine = ResourceStrings.oo(-1918075197);
    public static string Version = ResourceStrings.oo(-1918075150);

    public static string SourceLabel = String.Empty;
    public static string SourceRevision = String.Empty;
    public static string ProductName = String.Empty;
    public static string ProductEdition = String.Empty;
}
