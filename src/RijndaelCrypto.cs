/*
 * Encrypts and decrypts byte arrays, text, files and streams with Rijndael, writing through a
 * CryptoStream. The byte-array helpers take an explicit key and IV. Every other method derives a
 * 32-byte key, then a 16-byte IV, from PasswordDeriveBytes built on the password field and a fixed
 * salt. The derived values are therefore identical on every call, which is how the encrypt and
 * decrypt sides match. Text travels as UTF-16 bytes and Base64.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal sealed class RijndaelCrypto
{
  private static String password = ResourceStrings.Get(-1918087094);

  //
  // Aes Encryption
  //
  public static byte[] EncryptBytes(byte[] plain, byte[] key, byte[] iv)
  {
    MemoryStream ms = new MemoryStream();
    Rijndael alg = Rijndael.Create();
    alg.Key = key;
    alg.IV = iv;
    // Closing the CryptoStream writes the padded final block, so ms.ToArray must come after Close;
    // with the default PKCS7 padding, 20 plain bytes become 32.
    CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
    cs.Write(plain, 0, plain.Length);
    cs.Close();
    byte[] crypt = ms.ToArray();
    return crypt;
  }

  public static String EncryptText(String plain)
  {
    byte[] plainbytes = Encoding.Unicode.GetBytes(plain);
    PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                                                             0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
    // The key must be read before the IV, because GetBytes continues one derivation stream;
    // swapping the calls would give values the decrypting side does not use.
    byte[] cryptbytes = EncryptBytes(plainbytes, pdb.GetBytes(32), pdb.GetBytes(16));
    return Convert.ToBase64String(cryptbytes);
  }

  public static void EncryptFile(String inFile, String outFile)
  {
    FileStream fsInput = new FileStream(inFile, FileMode.Open, FileAccess.Read);
    FileStream fsEncrypted = new FileStream(outFile, FileMode.Create, FileAccess.Write);
    PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                                                             0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
    Rijndael alg = Rijndael.Create();
    alg.Key = pdb.GetBytes(32);
    alg.IV = pdb.GetBytes(16);
    CryptoStream cs = new CryptoStream(fsEncrypted, alg.CreateEncryptor(), CryptoStreamMode.Write);
    int bufferLen = 4096;
    byte[] buffer = new byte[bufferLen];
    int bytesRead;
    // The final zero-length read is written too and adds nothing.
    do
    {
      bytesRead = fsInput.Read(buffer, 0, bufferLen);
      cs.Write(buffer, 0, bytesRead);
    }
    while (bytesRead != 0);
    // Close writes the last padded block and also closes fsEncrypted, leaving only fsInput to
    // close.
    cs.Close();
    fsInput.Close();
  }

  //
  // Aes Decryption
  //
  public static byte[] DecryptBytes(byte[] crypt, byte[] key, byte[] iv)
  {
    MemoryStream ms = new MemoryStream();
    Rijndael alg = Rijndael.Create();
    alg.Key = key;
    alg.IV = iv;
    CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
    cs.Write(crypt, 0, crypt.Length);
    // Closing checks and strips the padding; a wrong key or damaged input typically raises
    // CryptographicException here.
    cs.Close();
    byte[] plain = ms.ToArray();
    return plain;
  }

  public static String DecryptText(String crypt)
  {
    // Throws FormatException on input that is not valid Base64.
    byte[] encbytes = Convert.FromBase64String(crypt);
    PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                                                             0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
    byte[] plainbytes = DecryptBytes(encbytes, pdb.GetBytes(32), pdb.GetBytes(16));
    // Decodes as UTF-16 to mirror EncryptText.
    return Encoding.Unicode.GetString(plainbytes);
  }

  public static byte[] DecryptBytesWithPassphrase(byte[] data)
  {
    PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                                                             0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
    return DecryptBytes(data, pdb.GetBytes(32), pdb.GetBytes(16));
  }

  public static void DecryptFile(String inFile, String outFile)
  {
    FileStream fsInput = new FileStream(inFile, FileMode.Open, FileAccess.Read);
    FileStream fsDecrypted = new FileStream(outFile, FileMode.Create, FileAccess.Write);
    DecryptStream(fsInput, fsDecrypted);
    fsInput.Close();
    fsDecrypted.Close();
  }

  public static void DecryptStream(Stream input, Stream decrypted)
  {
    PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                                                                             0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
    Rijndael alg = Rijndael.Create();
    alg.Key = pdb.GetBytes(32);
    alg.IV = pdb.GetBytes(16);
    CryptoStream cs = new CryptoStream(decrypted, alg.CreateDecryptor(), CryptoStreamMode.Write);
    int bufferLen = 4096;
    byte[] buffer = new byte[bufferLen];
    int bytesRead;
    do
    {
      bytesRead = input.Read(buffer, 0, bufferLen);
      cs.Write(buffer, 0, bytesRead);
    }
    while (bytesRead != 0);
    // Writes the last block without closing the CryptoStream, which would also close decrypted;
    // the caller still owns and closes both streams.
    cs.FlushFinalBlock();
  }
}
