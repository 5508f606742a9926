/*
 * Encrypts and decrypts byte arrays with XTEA, 8 bytes at a time, using the four key words given
 * to the constructor. EncryptBinary builds one buffer holding the length header, the data and the
 * zero padding, then ciphers it block by block in place. DecryptBinary reverses the rounds on a
 * copy and only then reads the header to cut the padding off.
 */
using System;

/// <summary>The XTEA block cipher (64-bit blocks, 128-bit key, 32 cycles). EncryptBinary prefixes
/// the data with its length (4 bytes, little-endian) and pads it with zeros to whole blocks;
/// DecryptBinary undoes both.</summary>
public class XTea
{
    const uint Delta = 0x9E3779B9;
    const int Cycles = 32;
    readonly uint[] key;

    public XTea(uint k0, uint k1, uint k2, uint k3)
    {
        key = new uint[] { k0, k1, k2, k3 };
    }

    public byte[] EncryptBinary(byte[] data)
    {
        // Rounds the 4-byte header plus the data up to whole blocks. For example, 5 bytes of data
        // give (5 + 4 + 7) / 8 * 8 = 16, which leaves 7 zero bytes. Empty data still yields one
        // 8-byte block that holds only the length.
        int length = (data.Length + 4 + 7) / 8 * 8;
        byte[] result = new byte[length];
        BitConverter.GetBytes(data.Length).CopyTo(result, 0);
        data.CopyTo(result, 4);
        for (int i = 0; i < length; i += 8)
        {
            uint v0 = BitConverter.ToUInt32(result, i), v1 = BitConverter.ToUInt32(result, i + 4), sum = 0;
            // Each cycle updates both halves. The key word is picked by sum's low two bits for v0
            // and by bits 11-12 for v1, and sum advances between the two updates; decryption has
            // to mirror exactly this order.
            for (int n = 0; n < Cycles; n++)
            {
                v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + key[sum & 3]);
                sum += Delta;
                v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + key[(sum >> 11) & 3]);
            }
            BitConverter.GetBytes(v0).CopyTo(result, i);
            BitConverter.GetBytes(v1).CopyTo(result, i + 4);
        }
        return result;
    }

    public byte[] DecryptBinary(byte[] data)
    {
        // Rejects input that EncryptBinary cannot produce, since its output is never shorter than
        // 8 bytes and is always whole blocks.
        if (data.Length < 8 || data.Length % 8 != 0)
            throw new ArgumentException("XTea: the data is not whole 8-byte blocks");
        // Works on a copy, so the caller's ciphertext is left as it was.
        byte[] plain = (byte[])data.Clone();
        for (int i = 0; i < plain.Length; i += 8)
        {
            // The decrypt sum starts where 32 encrypt cycles leave it: Delta times 32, wrapped
            // modulo 2^32. The halves are then undone in reverse order.
            uint v0 = BitConverter.ToUInt32(plain, i), v1 = BitConverter.ToUInt32(plain, i + 4), sum = unchecked(Delta * Cycles);
            for (int n = 0; n < Cycles; n++)
            {
                v1 -= (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + key[(sum >> 11) & 3]);
                sum -= Delta;
                v0 -= (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + key[sum & 3]);
            }
            BitConverter.GetBytes(v0).CopyTo(plain, i);
            BitConverter.GetBytes(v1).CopyTo(plain, i + 4);
        }
        // The header is read only after every block is decrypted. The check below catches a length
        // outside 0..plain.Length-4, which a wrong key or a damaged first block can give, before
        // Array.Copy would read past the buffer.
        int length = BitConverter.ToInt32(plain, 0);
        if (length < 0 || length > plain.Length - 4)
            throw new ArgumentException("XTea: wrong key or damaged data");
        byte[] result = new byte[length];
        Array.Copy(plain, 4, result, 0, length);
        return result;
    }
}
