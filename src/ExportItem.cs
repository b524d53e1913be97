using System;

internal sealed class ExportItem
{
    public string TableName;
    public string FileName;
    public DateTime ExportedAt;
    public string Category = AppPaths.GetCategory();
    public byte ExportMode = 0;
    public string ServerName = ResourceStrings.Get(-1918075291);
    public string DatabaseName = ResourceStrings.Get(-1918075245);
    public string UserName = ResourceStrings.Get(-1918075238);
    public string PartName = String.Empty;
    public string PartCount = String.Empty;
}
