internal sealed class DefaultCodes {
    public DefaultCodes() {
    }

    private static int defaultCode = 129;

    public static void SaveAs(string zip, string file) {
        System.IO.File.Copy(zip, file, true);
    }
}
