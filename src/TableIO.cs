using System.Collections.Generic;

namespace Phonics
{
    /// <summary>
    /// 테이블 파일 입출력.
    /// 각자 데이터 생성 툴을 가지고 있으므로 본 class 만으로 입출력이 가능하다.
    /// </summary>
    public static class TableIO
    {
        /// <summary>
        /// Files written with one password and salt can only be read back with the same pair.
        /// </summary>
        static string _password = "YOUR_TABLE_PASSWORD";
        static string _salt = "YOUR_TABLE_SALT";

        public static Dictionary<string, string> Load(string path)
        {
            return FileIO.Load(path, _password, _salt);
        }

        public static Dictionary<string, string> Load(byte[] data)
        {
            return FileIO.Load(data, _password, _salt);
        }

        public static void Save(string path, Dictionary<string, string> data)
        {
            FileIO.Save(path, data, _password, _salt);
        }
    }
}
