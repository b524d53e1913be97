/*
 * Transforms data in place and returns the same array. Each byte is XORed with key[1], the
 * previous input byte plus 3, and a generator byte. The generator is seeded from key[0], key[2]
 * and the length.
 */
using System;

internal static class XorCipher
{
  public static Byte[] Apply(Byte[] key, Byte[] data)
  {
    Byte keyByte = key[1];
    Int32 length = data.Length;
    Byte previous = (Byte)(length + 11 ^ keyByte + 7);
    UInt32 seed = ((UInt32)(key[0] | key[2] << 8)) + ((UInt32)(previous << 3));

    UInt16 word = 0;
    for (int i = 0; i < length; i++)
    {
      if ((i & 1) == 0)
      {
        // Each generator step gives 16 bits, used as two mask bytes with the low byte first.
        seed = seed * 214013 + 2531011;
        word = (UInt16)(seed >> 16);
      }
      Byte mask = (Byte)word;
      word = (UInt16)(word >> 8);

      Byte current = data[i];
      data[i] = (Byte)(current ^ keyByte ^ previous + 3 ^ mask);
      previous = current;
    }

    return data;
  }
}
