using System;

internal sealed class ExportItem
{
    public string TableName;
    public string FileName;
    public DateTime ExportedAt;
    public string Category = AppPaths.GetCategory();
    public byte ExportMode = 0;
    public string CharacterSet = ResourceStrings.Get(-1918075291);
    public string Collation = ResourceStrings.Get(-1918075245);
    public string StorageEngine = ResourceStrings.Get(-1918075238);
    public string PartName = String.Empty;
    public string PartCount = String.Empty;
}
