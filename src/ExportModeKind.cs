using System;

/// <summary>
/// Byte codes 0, 1 and 2 identify the three export modes.
/// </summary>
internal sealed class ExportModeKind
{
    public static byte Single()
    {
        return 0;
    }

    public static byte Range()
    {
        return 1;
    }

    public static byte Upper()
    {
        return 2;
    }
}
