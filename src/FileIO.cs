/*
 * Stores a string-to-string dictionary as a binary file. Save runs serialize, compress, encrypt,
 * write. The encrypted Load overloads run the same steps in reverse: read, decrypt, decompress,
 * deserialize. Each step logs and returns null when its input is null, so a failure anywhere makes
 * the rest of the chain return null instead of throwing. The plain Load(path) only deserializes,
 * so it expects a file holding the serialized bytes without compression or encryption.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;

namespace Phonics
{
    /// <summary>
    /// 간단한 파일 입출력.
    /// </summary>
    public static class FileIO
    {
        /// <summary>
        /// 파일 읽기.
        /// </summary>
        public static Dictionary<string, string> Load(string path)
        {
            // A missing file makes File.Open throw; the exception is not caught here.
            return DeserializeData(LoadFromFile(path));
        }

        /// <summary>
        /// 암호화 파일 읽기.
        /// </summary>
        public static Dictionary<string, string> Load(string path, string password, string slat)
        {
            // Decryption must come before decompression, the reverse of the order Save uses.
            return DeserializeData(DecompressData(DecrytData(LoadFromFile(path), password, slat)));
        }

        public static Dictionary<string, string> Load(byte[] data, string password, string slat)
        {
            // Takes bytes already in memory, for example from a bundled asset, and runs the same
            // decrypt, decompress and deserialize chain.
            return DeserializeData(DecompressData(DecrytData(data, password, slat)));
        }

        /// <summary>
        /// 파일 저장.
        /// </summary>
        public static void Save(string path, Dictionary<string, string> data, string password, string slat)
        {
            // Compression comes before encryption; Load relies on this order to undo the steps.
            SaveToFile(path, EncrptyData(CompressData(SerializeData(data)), password, slat));
        }

        private static byte[] LoadFromFile(string path)
        {
            using (var fileStream = File.Open(path, FileMode.Open))
            {
                if (fileStream == null)
                {
                    App.Inst.logMgr.Error("failed to open the file : " + path);
                    return null;
                }

                // The whole file is read into one array sized by the stream length.
                var data = new byte[fileStream.Length];
                fileStream.Read(data, 0, data.Length);
                return data;
            }
        }

        private static void SaveToFile(string path, byte[] data)
        {
            if (data == null)
            {
                App.Inst.logMgr.Error("data to save is null : " + path);
                return;
            }
            // FileMode.Create truncates an existing file, so a save replaces the previous contents
            // completely.
            using (var fileStream = File.Open(path, FileMode.Create))
            {
                if (fileStream == null)
                {
                    App.Inst.logMgr.Error("failed to create the file : " + path);
                    return;
                }

                fileStream.Write(data, 0, data.Length);
            }
        }

        private static byte[] DecrytData(byte[] data, string password, string salt)
        {
            if (data == null)
            {
                App.Inst.logMgr.Error("data to decrypt is null");
                return null;
            }

            return Cryptography.Decrypt(data, password, salt);
        }

        private static byte[] EncrptyData(byte[] data, string password, string salt)
        {
            if (data == null)
            {
                App.Inst.logMgr.Error("data to encrypt is null");
                return null;
            }

            return Cryptography.Encrypt(data, password, salt);
        }

        private static byte[] DecompressData(byte[] data)
        {
            if (data == null)
            {
                App.Inst.logMgr.Error("data to decompress is null");
                return null;
            }

            return lzip.decompressBuffer(data);
        }

        private static byte[] CompressData(byte[] data)
        {
            if (data == null)
            {
                App.Inst.logMgr.Error("data to compress is null");
                return null;
            }

            // Passes 9 as the second argument to the lzip buffer compressor.
            return lzip.compressBuffer(data, 9);
        }

        private static Dictionary<string, string> DeserializeData(byte[] data)
        {
            if (data == null)
            {
                App.Inst.logMgr.Error("data to deserialize is null");
                return null;
            }

            // Layout: a 4-byte entry count, then for each entry a 4-byte name length, the UTF-8
            // name, a 4-byte value length and the UTF-8 value. Integers use the machine byte order
            // of BitConverter.
            using (var memoryFileStream = new MemoryStream(data))
            {
                var table = new Dictionary<string, string>();

                var countBin = new byte[4];
                memoryFileStream.Read(countBin, 0, countBin.Length);
                var count = BitConverter.ToInt32(countBin, 0);

                for (var i = 0; i < count; ++i)
                {
                    var tableNameBinLengthBin = new byte[4];
                    memoryFileStream.Read(tableNameBinLengthBin, 0, tableNameBinLengthBin.Length);

                    var tableNameBin = new byte[BitConverter.ToInt32(tableNameBinLengthBin, 0)];
                    memoryFileStream.Read(tableNameBin, 0, tableNameBin.Length);

                    var tableName = Encoding.UTF8.GetString(tableNameBin);

                    var jsonDataBinLengthBin = new byte[4];
                    memoryFileStream.Read(jsonDataBinLengthBin, 0, jsonDataBinLengthBin.Length);

                    var jsonDataBin = new byte[BitConverter.ToInt32(jsonDataBinLengthBin, 0)];
                    memoryFileStream.Read(jsonDataBin, 0, jsonDataBin.Length);

                    var jsonData = Encoding.UTF8.GetString(jsonDataBin);

                    // A repeated name makes Dictionary.Add throw.
                    table.Add(tableName, jsonData);
                }

                return table;
            }
        }

        private static byte[] SerializeData(Dictionary<string, string> data)
        {
            if (data == null)
            {
                App.Inst.logMgr.Error("data to serialize is null");
                return null;
            }

            using (var memoryFileStream = new MemoryStream())
            {
                // Example: {"a": "{}"} serializes to count 1, name length 1, "a", value length 2,
                // "{}", which is 4+4+1+4+2 = 15 bytes.
                var countBin = BitConverter.GetBytes(data.Count);

                if (countBin == null || countBin.Length != 4)
                {
                    App.Inst.logMgr.Error(string.Format("the size of countBinLengthBin must be 4 byte : {0}", countBin == null ? 0 : countBin.Length));
                    return null;
                }

                memoryFileStream.Write(countBin, 0, countBin.Length);

                // Lengths are UTF-8 byte counts, not character counts, so multi-byte names
                // round-trip correctly.
                foreach (var table in data)
                {
                    var tableNameBin = Encoding.UTF8.GetBytes(table.Key);
                    var tableNameBinLengthBin = BitConverter.GetBytes(tableNameBin.Length);

                    if (tableNameBinLengthBin == null || tableNameBinLengthBin.Length != 4)
                    {
                        App.Inst.logMgr.Error(string.Format("the size of tableNameBinLengthBin must be 4 byte : {0}", tableNameBinLengthBin == null ? 0 : tableNameBinLengthBin.Length));
                        return null;
                    }

                    memoryFileStream.Write(tableNameBinLengthBin, 0, tableNameBinLengthBin.Length);
                    memoryFileStream.Write(tableNameBin, 0, tableNameBin.Length);

                    // A null value makes GetBytes throw; values must be non-null strings.
                    var jsonDataBin = Encoding.UTF8.GetBytes(table.Value);
                    var jsonDataBinLengthBin = BitConverter.GetBytes(jsonDataBin.Length);

                    if (jsonDataBinLengthBin == null || jsonDataBinLengthBin.Length != 4)
                    {
                        App.Inst.logMgr.Error(string.Format("the size of jsonDataBinLengthBit must be 4 byte : {0}", jsonDataBinLengthBin == null ? 0 : jsonDataBinLengthBin.Length));
                        return null;
                    }

                    memoryFileStream.Write(jsonDataBinLengthBin, 0, jsonDataBinLengthBin.Length);
                    memoryFileStream.Write(jsonDataBin, 0, jsonDataBin.Length);
                }

                return memoryFileStream.ToArray();
            }
        }
    }
}
