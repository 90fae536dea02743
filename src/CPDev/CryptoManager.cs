/*
 * Encrypts and decrypts strings with Rijndael. Text becomes UTF-16 bytes, a 32-byte key is derived
 * from the password and salt, and ciphertext travels as Base64. DecryptString restores the text
 * only when given the same password, salt and IV that EncryptString used.
 */
using System;
using System.Linq;
using System.Text;
using CPDev.Public;
using System.Security.Cryptography;
using System.IO;

namespace CPDev
{
    static class CryptoManager
    {
        internal static string EncryptString(string in_t, string pwd, byte[] iv, byte[] salt)
        {
            ICPDev_CryptoProvider mem = CreateCryptoProvider();
            // Encoding.Unicode gives two bytes per character, so "abc" is 6 bytes; CBC with PKCS7
            // padding, the RijndaelManaged defaults, fills one 16-byte block, giving 24 Base64
            // characters.
            byte[] clearText = System.Text.Encoding.Unicode.GetBytes(in_t);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(pwd, salt);

            // Encode the data
            using (ICryptoTransform encryptor = mem.CreateEncryptor(pdb.GetBytes(32), iv))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        cs.Write(clearText, 0, clearText.Length);
                        // FlushFinalBlock writes the padded last block into ms; calling ToArray
                        // before it would lose that block.
                        cs.FlushFinalBlock();
                        return Convert.ToBase64String(ms.ToArray());
                    }
                }
            }

        }

        internal static string DecryptString(string in_t, string key, byte[] iv, byte[] salt)
        {
            ICPDev_CryptoProvider mem = CreateCryptoProvider();
            byte[] cipherBytes = Convert.FromBase64String(in_t);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(key, salt);

            // Decode the data
            using (ICryptoTransform decryptor = mem.CreateDecryptor(pdb.GetBytes(32), iv))
            {
                using (MemoryStream ms = new MemoryStream(cipherBytes))
                {
                    using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                    {
                        // Once padding is removed, the plaintext is never longer than the
                        // ciphertext, so this buffer is large enough; count holds the real decoded
                        // length.
                        byte[] buffDecode = new byte[cipherBytes.Length];
                        int count = cs.Read(buffDecode, 0, buffDecode.Length);
                        return System.Text.Encoding.Unicode.GetString(buffDecode, 0, count);
                    }
                }
            }
        }

        private static ICPDev_CryptoProvider CreateCryptoProvider()
        {
            return new RijndaelCryptoProvider();
        }
        /// <summary>
        /// RijndaelManaged keeps its default 128-bit block, so iv must be 16 bytes, and the 32-byte
        /// derived key selects a 256-bit key.
        /// </summary>
        private sealed class RijndaelCryptoProvider : ICPDev_CryptoProvider
        {
            RijndaelManaged mem;
            public RijndaelCryptoProvider()
            {
                mem = new System.Security.Cryptography.RijndaelManaged();
            }

            public ICryptoTransform CreateEncryptor(byte[] p, byte[] iv)
            {
                return mem.CreateEncryptor(p, iv);
            }

            public ICryptoTransform CreateDecryptor(byte[] p, byte[] iv)
            {
                return mem.CreateDecryptor(p, iv);
            }
        }
    }
}
