/*
 * Checks and records product activation in the current user's registry. IsActivated only tests
 * whether one value exists under a subkey. Activate splits a '#'-separated key, replaces that
 * subkey with encrypted fields, spreads field 8 one character per value among random padding, then
 * stamps two files. Both methods catch every exception and return false.
 */
using System;

internal sealed partial class RegistrationManager {
    /// <summary>
    /// Returns true when the subkey opens and holds the value Activate writes from field 3; the
    /// value's content is not read.
    /// </summary>
    public static bool IsActivated() {
        bool bl = false;
        try {
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ResourceStrings.Get(-1918090259));
            if (rk != null) {
                if (rk.GetValue(ResourceStrings.Get(-1918090236)) != null) bl = true;
            }
        } catch (Exception ex) {
            System.Diagnostics.Debug.WriteLine(ex.ToString());
        }

        return bl;
    }

    public static bool Activate(string key) {
        bool bl = false;
        try {
            string[] keys = key.Split('#');
            // A key must split into exactly ten fields, with fields 0 and 1 equal to fixed
            // strings; any mismatch throws, so Activate returns false before touching the
            // registry.
            if (keys.Length != 10) throw new Exception(ResourceStrings.Get(-1918090068));

            if (keys[0] != ResourceStrings.Get(-1918075209)) throw new Exception(ResourceStrings.Get(-1918090068));
            if (keys[1] != ResourceStrings.Get(-1918090011)) throw new Exception(ResourceStrings.Get(-1918090068));

            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ResourceStrings.Get(-1918090259));
            // Deleting first discards values left by an earlier activation.
            if (rk != null) Microsoft.Win32.Registry.CurrentUser.DeleteSubKey(ResourceStrings.Get(-1918090259));

            rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ResourceStrings.Get(-1918090259));
            rk.SetValue(ResourceStrings.Get(-1918090176), RijndaelCrypto.EncryptText(keys[2]));
            rk.SetValue(ResourceStrings.Get(-1918090236), RijndaelCrypto.EncryptText(keys[3]));
            rk.SetValue(ResourceStrings.Get(-1918090163), RijndaelCrypto.EncryptText(keys[4]));
            rk.SetValue(ResourceStrings.Get(-1918090120), RijndaelCrypto.EncryptText(keys[5]));
            rk.SetValue(ResourceStrings.Get(-1918090085), RijndaelCrypto.EncryptText(keys[6]));
            rk.SetValue(ResourceStrings.Get(-1918090135), RijndaelCrypto.EncryptText(keys[7]));

            string str = keys[8];
            // The stored length tells how many indexed values follow.
            rk.SetValue(ResourceStrings.Get(-1918090053), str.Length);
            // For field 8 "abc" and random "XYZ", value 0 is "aYZ", value 1 "XbZ", value 2 "XYc";
            // each is encrypted and stored under the prefix plus its index. An empty field writes
            // none.
            for (int i = 0; i < str.Length; i++) {
                string s = RandomCodeGenerator.RandomAlphanumeric(str.Length);
                if (i == 0) {
                    string ss = s.Substring(1);
                    s = str[i] + ss;
                } else {
                    if (i == str.Length - 1) {
                        string ss = s.Substring(0, i);
                        s = ss + str[i];
                    } else {
                        string ss = s.Substring(0, i);
                        string sss = s.Substring(i + 1);
                        s = ss + str[i] + sss;
                    }
                }
                s = RijndaelCrypto.EncryptText(s);
                rk.SetValue(ResourceStrings.Get(-1918090073) + i, s);
            }
            rk.SetValue(ResourceStrings.Get(-1918090107), RijndaelCrypto.EncryptText(keys[9]));

            // A failure here returns false even though the registry values are already written.
            string filename = System.IO.Path.Combine(AppPaths.GetEntryPath(), ResourceStrings.Get(-1918077747));
            FileStamper.ApplyStamp(filename, 347734);

            filename = System.IO.Path.Combine(AppPaths.GetDesktopDir(), ResourceStrings.Get(-1918077604));
            FileStamper.ApplyStamp(filename, 773477);

            bl = true;
        } catch (Exception ex) {
            System.Diagnostics.Debug.WriteLine(ex.ToString());
        }

        return bl;
    }
}
