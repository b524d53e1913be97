using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

public class RangeExportTests : IClassFixture<Branch>
{
    private static DataTable Read(string folder, string name)
    {
        DataTable table = new DataTable();
        table.ReadXmlSchema(Path.Combine(folder, name + ".xsd"));
        table.ReadXml(Path.Combine(folder, name + ".xml"));
        return table;
    }

    private static string[] Column(DataTable table, string column)
    {
        return table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray();
    }

    [Fact]
    public void RangeExportArchivesTheRangeRecordsTheUploadAndAdvancesTheCounter()
    {
        // The seed rows straddle March on purpose: R0 (28 Feb) and R3 (1 Apr), stock move I2 (May)
        // and summary 'bob' (June) sit just outside the window, so only R1, R2, I1 and 'ann' may
        // reach the archive.
        Branch.Sql("DELETE FROM daily_summary; INSERT INTO sales (trans_date, receipt_no, amount) VALUES ('2026-02-28', 'R0', 5), ('2026-03-01', 'R1', 10), ('2026-03-31', 'R2', 20), ('2026-04-01', 'R3', 30);" +
                   "INSERT INTO stock_moves (trans_date, item_code, qty) VALUES ('2026-03-10', 'I1', 5), ('2026-05-01', 'I2', 6);" +
                   "INSERT INTO daily_summary (trans_date, shift_no, cashier, transactions, items) VALUES ('2026-03-02', 1, 'ann', 3, 4), ('2026-06-01', 2, 'bob', 1, 1)");
        // Emptied first so the Single() lookup below finds only this run's archive.
        if (Directory.Exists(AppPaths.GetRangeArchiveFolder()))
            Directory.Delete(AppPaths.GetRangeArchiveFolder(), true);
        // Two pooled connections are all a range export holds at once.
        AppSettings.ConnectionString = Branch.Db + ";Max Pool Size=2";
        ScpUploader uploader = new ScpUploader(null);
        string result = null;
        uploader.Subscribe(new ScpUploader.CompletedHandler((title, message) => result = message));
        // Both ends count: R1 on 1 March and R2 on 31 March are both expected.
        TimeWindow march = new TimeWindow(0, new DateTime(2026, 3, 1), new DateTime(2026, 3, 31));

        new ExportJob(uploader).ExportRange(march);

        Assert.Equal(ResourceStrings.Get(-1918089948), result);
        string archive = Directory.GetFiles(AppPaths.GetRangeArchiveFolder(), "*.zip", SearchOption.AllDirectories).Single();
        string name = Path.GetFileName(archive);
        // The counter is zero-padded to seven digits, and the first range export of an empty
        // counter is number 1.
        Assert.Matches("^range_brn01_cashier_[0-9a-z]{5}_0000001[.]zip$", name);
        string folder = Branch.Temp();
        Assert.True(ArchiveExtractor.ExtractArchive(archive, folder));
        Assert.Equal(new[] { "R1", "R2" }, Column(Read(folder, "evnedor.sales"), "receipt_no"));
        Assert.Equal(new[] { "I1" }, Column(Read(folder, "evnedor.stock_moves"), "item_code"));
        Assert.Equal(new[] { "ann" }, Column(Read(folder, "daily_summary"), "cashier"));
        Assert.False(File.Exists(Path.Combine(folder, "item_summary.xml")));
        DataRow summary = Read(folder, "run_summary").Rows[0];
        Assert.Equal("manual|range|1|brn01|0000001", string.Join("|", summary["TableName"], summary["FileName"], summary["ExportMode"], summary["Server"], summary["PartCount"]));
        Assert.Equal(1L, Convert.ToInt64(Branch.Sql("SELECT COUNT(*) FROM uploads WHERE branch = 'range' AND mode = 1 AND file_name = '" + name + "' AND file_size = " + new FileInfo(archive).Length)));
        Assert.Equal(1L, Convert.ToInt64(Branch.Sql("SELECT last_number FROM export_counter")));
        // A range export leaves sales unmarked, so running the same window again picks up the same
        // rows.
        Assert.Equal(0L, Convert.ToInt64(Branch.Sql("SELECT COUNT(*) FROM sales WHERE exported = 1")));

        // A repeat of the same window takes the next counter number and writes a second archive
        // rather than replacing the first.
        new ExportJob(uploader).ExportRange(march);

        Assert.Equal(2L, Convert.ToInt64(Branch.Sql("SELECT last_number FROM export_counter")));
        Assert.Single(Directory.GetFiles(AppPaths.GetRangeArchiveFolder(), name.Replace("0000001", "0000002"), SearchOption.AllDirectories));
        AppSettings.ConnectionString = Branch.Db;
    }

