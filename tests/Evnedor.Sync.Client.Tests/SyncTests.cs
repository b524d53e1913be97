using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using Tamir.SharpSsh;
using Xunit;

public class SyncTests : IClassFixture<Branch>, IDisposable
{
    /// <summary>
    /// Only the body of the refusal line is what the UI is expected to show.
    /// </summary>
    private static readonly string Refused = new RecordLine(LicenseServer.Refusal).Body;
    /// <summary>
    /// Each test gets its own listener; Dispose closes it and clears the licence setting so later
    /// tests start without one.
    /// </summary>
    private readonly HttpListener server = LicenseServer.Start(Branch.LicenceServer);

    public void Dispose()
    {
        server.Close();
        Branch.Licence(null);
    }

    private static void Seed()
    {
        Branch.Sql("DELETE FROM sales; DELETE FROM stock_moves; DELETE FROM uploads;" +
                   "INSERT INTO sales (trans_date, receipt_no, amount) VALUES ('2026-03-01', 'R1', 10), ('2026-03-01', 'R2', 20), ('2026-03-02', 'R3', 30);" +
                   "INSERT INTO stock_moves (trans_date, item_code, qty) VALUES ('2026-03-01', 'I1', 5)");
    }

    [Fact]
    public void AutomaticSyncPausesResumesAndShowsTheLicenceRefusal()
    {
        Seed();
        Branch.Licence(Branch.LicenceServer);
        MainForm form = new MainForm();
        form.Show();
        ListBox log = Branch.Field<ListBox>(form, "logListBox");
        Thread worker = Branch.Field<Thread>(Branch.Field<ScpUploader>(form, "uploader"), "WorkerThread");

        // The first click pauses the automatic sync; two seconds with an empty log show it really
        // held.
        Branch.Click(form, "OnPauseClick");
        Branch.Pump(() => log.Items.Count > 0, 2);
        Assert.Empty(log.Items);
        Branch.Click(form, "OnPauseClick");
        Assert.True(Branch.Pump(() => log.Items.Contains(ResourceStrings.Get(-1918078735) + ": " + Refused)));

        // The start message is logged before the licence answer comes back.
        Assert.Equal("Sync started", log.Items[0]);
        Assert.Equal(Refused, Branch.Field<ToolStripStatusLabel>(form, "statusLabel").Text);
        // A refused licence leaves nothing uploaded and no sale marked.
        Assert.Equal(0L, Convert.ToInt64(Branch.Sql("SELECT COUNT(*) FROM uploads")));
        Assert.Equal(0L, Convert.ToInt64(Branch.Sql("SELECT COUNT(*) FROM sales WHERE exported = 1")));
        form.Close();
        // Closing the form must also end the uploader's worker thread.
        Assert.False(worker.IsAlive);
    }

    [Fact]
    public void WithoutALicenceServerTheSyncSaysNoAnswer()
    {
        Branch.Licence(null);
        ScpUploader uploader = new ScpUploader(null);
        string error = null;
        uploader.Subscribe(new ScpUploader.ErrorHandler((title, message) => error = message));
        new ExportJob(uploader).Execute();
        Assert.Equal(ResourceStrings.Get(-1918089639), error);
    }

    [Fact]
    public void BehindTheLicenceCheckTheOrderIsExportedUploadedAndMarked()
    {
        Seed();
        Branch.Licence(Branch.LicenceServer);
        FileLoader.LoadFromSources();
        string remote = Branch.HeadOffice();
        ScpUploader uploader = new ScpUploader(null);
        ExportJob job = new ExportJob(uploader);
        // Code 200, then branch, mode 0, start date and end date; the third and fourth fields
        // become the export dates.
        RecordLine order = new RecordLine("200 BR01;0;2026-03-01;2026-03-01");
        DefaultValues.StartDate = order.ThirdField;
        DefaultValues.EndDate = order.FourthField;
        Branch.Call(job, "OpenConnection");
        Branch.Call(job, "CountRecords", ExportModeKind.Single());
        // Another session holds a sale until the import's first retry, which must then go through.
        MySqlConnection till = new MySqlConnection(Branch.Db);
        till.Open();
        new MySqlCommand("SELECT id FROM sales WHERE receipt_no = 'R1' FOR UPDATE", till, till.BeginTransaction()).ExecuteScalar();
        // A one-second lock wait makes the first attempt on the held row fail fast, so a retry is
        // needed.
        new MySqlCommand("SET SESSION innodb_lock_wait_timeout = 1", Branch.Field<MySqlConnection>(job, "Connection")).ExecuteNonQuery();
        // The progress message with this prefix closes the other session, which ends its
        // transaction and releases the lock before the retry.
        uploader.Subscribe(new ScpUploader.ProgressHandler((category, message) => { if (message.StartsWith(ResourceStrings.Get(-1918087641))) till.Close(); }));

        try
        {
            // The upload goes through before the licence refusal is thrown; called via reflection,
            // so the refusal arrives wrapped.
            TargetInvocationException ex = Assert.Throws<TargetInvocationException>(() => Branch.Call(job, "ExportWithMetadata", order));

            Assert.Equal(Refused, ex.InnerException.Message);
            string archive = Directory.GetFiles(remote, "*.zip").Single();
            // Regular exports carry no "range_" prefix.
            Assert.Matches("^brn01_cashier_[0-9a-z]{5}_0000001[.]zip$", Path.GetFileName(archive));
            Assert.True(File.Exists(archive + ".lst"));
            string folder = Branch.Temp();
            // A longer file already in place checks that extraction overwrites it completely
            // instead of leaving a tail.
            File.WriteAllText(Path.Combine(folder, "evnedor.sales.xml"), new string('x', 100000));
            Assert.True(ArchiveExtractor.ExtractArchive(archive, folder));
            DataTable sales = new DataTable();
            sales.ReadXmlSchema(Path.Combine(folder, "evnedor.sales.xsd"));
            sales.ReadXml(Path.Combine(folder, "evnedor.sales.xml"));
            // Only 1 March sales belong to this order; R3 on 2 March stays out.
            Assert.Equal(new object[] { "R1", "R2" }, sales.Rows.Cast<DataRow>().Select(r => r["receipt_no"]));
            MySqlConnection conn = Branch.Field<MySqlConnection>(job, "Connection");
            // The marks are read on the job's own connection, inside its still open transaction.
            Assert.Equal("R1,R2", new MySqlCommand("SELECT GROUP_CONCAT(receipt_no ORDER BY id) FROM sales WHERE exported = 1", conn).ExecuteScalar());
            Assert.Equal("I1", new MySqlCommand("SELECT GROUP_CONCAT(item_code) FROM stock_moves WHERE exported = 1", conn).ExecuteScalar());
        }
        finally
        {
            // Rolling back undoes the marks, yet the upload record checked below stays.
            Branch.Call(job, "RollbackTransaction");
            Branch.Call(job, "CloseConnection");
            uploader.Disconnect();
            till.Close();
        }
        Assert.Equal(1L, Convert.ToInt64(Branch.Sql("SELECT COUNT(*) FROM uploads WHERE branch = 'BR01' AND mode = 0")));
        Assert.Equal(0L, Convert.ToInt64(Branch.Sql("SELECT COUNT(*) FROM sales WHERE exported = 1")));
    }

