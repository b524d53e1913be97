using System;
using System.Collections.Generic;
using System.IO;
using System.Data;

using MySql.Data.MySqlClient;

internal sealed partial class ExportJob : DataServiceBase
{
    public ExportJob(ScpUploader uploader)
    {
        Uploader = uploader;
    }

    public void Execute()
    {
        RecordLine metadata;
        bool bEmpty;

        try
        {
            OpenConnection();
            metadata = LoadMetadata();
            DefaultValues.StartDate = metadata.ThirdField;
            DefaultValues.EndDate = metadata.FourthField;
            bEmpty = CountRecords(Convert.ToByte(metadata.SecondField)) <= 0;
            if (!bEmpty)
            {
                PrepareExport();

                ExportWithMetadata(metadata);
                CommitTransaction();

                Uploader.ReportResult(ResourceStrings.Get(-1918078760), ResourceStrings.Get(-1918089948));
            }
            else
            {
                Uploader.ReportResult(ResourceStrings.Get(-1918078760), ResourceStrings.Get(-1918089865));
            }
        }
        catch (Exception ex)
        {
            RollbackTransaction();
            Uploader.ReportResult(ResourceStrings.Get(-1918078735), ex.Message);
        }
        finally
        {
            CloseConnection();
            if (Uploader.IsConnected())
                Uploader.Disconnect();
        }
    }

