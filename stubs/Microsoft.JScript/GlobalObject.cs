// Stand-in for Microsoft.JScript.dll, which Mono does not ship: only the members of
// JavaScript's global object that the site calls (encodeURI, decodeURI, unescape).
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.JScript
{
    public class GlobalObject
    {
        const string UriUnescaped = "-_.!~*'()";
        const string UriReserved = ";/?:@&=+$,#";

        public static string encodeURI(string uriString)
        {
            StringBuilder sb = new StringBuilder();
            // A lone surrogate is encoded here as the UTF-8 replacement bytes %EF%BF%BD, while
            // JavaScript's encodeURI throws a URIError.
            byte[] bytes = Encoding.UTF8.GetBytes(uriString ?? "");
            foreach (byte b in bytes)
            {
                char c = (char)b;
                if (b < 128 && (char.IsLetterOrDigit(c) || UriUnescaped.IndexOf(c) >= 0 || UriReserved.IndexOf(c) >= 0))
                    sb.Append(c);
                else
                    sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        public static string decodeURI(string encodedURI)
        {
            string s = encodedURI ?? "";
            StringBuilder sb = new StringBuilder();
            List<byte> bytes = new List<byte>();
            int i = 0;
            while (i < s.Length)
            {
                bytes.Clear();
                int start = i;
                while (i + 2 < s.Length && s[i] == '%' && IsHex(s[i + 1]) && IsHex(s[i + 2]))
                {
                    byte b = Convert.ToByte(s.Substring(i + 1, 2), 16);
                    // A reserved character stays escaped, as in JavaScript.
                    if (b < 128 && UriReserved.IndexOf((char)b) >= 0) break;
                    bytes.Add(b);
                    i += 3;
                }
                // Bytes that are not valid UTF-8 become U+FFFD, and a '%' without two hex digits
                // is kept as it is, whereas JavaScript's decodeURI throws a URIError for both.
                if (bytes.Count > 0)
                    sb.Append(Encoding.UTF8.GetString(bytes.ToArray()));
                else if (i == start)
                    sb.Append(s[i++]);
            }
            return sb.ToString();
        }

        public static string unescape(string @string)
        {
            string s = @string ?? "";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '%' && i + 5 < s.Length && s[i + 1] == 'u' && IsHex(s, i + 2, 4))
                {
                    sb.Append((char)Convert.ToInt32(s.Substring(i + 2, 4), 16));
                    i += 5;
                }
                else if (s[i] == '%' && IsHex(s, i + 1, 2))
                {
                    sb.Append((char)Convert.ToInt32(s.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }

        static bool IsHex(char c)
        {
            return Uri.IsHexDigit(c);
        }

        static bool IsHex(string s, int start, int count)
        {
            if (start + count > s.Length) return false;
            for (int i = start; i < start + count; i++)
                if (!IsHex(s[i])) return false;
            return true;
        }
    }
}