    [Fact]
    public void StoppingRightAfterTheStartEndsTheWorkerAtOnce()
    {
        // Repeated because a stop that races the start does not always show up in a single run.
        for (int i = 0; i < 20; i++)
        {
            ScpUploader uploader = new ScpUploader(null);
            // A long wait timeout means the 2-second bound only holds if Stop wakes the worker
            // instead of letting it sleep the timeout out.
            typeof(PausableWorker).GetField("WaitTimeout", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(uploader, 5000);
            DateTime begun = DateTime.Now;
            uploader.Start();
            uploader.Stop();
            Assert.True(DateTime.Now - begun < TimeSpan.FromSeconds(2));
        }
    }

    [Fact]
    public void TheRequestFormSendsTheSameBodyEachTimeAndGetsEveryAnswer()
    {
        MultipartFormBuilder form = new MultipartFormBuilder();
        form.AddField("branch", "brn01");
        string body = null;
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(LicenseServer.Refusal, form.SendPost(Branch.LicenceServer));
            string sent = File.ReadAllText(ResourceStrings.Get(-1918091227));
            // Every send must write the same body, so the builder does not pile up parts across
            // repeated posts.
            Assert.Equal(body ?? sent, sent);
            body = sent;
        }
        Assert.Equal(LicenseServer.Refusal, form.SendGet(Branch.LicenceServer));
    }

    [Fact]
    public void RecordLineRules()
    {
        // Two characters padded with spaces stay below the minimum length.
        Assert.False(new RecordLine(" 20 ").HasMinimumLength);
        // Fields are trimmed: " 2 " reads as "2".
        RecordLine order = new RecordLine("201 BR01; 2 ;2026-03-01;2026-03-31");
        Assert.True(order.IsFlagged && order.IsValid);
        Assert.Equal("BR01|2|2026-03-01|2026-03-31", string.Join("|", order.FirstField, order.SecondField, order.ThirdField, order.FourthField));
        // "202" counts as flagged even without any fields.
        Assert.True(new RecordLine("202").IsFlagged);
        // Three fields are not enough for a valid line.
        Assert.False(new RecordLine("200 BR01;0;2026-03-01").IsValid);
        Assert.False(new RecordLine(LicenseServer.Refusal).IsFlagged);
    }
}

public class ScpTests
{
    [Fact]
    public void UploadArrivesWholeAndTheTransferEventsCarryNameAndSize()
    {
        string remote = Branch.HeadOffice();
        string file = Path.Combine(Branch.Temp(), "part.zip");
        byte[] data = new byte[300000];
        // A fixed seed keeps the 300000 bytes the same on every run.
        new Random(7).NextBytes(data);
        File.WriteAllBytes(file, data);
        ScpUploader uploader = new ScpUploader(null);
        string seen = "";
        long progress = 0;
        uploader.Subscribe(new FileTransferEvent((src, dst, done, total, msg) => seen += "start " + Path.GetFileName(src) + " " + total + ";"));
        uploader.SubscribeTransferProgress(new FileTransferEvent((src, dst, done, total, msg) => progress = done));
        uploader.SubscribeTransferEnd(new FileTransferEvent((src, dst, done, total, msg) => seen += "end " + Path.GetFileName(dst) + " " + done));

        uploader.UploadFile(file);
        uploader.Disconnect();

        Assert.Equal(data, File.ReadAllBytes(Path.Combine(remote, "part.zip")));
        // The start event reports the source name and total size; the end event reports the
        // destination name and bytes done.
        Assert.Equal("start part.zip 300000;end part.zip 300000", seen);
        Assert.Equal(300000, progress);
    }
}