    private void PrepareExport()
    {
        Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918089849));
        Uploader.ConnectToHost();
        Uploader.Disconnect();
        Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918089813) + Uploader.GetHostName() + ResourceStrings.Get(-1918089790));
    }

    private RecordLine LoadMetadata()
    {
        if (!FileLoader.IsLicensed())
            FileLoader.LoadFromSources();

        Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918089734));
        string response = FileLoader.ActivateKey(ResourceStrings.Get(-1918089722));
        RecordLine metadata = new RecordLine(response);
        if (metadata.HasMinimumLength)
        {
            if (!metadata.IsFlagged)
                throw new Exception(metadata.Body);

            Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918089716) + metadata.FirstField);
        }
        else
        {
            throw new Exception(ResourceStrings.Get(-1918089639));
        }
        return metadata;
    }

    private void ExportWithMetadata(RecordLine metadata)
    {
        CaptureRunInfo(metadata);

        string filename = FormatArchiveName();
        string exportFile = Path.Combine(AppPaths.GetTempFolder(), filename);

        ClearTempFolder();
        InitializeLog();
        ExportEachTable();

        CreateZipBackup(AppPaths.GetTempFolder(), exportFile);
        string archive = MoveToMonthlyFolder(AppPaths.GetSyncArchiveFolder(), exportFile);
        ulong recordId = RecordUpload(filename, archive, false);

        Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918089588));
        Uploader.UploadFile(archive);

        ImportWithRetry();

        string attachListName = filename + ResourceStrings.Get(-1918076389);
        string attachListFile = Path.Combine(AppPaths.GetTempFolder(), attachListName);

        StreamWriter sw = new StreamWriter(attachListFile, false);
        sw.WriteLine(ResourceStrings.Get(-1918076409));
        sw.Close();

        Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918089588));
        Uploader.UploadFile(attachListFile);

        Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918089553));
        VerifyLicense(metadata.FirstField, filename);
        DeleteRecord(recordId);

        ClearTempFolder();
    }

    private void CaptureRunInfo(RecordLine metadata)
    {
        RunInfo.TableName = metadata.Code;
        RunInfo.FileName = metadata.FirstField;
        RunInfo.ExportMode = Convert.ToByte(metadata.SecondField);
        RunInfo.ServerName = AppSettings.ServerName;
        RunInfo.DatabaseName = AppSettings.DatabaseName;
        RunInfo.UserName = AppSettings.UserName;
        AssignPartNumber();

        Command.CommandText = ResourceStrings.Get(-1918089531);
        RunInfo.ExportedAt = EmptyHolder.ToType<DateTime>(Command.ExecuteScalar());
    }

    public void ExportRange(TimeWindow window)
    {
        try
        {
            OpenConnection();
            DefaultValues.StartDate = window.StartTime.ToString(ResourceStrings.Get(-1918089478));
            DefaultValues.EndDate = window.EndTime.ToString(ResourceStrings.Get(-1918089478));
            ExportByMode();
            Uploader.ReportResult(ResourceStrings.Get(-1918078760), ResourceStrings.Get(-1918089948));
        }
        finally
        {
            CloseConnection();
        }
    }

    private void ExportByMode()
    {
        InitializeTableList();

        string filename = FormatArchiveName();
        string exportFile = Path.Combine(AppPaths.GetTempFolder(), filename);

        ClearTempFolder();
        InitializeLog();
        ExportEachTable();

        CreateZipBackup(AppPaths.GetTempFolder(), exportFile);
        string archive = MoveToMonthlyFolder(AppPaths.GetRangeArchiveFolder(), exportFile);
        RecordUpload(filename, archive, false);

        ClearTempFolder();
    }

    private void InitializeTableList()
    {
        RunInfo.TableName = ResourceStrings.Get(-1918089456);
        RunInfo.FileName = ResourceStrings.Get(-1918090443);
        RunInfo.ExportMode = ExportModeKind.Range();
        RunInfo.ServerName = AppSettings.ServerName;
        RunInfo.DatabaseName = AppSettings.DatabaseName;
        RunInfo.UserName = AppSettings.UserName;
        AssignPartNumber();

        Command.CommandText = ResourceStrings.Get(-1918089531);
        RunInfo.ExportedAt = EmptyHolder.ToType<DateTime>(Command.ExecuteScalar());

        TableRanges = new List<RangeParameter>();
        foreach (string column in TableNames)
        {
            TableRanges.Add(new RangeParameter(column));
        }
    }

    private void ExportEachTable()
    {
        for (int i = 0; i < TableRanges.Count; i++)
        {
            LogMessage(TableRanges[i].Name);
            ExportTable(i, TableRanges[i].Name);
        }

        WriteDailySummary();
        WriteItemSummary();
        WriteRunSummary();
        WriteLog();
    }

    private void ExportTable(int index, string tableName)
    {
        if (RunInfo.ExportMode == ExportModeKind.Single())
        {
            ExportTableOnDate(index, tableName);
        }
        else if (RunInfo.ExportMode == ExportModeKind.Range())
        {
            ExportTableInRange(index, tableName);
        }
        else if (RunInfo.ExportMode == ExportModeKind.Upper())
        {
            ExportTableUpToDate(index, tableName);
        }
    }

    private void ExportTableOnDate(int index, string tableName)
    {
        string columns = FindColumnList(tableName);
        string query = ResourceStrings.Get(-1918089442);
        if (tableName.Equals(ResourceStrings.Get(-1918089393)))
            query = string.Format(query, columns, tableName, DefaultValues.StartDate, ResourceStrings.Get(-1918089375));
        else
            query = string.Format(query, columns, tableName, DefaultValues.StartDate, ResourceStrings.Get(-1918076648));

        ExportQueryTable(index, tableName, query);
    }

    private void ExportTableUpToDate(int index, string tableName)
    {
        string columns = FindColumnList(tableName);
        string query = ResourceStrings.Get(-1918089265);
        if (tableName.Equals(ResourceStrings.Get(-1918089393)))
            query = string.Format(query, columns, tableName, DefaultValues.EndDate, ResourceStrings.Get(-1918089375));
        else
            query = string.Format(query, columns, tableName, DefaultValues.EndDate, ResourceStrings.Get(-1918076648));

        ExportQueryTable(index, tableName, query);
    }

    private void ExportQueryTable(int index, string tableName, string query)
    {
        Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918089201) + tableName);

        DataTable table = new DataTable();
        Adapter.SelectCommand.CommandText = query;
        Adapter.FillSchema(table, SchemaType.Source);

        string keyColumn = QueryKeyColumn(tableName);
        if (keyColumn != string.Empty)
            table.Columns[keyColumn].AutoIncrement = true;

        Adapter.Fill(table);

        if (keyColumn != string.Empty)
        {
            TableRanges[index].MinValue = EmptyHolder.ToType<long>(table.Compute(string.Format(ResourceStrings.Get(-1918089183), keyColumn), string.Empty));
            TableRanges[index].MaxValue = EmptyHolder.ToType<long>(table.Compute(string.Format(ResourceStrings.Get(-1918089134), keyColumn), string.Empty));
        }

        if (table.Rows.Count > 0)
        {
            table.TableName = tableName;
            ExportTable(table);
        }
    }

    private void WriteRunSummary()
    {
        Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918089149));

        DataTable summary = new DataTable();
        summary.TableName = ResourceStrings.Get(-1918089116);
        summary.Columns.Add(ResourceStrings.Get(-1918089067), Type.GetType(ResourceStrings.Get(-1918089084)));
        summary.Columns.Add(ResourceStrings.Get(-1918089032), Type.GetType(ResourceStrings.Get(-1918089084)));
        summary.Columns.Add(ResourceStrings.Get(-1918089041), Type.GetType(ResourceStrings.Get(-1918074912)));
        summary.Columns.Add(ResourceStrings.Get(-1918089004), Type.GetType(ResourceStrings.Get(-1918089084)));
        summary.Columns.Add(ResourceStrings.Get(-1918090236), Type.GetType(ResourceStrings.Get(-1918089084)));
        summary.Columns.Add(ResourceStrings.Get(-1918090163), Type.GetType(ResourceStrings.Get(-1918089084)));
        summary.Columns.Add(ResourceStrings.Get(-1918090120), Type.GetType(ResourceStrings.Get(-1918089084)));
        summary.Columns.Add(ResourceStrings.Get(-1918089013), Type.GetType(ResourceStrings.Get(-1918088976)));
        summary.Columns.Add(ResourceStrings.Get(-1918088982), Type.GetType(ResourceStrings.Get(-1918089084)));
        summary.Columns.Add(ResourceStrings.Get(-1918088940), Type.GetType(ResourceStrings.Get(-1918089084)));

        DataRow row = summary.NewRow();
        row[ResourceStrings.Get(-1918089067)] = RunInfo.Category;
        row[ResourceStrings.Get(-1918089032)] = RunInfo.TableName;
        row[ResourceStrings.Get(-1918089041)] = RunInfo.ExportMode;
        row[ResourceStrings.Get(-1918089004)] = RunInfo.FileName;
        row[ResourceStrings.Get(-1918090236)] = RunInfo.ServerName;
        row[ResourceStrings.Get(-1918090163)] = RunInfo.DatabaseName;
        row[ResourceStrings.Get(-1918090120)] = RunInfo.UserName;
        row[ResourceStrings.Get(-1918089013)] = RunInfo.ExportedAt;
        row[ResourceStrings.Get(-1918088982)] = RunInfo.PartName;
        row[ResourceStrings.Get(-1918088940)] = RunInfo.PartCount;
        summary.Rows.Add(row);

        string path = Path.Combine(AppPaths.GetTempFolder(), ResourceStrings.Get(-1918088954));
        summary.WriteXmlSchema(path);
        path = Path.Combine(AppPaths.GetTempFolder(), ResourceStrings.Get(-1918088900));
        summary.WriteXml(path, XmlWriteMode.IgnoreSchema);
    }

    private string BuildModeFilter()
    {
        string filter = string.Empty;
        if (RunInfo.ExportMode == ExportModeKind.Single())
        {
            filter = string.Format(ResourceStrings.Get(-1918088858), DefaultValues.StartDate);
        }
        else if (RunInfo.ExportMode == ExportModeKind.Range())
        {
            filter = string.Format(ResourceStrings.Get(-1918088827), DefaultValues.StartDate, DefaultValues.EndDate);
        }
        else if (RunInfo.ExportMode == ExportModeKind.Upper())
        {
            filter = string.Format(ResourceStrings.Get(-1918088796), DefaultValues.EndDate);
        }
        return filter;
    }

    private void WriteDailySummary()
    {
        Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918088876));
        string filter = BuildModeFilter();

        DataTable table = new DataTable();
        table.TableName = ResourceStrings.Get(-1918088742);
        table.Columns.Add(ResourceStrings.Get(-1918088760), typeof(int));
        table.Columns.Add(ResourceStrings.Get(-1918088709), typeof(int));
        table.Columns.Add(ResourceStrings.Get(-1918088729), typeof(string));
        table.Columns.Add(ResourceStrings.Get(-1918088686), typeof(string));
        table.Columns.Add(ResourceStrings.Get(-1918088702), typeof(int));
        table.Columns.Add(ResourceStrings.Get(-1918088691), typeof(int));

        Command.CommandText = ResourceStrings.Get(-1918088643) + filter;
        MySqlDataReader reader = Command.ExecuteReader();
        while (reader.Read())
        {
            DataRow row = table.NewRow();
            row[ResourceStrings.Get(-1918088760)] = EmptyHolder.ToType<int>(reader[ResourceStrings.Get(-1918088760)]);
            row[ResourceStrings.Get(-1918088709)] = EmptyHolder.ToType<int>(reader[ResourceStrings.Get(-1918088709)]);
            row[ResourceStrings.Get(-1918088729)] = EmptyHolder.ToType<string>(reader[ResourceStrings.Get(-1918088729)]);
            row[ResourceStrings.Get(-1918088686)] = EmptyHolder.ToType<string>(reader[ResourceStrings.Get(-1918088686)]);
            row[ResourceStrings.Get(-1918088702)] = EmptyHolder.ToType<int>(reader[ResourceStrings.Get(-1918088702)]);
            row[ResourceStrings.Get(-1918088691)] = EmptyHolder.ToType<int>(reader[ResourceStrings.Get(-1918088691)]);
            table.Rows.Add(row);
        }
        reader.Close();

        if (table.Rows.Count > 0)
        {
            string path = Path.Combine(AppPaths.GetTempFolder(), ResourceStrings.Get(-1918088628));
            table.WriteXmlSchema(path);
            path = Path.Combine(AppPaths.GetTempFolder(), ResourceStrings.Get(-1918088593));
            table.WriteXml(path, XmlWriteMode.IgnoreSchema);
        }
    }

    private void WriteItemSummary()
    {
        Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918088572));
        string filter = BuildModeFilter();

        DataTable table = new DataTable();
        table.TableName = ResourceStrings.Get(-1918088483);
        table.Columns.Add(ResourceStrings.Get(-1918088760), typeof(int));
        table.Columns.Add(ResourceStrings.Get(-1918088709), typeof(int));
        table.Columns.Add(ResourceStrings.Get(-1918088729), typeof(string));
        table.Columns.Add(ResourceStrings.Get(-1918088686), typeof(string));
        table.Columns.Add(ResourceStrings.Get(-1918088702), typeof(int));
        table.Columns.Add(ResourceStrings.Get(-1918088691), typeof(int));
        table.Columns.Add(ResourceStrings.Get(-1918088499), typeof(string));
        table.Columns.Add(ResourceStrings.Get(-1918088455), typeof(string));

        Command.CommandText = ResourceStrings.Get(-1918088475) + filter;
        MySqlDataReader reader = Command.ExecuteReader();
        while (reader.Read())
        {
            DataRow row = table.NewRow();
            row[ResourceStrings.Get(-1918088760)] = EmptyHolder.ToType<int>(reader[ResourceStrings.Get(-1918088760)]);
            row[ResourceStrings.Get(-1918088709)] = EmptyHolder.ToType<int>(reader[ResourceStrings.Get(-1918088709)]);
            row[ResourceStrings.Get(-1918088729)] = EmptyHolder.ToType<string>(reader[ResourceStrings.Get(-1918088729)]);
            row[ResourceStrings.Get(-1918088686)] = EmptyHolder.ToType<string>(reader[ResourceStrings.Get(-1918088686)]);
            row[ResourceStrings.Get(-1918088702)] = EmptyHolder.ToType<int>(reader[ResourceStrings.Get(-1918088702)]);
            row[ResourceStrings.Get(-1918088691)] = EmptyHolder.ToType<int>(reader[ResourceStrings.Get(-1918088691)]);
            row[ResourceStrings.Get(-1918088499)] = EmptyHolder.ToType<string>(reader[ResourceStrings.Get(-1918088499)]);
            row[ResourceStrings.Get(-1918088455)] = EmptyHolder.ToType<string>(reader[ResourceStrings.Get(-1918088455)]);
            table.Rows.Add(row);
        }
        reader.Close();

        if (table.Rows.Count > 0)
        {
            string path = Path.Combine(AppPaths.GetTempFolder(), ResourceStrings.Get(-1918088394));
            table.WriteXmlSchema(path);
            path = Path.Combine(AppPaths.GetTempFolder(), ResourceStrings.Get(-1918088365));
            table.WriteXml(path, XmlWriteMode.IgnoreSchema);
        }
    }

    private int CountRecords(byte mode)
    {
        int total = 0;
        TableRanges = new List<RangeParameter>();
        for (int i = 0; i < TableNames.Count; i++)
        {
            int count = CountRecordsFor(TableNames[i], mode);
            total += count;
            if (count > 0)
                TableRanges.Add(new RangeParameter(TableNames[i]));
        }

        total += CountRecordsFor(ResourceStrings.Get(-1918088374), mode);
        total += CountRecordsFor(ResourceStrings.Get(-1918088346), mode);
        return total;
    }

    private int CountRecordsFor(string tableName, byte mode)
    {
        int count = 0;
        if (mode == ExportModeKind.Single())
        {
            string query = ResourceStrings.Get(-1918088292);
            Command.CommandText = string.Format(query, tableName, DefaultValues.StartDate);
            count = EmptyHolder.ToType<int>(Command.ExecuteScalar());
        }
        else
        {
            count = 1;
        }
        return count;
    }

    private ulong RecordUpload(string filename, string archivePath, bool flag)
    {
        Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918088228));

        ulong recordId = 0;
        FileInfo info = new FileInfo(archivePath);
        long length = info.Length;
        string exportedAt = RunInfo.ExportedAt.ToString(ResourceStrings.Get(-1918089478));

        MySqlConnection conn = new MySqlConnection(AppPaths.GetConnectionString());
        conn.Open();

        string sql = ResourceStrings.Get(-1918088217);
        sql = string.Format(sql, RunInfo.FileName, RunInfo.ExportMode, exportedAt, filename, length);

        MySqlCommand cmd = new MySqlCommand();
        cmd.Connection = conn;
        cmd.CommandText = sql;
        cmd.ExecuteNonQuery();

        sql = ResourceStrings.Get(-1918088091);
        cmd.CommandText = sql;
        recordId = EmptyHolder.ToType<ulong>(cmd.ExecuteScalar());

        if (Convert.ToUInt64(RunInfo.PartCount) == 1)
        {
            sql = ResourceStrings.Get(-1918088057);
            sql = string.Format(sql, RunInfo.PartName, RunInfo.PartCount);
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }
        else
        {
            sql = ResourceStrings.Get(-1918087993);
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }

        conn.Close();
        return recordId;
    }

    private void DeleteRecord(ulong recordId)
    {
        MySqlConnection conn = new MySqlConnection(AppPaths.GetConnectionString());
        conn.Open();

        string sql = ResourceStrings.Get(-1918078635);
        sql = string.Format(sql, recordId);

        MySqlCommand cmd = new MySqlCommand();
        cmd.Connection = conn;
        cmd.CommandText = sql;
        cmd.ExecuteNonQuery();

        conn.Close();
    }

    private void ImportWithRetry()
    {
        int attempt = 0;
        bool done = false;

        while (attempt <= AppPaths.GetImportRetryCount() && !done)
        {
            try
            {
                Transaction = Connection.BeginTransaction(IsolationLevel.ReadCommitted);

                MySqlCommand cmd = new MySqlCommand();
                cmd.Connection = Connection;
                cmd.CommandTimeout = 3600;
                cmd.Transaction = Transaction;

                string sql = ResourceStrings.Get(-1918087919);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                sql = ResourceStrings.Get(-1918087885);
                for (int i = 0; i < TableRanges.Count; i++)
                {
                    string name = TableRanges[i].Name;
                    long minValue = TableRanges[i].MinValue;
                    long maxValue = TableRanges[i].MaxValue;

                    Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918087822) + name);
                    cmd.CommandText = string.Format(sql, name, minValue, maxValue);
                    cmd.ExecuteNonQuery();
                }

                sql = ResourceStrings.Get(-1918087826);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                sql = ResourceStrings.Get(-1918087725);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                sql = ResourceStrings.Get(-1918087662);
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                done = true;
            }
            catch (Exception ex)
            {
                Flags.LogError(ResourceStrings.Get(-1918087631), ex.Message, ex);
                attempt++;
                if (attempt <= AppPaths.GetImportRetryCount())
                {
                    RollbackTransaction();
                    Uploader.Log(ResourceStrings.Get(-1918078773), string.Concat(ResourceStrings.Get(-1918087641), attempt, ResourceStrings.Get(-1918087559)));
                }
                else
                {
                    Uploader.Log(ResourceStrings.Get(-1918078773), ResourceStrings.Get(-1918087584));
                    throw;
                }
            }
        }
    }

    private void InitializeLog()
    {
        LogTable = new DataTable();
        LogTable.TableName = ResourceStrings.Get(-1918087451);
        LogTable.Columns.Add(ResourceStrings.Get(-1918087403), typeof(string));
        LogTable.Columns.Add(ResourceStrings.Get(-1918075416), typeof(string));
        LogTable.Columns.Add(ResourceStrings.Get(-1918081607), typeof(string));
    }

    private void AddLogEntry(string first, string second, string third)
    {
        DataRow row = LogTable.NewRow();
        row[ResourceStrings.Get(-1918087403)] = first;
        row[ResourceStrings.Get(-1918075416)] = second;
        row[ResourceStrings.Get(-1918081607)] = third;
        LogTable.Rows.Add(row);
    }

    private void WriteLog()
    {
        if (LogTable == null)
            return;

        string path = Path.Combine(AppPaths.GetTempFolder(), ResourceStrings.Get(-1918087422));
        LogTable.WriteXmlSchema(path);
        path = Path.Combine(AppPaths.GetTempFolder(), ResourceStrings.Get(-1918087361));
        LogTable.WriteXml(path, XmlWriteMode.IgnoreSchema);
    }

    private void ClearTempFolder()
    {
        foreach (string file in Directory.GetFiles(AppPaths.GetTempFolder()))
            File.Delete(file);
    }

    private void ExportTable(DataTable table)
    {
        table.WriteXmlSchema(Path.Combine(AppPaths.GetTempFolder(), table.TableName + ".xsd"));
        table.WriteXml(Path.Combine(AppPaths.GetTempFolder(), table.TableName + ".xml"), XmlWriteMode.IgnoreSchema);
    }

    private void ExportTableInRange(int index, string tableName)
    {
        string query = "SELECT " + FindColumnList(tableName) + " FROM " + tableName + BuildModeFilter();
        ExportQueryTable(index, tableName, query);
    }
}
