using System;

internal sealed class Flags {
    public Flags() {
    }

    private static bool isSet = false;

    /// <summary>
    /// A null ex prints only the message, followed by a newline.
    /// </summary>
    public static void LogError(string category, string message, Exception ex) {
        Console.Error.WriteLine(category + ": " + message + Environment.NewLine + ex);
    }
}
