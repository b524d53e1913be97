/*
 * Runs the abstract DoWork on its own thread, steered by Start, Stop, Pause and Resume through the
 * shared State object. That object serves as both lock and monitor. Run holds the lock throughout
 * and releases it only inside Monitor.Wait, so DoWork runs under the lock. Control calls set flags
 * under the same lock and pulse to wake the loop. Stop must come after Start, since it joins
 * WorkerThread.
 */
using System;
using System.Threading;

internal abstract class PausableWorker
{
  protected String StatusMessage = ResourceStrings.Get(-1918090917);
  protected Thread WorkerThread = null;
  protected Boolean IsActive = false;
  protected WorkerState State = new WorkerState();
  protected Boolean IsCancelled = false;
  protected Int32 WaitTimeout = Timeout.Infinite;

  protected sealed class WorkerState
  {
    public Boolean ShouldRun = false;
    public Boolean IsPaused = false;
    public String LastMessage = String.Empty;
    public Object SyncRoot = null;
  }

  public void Start()
  {
    IsActive = true;
    lock (State)
    {
      State.ShouldRun = true;
      State.IsPaused = false;
      State.LastMessage = String.Empty;
    }
    WorkerThread = new Thread(Run);
    WorkerThread.Start();
  }

  public void Stop()
  {
    IsActive = false;
    lock (State)
    {
      State.ShouldRun = false;
      State.IsPaused = false;
      Monitor.Pulse(State);
    }
    // Blocks the caller until Run leaves its loop, including any DoWork in progress.
    WorkerThread.Join();
  }

  public void Pause()
  {
    if (IsActive)
    {
      IsActive = false;
      lock (State)
      {
        State.ShouldRun = true;
        State.IsPaused = true;
        Monitor.Pulse(State);
      }
    }
  }

  public void Resume()
  {
    if (!IsActive)
    {
      IsActive = true;
      lock (State)
      {
        State.ShouldRun = true;
        State.IsPaused = false;
        Monitor.Pulse(State);
      }
    }
  }

  private void Run()
  {
    lock (State)
    {
      while (true)
      {
        // With the default infinite timeout, a step runs only after a pulse wakes this wait while
        // ShouldRun is true and the worker is not paused.
        if (State.ShouldRun)
          Monitor.Wait(State, WaitTimeout);
        if (State.IsPaused)
          Monitor.Wait(State);

        if (State.ShouldRun)
          DoWork();
        else
          break;
      }
    }
  }

  protected abstract void DoWork();
}
