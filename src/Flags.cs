using System;

internal sealed class Flags {
    public Flags() {
    }

    private static bool isSet = false;

    public static void LogError(string category, string message, Exception ex) {
        Console.Error.WriteLine(category + ": " + message + Environment.NewLine + ex);
    }

    public static void ih(string category, string message, Exception ex) {
        LogError(category, message, ex);
    }
}
