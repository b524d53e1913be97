using System.IO;

internal sealed class FileStamper {
    /// <summary>
    /// The parent folder is created first. Any existing file is overwritten with the stamp as
    /// decimal text.
    /// </summary>
    public static void ApplyStamp(string file, int stamp) {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, stamp.ToString());
    }
}
