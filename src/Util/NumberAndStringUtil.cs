/*
 * Stateless static helpers that pad and round numbers and that search, escape, encode and shorten
 * strings; each result depends only on the arguments passed in.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Util
{
    public class NumberUtil
    {
        public static string ZeroField(int s_nmbr, int digitSz)
        {
            string num = "";
            for (int i = 0; i < digitSz; i++)
            {
                // Adds one zero for each digit position the number falls short of: 7 with digitSz
                // 3 passes 7<100 and 7<10, giving "007", while 1234 gets no zeros.
                if (!(Mathf.Max(1, s_nmbr) < Mathf.Pow(10, digitSz - (i + 1)))) break;
                num += "0";
            }
            num += s_nmbr.ToString();
            return num;
        }

        public static float RoundPosition(float s_nmbr, int digitSz)
        {
            float pV = Mathf.Pow(10.0f, digitSz);
            // Scales by 10^digitSz, rounds to an integer and scales back, so 3.14159 with 2
            // becomes 314 and then 3.14.
            return Mathf.RoundToInt(s_nmbr*pV)/Mathf.Pow(10.0f, digitSz);
        }

        public static float FloorPosition(float s_nmbr, int digitSz)
        {
            float pV = Mathf.Pow(10.0f, digitSz);
            // Floors instead of rounding, so negatives move away from zero: -1.234 with 1 becomes
            // -13 and then -1.3.
            return Mathf.FloorToInt(s_nmbr*pV)/Mathf.Pow(10.0f, digitSz);
        }
    }

    public class StringUtil
	{
        public static bool IsFoundMatched(string s_str, List<string> s_arrLib, bool s_isChkUpperCase = true)
        {
            bool isMatched = false;
            for(int i=0; i<s_arrLib.Count; i++)
            {
                // When s_isChkUpperCase is false, both sides are lowercased first, so the match
                // ignores case.
                if (s_isChkUpperCase) isMatched = s_str.Equals(s_arrLib[i]);
                else isMatched = s_str.ToLower().Equals(s_arrLib[i].ToLower());
                if (isMatched) return true;
            }

            return false;
        }

        public static int IndexMatched(string s_str, List<string> s_arrLib, bool s_isChkUpperCase = true)
        {
            bool isMatched = false;
            for (int i = 0; i < s_arrLib.Count; i++)
            {
                if (s_isChkUpperCase) isMatched = s_str.Equals(s_arrLib[i]);
                else isMatched = s_str.ToLower().Equals(s_arrLib[i].ToLower());
                if (isMatched) return i;
            }

            // Also returned for an empty list.
            return -1;
        }

        public static string AddSlashes(string s_data)
        {
          // Undoing existing escapes first means running this twice gives the same text as running
          // it once.
          return s_data.Replace("\\\\'", "'").Replace("\\\\$", "$").Replace("'", "\\\\'").Replace("$", "\\\\$");
        }

        public static string DelSlashes(string s_data)
        {
          return s_data.Replace("\\\\'", "'").Replace("\\\\$", "$");
        }

        public static string ReplaceToCode(string s_data)
        {
            // # is replaced first because every code inserted afterwards contains #, which would
            // otherwise be encoded again.
            return s_data.Replace("#", "&#35;").Replace("\\", "&#92;").Replace("\"", "&#34;").Replace("'", "&#39;").Replace("!", "&#33;").Replace("$", "&#36;").Replace("%", "&#37;").Replace("/", "&#47;").Replace("@", "&#64;");
        }

        public static string ReplaceFromCode(string s_data)
        {
            // &#35; is decoded last so that a restored # cannot join neighbouring text into a code
            // that a later step would decode.
            return s_data.Replace("&#38;", "&").Replace("&#92;", "\\").Replace("&#33;", "!").Replace("&#34;", "\"").Replace("&#39;", "'").Replace("&#36;", "$").Replace("&#37;", "%").Replace("&#47;", "/").Replace("&#64;", "@").Replace("&#35;", "#");
        }

        public static string Shorten(string s_str, int s_len)
        {
            string shortString = "";

            // Longer text is cut to s_len-3 characters plus "...", so "abcdefgh" with 6 gives
            // "abc..."; when s_len is 3 or less, the text comes back unchanged.
            if(s_str.Length > s_len && s_len > 3)
            {
                if (s_len > 3) shortString = s_str.Substring(0, s_len - 3) + "...";
                else shortString = ".";
            }
            else
            {
                shortString = s_str;
            }
            
            return shortString;
        }
	}
}
