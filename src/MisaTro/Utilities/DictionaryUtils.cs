/*
 * Parses key=value text into string dictionaries, merges dictionaries, and converts a string-keyed
 * dictionary to and from a "key-value|key-value" line. GetLine and GetDict round-trip only while
 * keys hold no '-' or '|' and values hold no '|'.
 */
using System.Collections.Generic;
using System.Text;

namespace MisaTro.Utilities
{
    public static class DictionaryUtils
    {
        public static Dictionary<string, string> ReadDictionaryFile(string text)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // The text is split on "\n" only, and the Trim calls below remove a leftover "\r" from
            // CRLF text. Lines that start with ;, # or ' are skipped, and so are lines without
            // '='.
            string[] lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line) || line.StartsWith(";") || line.StartsWith("#") || line.StartsWith("'") || !line.Contains("="))
                {
                    continue;
                }

                //find the first '=' char
                int indexOfFirstIgual = line.IndexOf('=');
                
                string key = line.Substring(0, indexOfFirstIgual).Trim();
                // Only the first '=' splits the line, so "a = b=c" gives key "a" and value "b=c".
                string value = line.Substring(indexOfFirstIgual+1).Trim();
                
                // One matching pair of surrounding quotes is stripped, and a repeated key keeps
                // its last value.
                if ((value.StartsWith("\"") && value.EndsWith("\"")) || (value.StartsWith("'") && value.EndsWith("'")))
                {
                    value = value.Substring(1, value.Length - 2);
                }
                dictionary[key] = value;
            }
            return dictionary;
        }

        public static Dictionary<K, V> MergeDictionaries<K, V>(Dictionary<K, V> dictionaryA, Dictionary<K, V> dictionaryB)
        {
            // Starts from a copy of A so that neither input changes; on a shared key, B's value
            // wins.
            Dictionary<K, V> mergeDictionary = new Dictionary<K, V>(dictionaryA);
            foreach (KeyValuePair<K, V> pair in dictionaryB)
            {
                if (mergeDictionary.ContainsKey(pair.Key))
                {
                    mergeDictionary[pair.Key] = pair.Value;
                }
                else
                {
                    mergeDictionary.Add(pair.Key, pair.Value);
                }
            }
            return mergeDictionary;
        }

        public static string GetLine(Dictionary<string, object> d)
        {
            if (IsNullOrEmpty(d))
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kvp in d)
            {
                // Each value is cast to string, so a non-string value throws; {a:"1", b:"2"}
                // becomes "a-1|b-2" once the trailing '|' is trimmed.
                sb.Append(kvp.Key).Append("-").Append((string)kvp.Value).Append('|');
            }

            string line = sb.ToString();
            line = line.TrimEnd('|');
            return line;
        }

        public static Dictionary<string, object> GetDict(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return null;
            }

            Dictionary<string, object> d = new Dictionary<string, object>();
            string[] items = s.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < items.Length; i++)
            {
                // Splits at the first '-' only, so "b-x-y" gives key "b" and value "x-y". An item
                // with no '-' maps to an empty string, and a repeated key keeps its last value.
                string[] parts = items[i].Split(new char[] { '-' }, 2);
                string key = parts[0];
                object val = parts.Length > 1 ? parts[1] : string.Empty;
                d[key] = val;
            }
            return d;
        }

        public static bool IsNullOrEmpty<K, V>(this Dictionary<K, V> dictionary)
        {
            return dictionary == null || dictionary.Count == 0;
        }
    }
}
