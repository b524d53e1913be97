using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using MySql.Data.MySqlClient;

internal class DataServiceBase
{
  #region Data
  protected sealed class RangeParameter
  {
    public String Name = null;
    public Int64 MinValue = 0;
    public Int64 MaxValue = int.MaxValue;

    public RangeParameter(String name)
    {
      Name = name;
    }
  }
  #endregion

  #region Protected methodes
  protected void LogMessage(String info)
  {
  }

  private void ReportError(String warning)
  {
  }

  protected String QueryKeyColumn(String tableName)
  {
    String value = String.Empty;
    String strsql = ResourceStrings.Get(-1918090575);

    Command.CommandText = String.Format(strsql, MySqlHelper.EscapeString(tableName));
    MySqlDataReader r = Command.ExecuteReader();
    if (r.Read())
      value = EmptyHolder.ToType<String>(r[ResourceStrings.Get(-1918090546)]);
    r.Close();
    return value;
  }

  protected String FindColumnList(String tableName)
  {
    return LocalizationTable.FindValue(tableName);
  }

  protected void CreateZipBackup(String folder, String file)
  {
    Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918090502));

    String zippath = Path.Combine(folder, ResourceStrings.Get(-1918090472));
    FileStream fs = File.Create(zippath);
    ZipOutputStream zs = new ZipOutputStream(fs);
    zs.SetLevel(9);

    DirectoryInfo di = new DirectoryInfo(folder);
    FileInfo[] fileinfo = di.GetFiles(ResourceStrings.Get(-1918090487));

    byte[] buffer = new byte[4096];
    foreach (FileInfo f in fileinfo)
    {
      ZipEntry entry = new ZipEntry(f.Name);
      entry.DateTime = DateTime.Now;
      zs.PutNextEntry(entry);
      FileStream fis = File.OpenRead(f.FullName);
      int len;
      do
      {
        len = fis.Read(buffer, 0, buffer.Length);
        zs.Write(buffer, 0, len);
      }
      while (len > 0);
      fis.Close();
    }
    zs.Finish();
    zs.Close();
    fs.Close();

    DefaultCodes.SaveAs(zippath, file);
  }

  protected String FormatArchiveName()
  {
    String name = null;
    if (RunInfo.FileName == ResourceStrings.Get(-1918090443))
      name = ResourceStrings.Get(-1918090460);
    else
      name = ResourceStrings.Get(-1918090423);
    name = String.Format(name, RunInfo.ServerName, RunInfo.UserName, RunInfo.PartName, RunInfo.PartCount);
    return name.ToLower();
  }

  protected String MoveToMonthlyFolder(String folder, String file)
  {
    String month = RunInfo.ExportedAt.Year.ToString() + RunInfo.ExportedAt.Month;
    folder = Path.Combine(folder, month);
    DirectoryInfo di = new DirectoryInfo(folder);
    if (!di.Exists)
      di.Create();
    string backup = Path.Combine(folder, Path.GetFileName(file));
    if (File.Exists(backup))
      File.Delete(backup);
    File.Move(file, backup);
    return backup;
  }

  protected void OpenConnection()
  {
    Connection = new MySqlConnection(AppPaths.GetConnectionString());
    Connection.Open();
    Command = new MySqlCommand();
    Command.Connection = Connection;
    Adapter = new MySqlDataAdapter();
    Adapter.SelectCommand = new MySqlCommand();
    Adapter.SelectCommand.Connection = Connection;
  }

  protected void CloseConnection()
  {
    if (Connection != null)
    {
      Connection.Close();
      Connection = null;
      Transaction = null;
      Adapter = null;
      Command = null;
    }
  }

  protected void CommitTransaction()
  {
    if (Transaction != null)
      Transaction.Commit();
  }

  protected void RollbackTransaction()
  {
    if (Transaction != null)
      Transaction.Rollback();
  }

  protected void VerifyLicense(String grid, String file)
  {
    try
    {
      String uri = FileLoader.ActivateWithDetails(ResourceStrings.Get(-1918090386), grid, file);
      RecordLine js = new RecordLine(uri);
      if (js.HasMinimumLength)
      {
        if (!js.IsFlagged)
          throw new System.Exception(js.Body);
      }
      else
        throw new System.Exception(ResourceStrings.Get(-1918090348));
    }
    catch (Exception ex)
    {
      Flags.LogError(ResourceStrings.Get(-1918078773), ex.Message, ex);
      throw ex;
    }
  }

  protected void AssignPartNumber()
  {
    MySqlConnection conn = new MySqlConnection(AppPaths.GetConnectionString());
    conn.Open();
    MySqlCommand cmd = new MySqlCommand();
    cmd.Connection = conn;
    cmd.CommandText = ResourceStrings.Get(-1918090331);
    MySqlDataReader reader = cmd.ExecuteReader();
    if (reader.Read())
    {
      Int64 last = 1 + EmptyHolder.ToType<Int64>(reader[ResourceStrings.Get(-1918090253)]);
      String slast = System.Convert.ToString(last);
      RunInfo.PartName = EmptyHolder.ToType<String>(reader[ResourceStrings.Get(-1918090245)]);
      RunInfo.PartCount = slast.PadLeft(7, '0');
      reader.Close();
    }
    else
    {
      reader.Close();
      RunInfo.PartName = RandomCodeGenerator.RandomAlphanumeric(5);
      RunInfo.PartCount = ResourceStrings.Get(-1918090269);
    }
    conn.Close();
  }
  #endregion

  #region Properties
  protected MySqlConnection Connection = null;
  protected MySqlCommand Command = null;
  protected MySqlDataAdapter Adapter = null;
  protected MySqlTransaction Transaction = null;
  protected ScpUploader Uploader = null;
  protected ExportItem RunInfo = null;
  protected List<String> TableNames = null;
  protected List<RangeParameter> TableRanges = null;
  protected DataTable LogTable = null;
  #endregion

  #region Constructor
  public DataServiceBase()
  {
    TableNames = ManifestReader.GetEntries();
    RunInfo = new ExportItem();
  }
  #endregion
}