    [Fact]
    public void ATableWithoutAnAutoIncrementKeyIsExportedWhole()
    {
        // export_counter has no auto-increment key, so this row must come out through the
        // whole-table path.
        Branch.Sql("INSERT INTO export_counter (part_name, last_number) VALUES ('abcde', 4)");
        ExportJob job = new ExportJob(new ScpUploader(null));
        Branch.Call(job, "OpenConnection");
        Branch.Call(job, "InitializeTableList");
        Branch.Call(job, "ClearTempFolder");
        Branch.Call(job, "ExportQueryTable", 0, "evnedor.export_counter", "SELECT * FROM evnedor.export_counter");
        Branch.Call(job, "CloseConnection");
        // Removed before the assertion; the file still holds the row, which shows the export read
        // the table as it was.
        Branch.Sql("DELETE FROM export_counter");
        Assert.Equal(new[] { "abcde" }, Column(Read(AppPaths.GetTempFolder(), "evnedor.export_counter"), "part_name"));
    }

    [Fact]
    public void SummaryFilterFollowsTheExportMode()
    {
        Branch.Sql("DELETE FROM daily_summary; INSERT INTO daily_summary (trans_date, shift_no, cashier, transactions, items) VALUES " +
                   "('2026-01-05', 1, 'a', 1, 1), ('2026-03-02', 2, 'b', 1, 1), ('2026-03-20', 3, 'c', 1, 1), ('2026-06-01', 4, 'd', 1, 1)");
        ExportJob job = new ExportJob(new ScpUploader(null));
        Branch.Call(job, "OpenConnection");
        DefaultValues.StartDate = "2026-03-02";
        DefaultValues.EndDate = "2026-03-31";
        // Indexed by the mode byte, so the three kinds must be 0, 1 and 2. Single keeps only the
        // start date ('b'), Range keeps start to end ('b','c'), and Upper keeps everything up to
        // the end date ('a','b','c'). 'd' in June is always out.
        string[] expected = { "b", "bc", "abc" };
        foreach (byte mode in new[] { ExportModeKind.Single(), ExportModeKind.Range(), ExportModeKind.Upper() })
        {
            Branch.Field<ExportItem>(job, "RunInfo").ExportMode = mode;
            Branch.Call(job, "ClearTempFolder");
            Branch.Call(job, "WriteDailySummary");
            Assert.Equal(expected[mode], string.Concat(Column(Read(AppPaths.GetTempFolder(), "daily_summary"), "cashier")));
        }
        Branch.Call(job, "CloseConnection");
    }

    [Fact]
    public void ColumnMapAndManifestRejectBadInput()
    {
        // The message is the given name followed by a resource suffix. A bare name and an unknown
        // qualified name get different suffixes.
        Assert.Equal("sales" + ResourceStrings.Get(-1918075563), Assert.Throws<Exception>(() => LocalizationTable.FindValue("sales")).Message);
        Assert.Equal("evnedor.nothing" + ResourceStrings.Get(-1918075491), Assert.Throws<Exception>(() => LocalizationTable.FindValue("evnedor.nothing")).Message);

        // A manifest with a schema but no rows must be rejected.
        DataTable empty = new DataTable("Manifest");
        empty.Columns.Add("Entry");
        MemoryStream stream = new MemoryStream();
        empty.WriteXml(stream, XmlWriteMode.WriteSchema);
        // Rewound so LoadManifest reads from the start of what was just written.
        stream.Position = 0;
        Assert.Equal(ResourceStrings.Get(-1918087309), Assert.Throws<Exception>(() => ManifestReader.LoadManifest(stream)).Message);
    }
}
