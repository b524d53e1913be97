/*
 * Builds random strings from digits and ASCII letters. The character table and Random instance are
 * shared and created on first use.
 */
using System;

internal sealed class RandomCodeGenerator
{
  private static Char[] chars = null;
  private static Int32 charCount = 62;
  private static Random random = null;

  public static String RandomAlphanumeric(Int32 len)
  {
    if (chars == null)
      InitializeChars();

    if (random == null)
      random = new Random();

    String str = String.Empty;
    for (Int32 i = 0; i < len; i++)
    {
      Int32 p = random.Next(charCount);
      str += chars[p];
    }
    return str;
  }

  private static void InitializeChars()
  {
    chars = new Char[charCount];
    Int32 off = 48;
    Int32 idx = 0;

    // Codes 48–57, 65–90 and 97–122 give 10 + 26 + 26 = 62 entries. That matches charCount, so
    // every Next(62) index is filled.
    for (Int32 i = off; i <= 57; i++)  // 0 - 9
      chars[idx++] = Convert.ToChar(i);

    off = 65;
    for (Int32 i = off; i <= 90; i++)  // A - Z
      chars[idx++] = Convert.ToChar(i);

    off = 97;
    for (Int32 i = off; i <= 122; i++)   // a - z
      chars[idx++] = Convert.ToChar(i);
  }
}
