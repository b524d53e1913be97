using System;

internal sealed class TimeWindow {
    /// <summary>
    /// Public mutable fields, so any holder can change a window after construction.
    /// </summary>
    public int Index;
    public DateTime StartTime;
    public DateTime EndTime;

    public TimeWindow(int index, DateTime startTime, DateTime endTime) {
        Index = index;
        StartTime = startTime;
        EndTime = endTime;
    }
}
