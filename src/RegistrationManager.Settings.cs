using System;
using Microsoft.Win32;

internal sealed partial class RegistrationManager {
    public RegistrationManager() {
    }

    /// <summary>
    /// A missing value throws the same message as a missing key.
    /// </summary>
    private static object GetRequiredValue(RegistryKey key, string valueName) {
        if (key.GetValue(valueName) == null) {
            throw new Exception(ResourceStrings.Get(-1918090187));
        }
        return key.GetValue(valueName);
    }

    /// <summary>
    /// This reads the values that Activate writes, under the same names. Any missing or
    /// undecryptable value throws, so true is the only result it returns.
    /// </summary>
    public static bool LoadSettingsFromRegistry() {
        RegistryKey key = Registry.CurrentUser.OpenSubKey(ResourceStrings.Get(-1918090259));
        string password;
        int length;
        string part;
        if (key == null) {
            throw new Exception(ResourceStrings.Get(-1918090187));
        }
        AppSettings.TimeoutSeconds = RijndaelCrypto.DecryptText((string)GetRequiredValue(key, ResourceStrings.Get(-1918090176)));
        AppSettings.ServerName = RijndaelCrypto.DecryptText((string)GetRequiredValue(key, ResourceStrings.Get(-1918090236)));
        AppSettings.DatabaseName = RijndaelCrypto.DecryptText((string)GetRequiredValue(key, ResourceStrings.Get(-1918090163)));
        AppSettings.UserName = RijndaelCrypto.DecryptText((string)GetRequiredValue(key, ResourceStrings.Get(-1918090120)));
        AppSettings.Engine = RijndaelCrypto.DecryptText((string)GetRequiredValue(key, ResourceStrings.Get(-1918090135)));
        AppSettings.Version = RijndaelCrypto.DecryptText((string)GetRequiredValue(key, ResourceStrings.Get(-1918090085)));
        AppSettings.ConnectionString = RijndaelCrypto.DecryptText((string)GetRequiredValue(key, ResourceStrings.Get(-1918090107)));
        password = string.Empty;
        // The (int) cast needs the count stored as a DWORD, which SetValue does for an int.
        length = (int)GetRequiredValue(key, ResourceStrings.Get(-1918090053));
        for (int index = 0; index < length; index++) {
            part = (string)GetRequiredValue(key, ResourceStrings.Get(-1918090073) + index);
            part = RijndaelCrypto.DecryptText(part);
            // Position index of decrypted value index is the password's character at that
            // position. This reverses the split in Activate.
            password += part.Substring(index, 1);
        }
        AppSettings.Password = password;
        return true;
    }
}
