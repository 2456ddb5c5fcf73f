// Stands in for the maker's data-storage library (not to be had here); written from its callers.
using System;
using System.Collections.Generic;
using System.Text;

namespace taldario.DataStorage
{
    /// <summary>
    /// A store of string values by key.
    /// </summary>
    public class Data
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static Data CreateDataStorage()
        {
            return new Data();
        }

        public IEnumerable<string> Keys
        {
            get { return this.values.Keys; }
        }

        /// <summary>
        /// Gives null for a key that was never set.
        /// </summary>
        public string GetValue(string key)
        {
            string value;
            return this.values.TryGetValue(key, out value) ? value : null;
        }

        public void SetValue(string key, string value)
        {
            this.values[key] = value;
        }

        /// <summary>
        /// Makes a string safe to keep on one line of text.
        /// </summary>
        public static string EscapeString(string value)
        {
            return value.Replace(@"\", @"\\").Replace("\n", @"\n").Replace("\r", @"\r");
        }

        /// <summary>
        /// Throws on null and on a broken escape.
        /// </summary>
        public static string UnescapeString(string value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            StringBuilder result = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] != '\\')
                {
                    result.Append(value[i]);
                    continue;
                }
                i++;
                if (i == value.Length) throw new FormatException("Escape at the end of: " + value);
                switch (value[i])
                {
                    case '\\': result.Append('\\'); break;
                    case 'n': result.Append('\n'); break;
                    case 'r': result.Append('\r'); break;
                    default: throw new FormatException("Unknown escape in: " + value);
                }
            }
            return result.ToString();
        }
    }
}
