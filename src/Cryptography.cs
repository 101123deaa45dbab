/*
 * Provides MD5 digests of UTF-8 strings as Base64 or uppercase hex, and symmetric encryption of
 * byte arrays with a key and IV derived from a password and salt. Encrypt and Decrypt must get the
 * same password and salt, because both derive the key and IV from them in the same order. Both log
 * failures and return null instead of throwing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Phonics
{
    public static class Cryptography
    {
        public static string GetMD5ToBase64String(string data)
        {
            // An MD5 digest is 16 bytes, which becomes a 24-character Base64 string or a
            // 32-character hex string.
            using (var hash = MD5.Create())
                return Convert.ToBase64String(hash.ComputeHash(Encoding.UTF8.GetBytes(data)));
        }

        public static string GetMD5ToHexString(string data)
        {
            using (var hash = MD5.Create())
                return ToHexString(hash.ComputeHash(Encoding.UTF8.GetBytes(data)));
        }

        public static byte[] Encrypt(byte[] data, string password, string salt)
        {
            try
            {
                using (var encoder = new RijndaelManaged())
                {
                    // The salt is UTF-8 encoded; the same password and salt always yield the same
                    // byte sequence.
                    var passwordBytes = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt));
                    // Key bytes are taken first and IV bytes next from the same derivation. With
                    // RijndaelManaged defaults this is 32 key bytes, then 16 IV bytes, so Decrypt
                    // must draw them in this same order.
                    encoder.Key = passwordBytes.GetBytes(encoder.KeySize / 8);
                    encoder.IV = passwordBytes.GetBytes(encoder.BlockSize / 8);

                    var enc = encoder.CreateEncryptor(encoder.Key, encoder.IV);

                    using (var dest = new MemoryStream())
                    {
                        using (var crypto = new CryptoStream(dest, enc, CryptoStreamMode.Write))
                        using (var writer = new BinaryWriter(crypto))
                            writer.Write(data);

                        // The CryptoStream is disposed before this line, which writes the final
                        // padded block into dest.
                        return dest.ToArray();
                    }
                }
            }
            catch (Exception e)
            {
                App.Inst.logMgr.Error("failed to encrypt : " + e.Message);
                return null;
            }
        }

        public static byte[] Decrypt(byte[] data, string password, string salt)
        {
            try
            {
                var passwordBytes = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt));

                using (var encoder = new RijndaelManaged())
                {
                    encoder.Key = passwordBytes.GetBytes(encoder.KeySize / 8);
                    encoder.IV = passwordBytes.GetBytes(encoder.BlockSize / 8);

                    var dec = encoder.CreateDecryptor(encoder.Key, encoder.IV);

                    using (var src = new MemoryStream(data))
                    {
                        using (var crypto = new CryptoStream(src, dec, CryptoStreamMode.Read))
                        using (var reader = new BinaryReader(crypto))
                            return reader.ReadBytes(data.Length);
                    }
                }
            }
            catch (Exception e)
            {
                // A wrong password or salt usually fails here on bad padding, so the caller gets
                // null.
                App.Inst.logMgr.Error("failed to decrypt : " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// byte[]를 16진수 스트링으로 변환한다.
        /// </summary>
        /// <param name="data">byte[]</param>
        /// <returns>16진수 스트링</returns>
        public static string ToHexString(byte[] data)
        {
            if (data == null)
                return string.Empty;

            var sb = new StringBuilder();

            // Each byte becomes two lowercase hex digits, for example 10 becomes "0a", and the
            // whole string is then uppercased to "0A".
            foreach (var oneByte in data)
                sb.Append(string.Format("{0:x02}", oneByte));

            return sb.ToString().ToUpper();
        }
    }
}
