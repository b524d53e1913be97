using System;
using System.Windows.Forms;

internal sealed partial class FileLoader
{
    private static string licenseKey;

    public FileLoader()
    { }

    private static bool isLicensed = false;        

    public static bool IsLicensed()
    {
        return isLicensed;
    }

    public static string GetLicenseKey()
    {
        return licenseKey;
    }

    /// <summary>
    /// The trimmed file text becomes the target later passed to SendPost. If the file is absent,
    /// nothing changes, so isLicensed stays false and both activate methods return an empty string
    /// without sending anything.
    /// </summary>
    public static void LoadFromSources()
    {
        string file = System.IO.Path.Combine(AppPaths.GetEntryPath(), "license-server.txt");
        if (System.IO.File.Exists(file))
        {
            licenseKey = System.IO.File.ReadAllText(file).Trim();
            isLicensed = true;
        }
    }

    private static string RequestLicense(string strDynKey, string strKeyA, string strKeyB)
    {
        string cText = string.Empty;

        int xIndex = 0;
        int xMax = 3;
        bool crypted = false;

        // At most three attempts are made. The first two failures are swallowed and retried, and
        // the third rethrows its exception. So the result is either the server's reply or an
        // exception, never a silent empty string.
        while (xIndex < xMax && !crypted)
        {
            try
            {
                MultipartFormBuilder ct = new MultipartFormBuilder();
                ct.AddField(ResourceStrings.Get(-1918087149), AppSettings.ServerName);
                ct.AddField(ResourceStrings.Get(-1918087140), AppSettings.DatabaseName);
                ct.AddField(ResourceStrings.Get(-1918087153), AppSettings.UserName);
                ct.AddField(ResourceStrings.Get(-1918075182), AppSettings.Password);
                ct.AddField(ResourceStrings.Get(-1918087112), strDynKey);
                ct.AddField(ResourceStrings.Get(-1918087126), strKeyA);
                ct.AddField(ResourceStrings.Get(-1918087079), strKeyB);

                // Both callers check IsLicensed first, so licenseKey has been set by
                // LoadFromSources by this point.
                cText = ct.SendPost(FileLoader.GetLicenseKey());
                crypted = true;
            }
            catch (Exception)
            {
                xIndex++;
                if (xIndex >= xMax)
                    throw;
            }
        }

        return cText;
    }                

    public static string ActivateKey(string strDynKey)
    {
        if (IsLicensed())
        {
            return RequestLicense(strDynKey, string.Empty, string.Empty);
        }
        else
        {
            return string.Empty;
        }
    }

    public static string ActivateWithDetails(string strDynKey, string strKeyA, string strKeyB)
    {
        if (IsLicensed())
        {
            return RequestLicense(strDynKey, strKeyA, strKeyB);
        }
        else
        {
            return string.Empty;
        }
    }
}
