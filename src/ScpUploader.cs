using System;
using System.IO;
using Tamir.SharpSsh;

internal sealed class ScpUploader : PausableWorker
{
  #region Delegates
  public delegate void ProgressHandler(String category, String message);
  public delegate void CompletedHandler(String title, String message);
  public delegate void ErrorHandler(String title, String message);
  public delegate void StartHandler();
  public delegate void CancelHandler();
  public delegate void StatusHandler(String status);
  #endregion

  #region Properties
  private MainForm form = null;
  private Scp scp = null;
  private ProgressHandler progress;
  private CompletedHandler completed;
  private ErrorHandler error;
  private StartHandler started;
  private CancelHandler cancelled;
  private StatusHandler status;
  private FileTransferEvent transferStart;
  private FileTransferEvent transferProgress;
  private FileTransferEvent transferEnd;
  #endregion

  public ScpUploader(MainForm form)
  {
    this.form = form;
  }

  #region Subscriptions
  public void Subscribe(ProgressHandler handler) { progress += handler; }
  public void Subscribe(CompletedHandler handler) { completed += handler; }
  public void Subscribe(ErrorHandler handler) { error += handler; }
  public void Subscribe(StartHandler handler) { started += handler; }
  public void Subscribe(CancelHandler handler) { cancelled += handler; }
  public void Subscribe(StatusHandler handler) { status += handler; }
  /// <summary>
  /// All three FileTransferEvent lists share one delegate type. That is why only the start list
  /// uses the Subscribe overload, and the others have their own method names.
  /// </summary>
  public void Subscribe(FileTransferEvent handler) { transferStart += handler; }
  public void SubscribeTransferProgress(FileTransferEvent handler) { transferProgress += handler; }
  public void SubscribeTransferEnd(FileTransferEvent handler) { transferEnd += handler; }
  #endregion

  #region Worker
  /// <summary>
  /// TimeoutSeconds becomes WaitTimeout in milliseconds: "3600" gives 3,600,000, so DoWork runs
  /// about once an hour. A non-numeric value throws and is reported as status. A running worker is
  /// stopped first so that only one thread exists.
  /// </summary>
  public void Prepare()
  {
    try
    {
      if (RegistrationManager.IsActivated())
      {
        RegistrationManager.LoadSettingsFromRegistry();
        WaitTimeout = Convert.ToInt32(AppSettings.TimeoutSeconds) * 1000;
        if (WorkerThread != null)
          Stop();
        Start();
      }
      else
        Raise(status, ResourceStrings.Get(-1918090187));
    }
    catch (Exception ex)
    {
      Raise(status, ex.Message);
    }
  }

  /// <summary>
  /// Stop joins the worker, so this blocks until a running DoWork returns.
  /// </summary>
  public void Cancel()
  {
    if (WorkerThread != null)
      Stop();
    Raise(cancelled);
  }

  /// <summary>
  /// Exceptions are reported and not rethrown, so the worker loop keeps going and the next cycle
  /// runs the export again.
  /// </summary>
  protected override void DoWork()
  {
    Raise(started);
    try
    {
      new ExportJob(this).Execute();
    }
    catch (Exception ex)
    {
      Raise(error, ResourceStrings.Get(-1918078735), ex.Message);
    }
  }
  #endregion

  #region Reports
  public void Log(String category, String message)
  {
    Raise(progress, category, message);
  }

  public void ReportResult(String title, String message)
  {
    // Only this one fixed title counts as completion. Every other title goes to the error
    // handlers.
    if (title == ResourceStrings.Get(-1918078760))
      Raise(completed, title, message);
    else
      Raise(error, title, message);
  }

  /// <summary>
  /// Off the form's thread, handlers are queued with BeginInvoke and run later on the UI thread,
  /// while the caller goes on. Otherwise they run at once. A null handler, meaning no subscribers,
  /// is skipped.
  /// </summary>
  private void Raise(Delegate handler, params Object[] args)
  {
    if (handler == null)
      return;
    if (form != null && form.InvokeRequired)
      form.BeginInvoke(handler, args);
    else
      handler.DynamicInvoke(args);
  }
  #endregion

  #region SCP
  public Boolean IsConnected()
  {
    return scp != null && scp.Connected;
  }

  public String GetHostName()
  {
    return AppPaths.DefaultHost;
  }

  public void ConnectToHost()
  {
    scp = new Scp(AppPaths.DefaultHost, AppPaths.DefaultUser);
    scp.AddIdentityFile(Path.Combine(AppPaths.GetEntryPath(), AppPaths.DefaultKeyFile));
    scp.Timeout = AppPaths.TimeoutMs;
    // Each connection makes a new Scp and attaches fresh handlers. Disconnect clears scp so that
    // IsConnected turns false.
    scp.OnTransferStart += delegate(String src, String dst, long done, long total, String msg) { Raise(transferStart, src, dst, done, total, msg); };
    scp.OnTransferProgress += delegate(String src, String dst, long done, long total, String msg) { Raise(transferProgress, src, dst, done, total, msg); };
    scp.OnTransferEnd += delegate(String src, String dst, long done, long total, String msg) { Raise(transferEnd, src, dst, done, total, msg); };
    scp.Connect(Convert.ToInt32(AppSettings.Port));
  }

  public void Disconnect()
  {
    if (scp != null)
      scp.Close();
    scp = null;
  }

  public void UploadFile(String path)
  {
    if (!IsConnected())
      ConnectToHost();
    // The remote path is joined with '/' rather than Path.Combine, which would use the local
    // separator.
    scp.Put(path, AppPaths.DefaultPath + "/" + Path.GetFileName(path));
  }
  #endregion
}
