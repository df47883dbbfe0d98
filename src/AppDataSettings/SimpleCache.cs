/*
 * The store behind UserSettings: one text value per key, kept in memory and saved to the INI file
 * at Constants.IniFilePath under the section [Settings]. ReadItems replaces the memory with the
 * file's content, AddOrUpdate changes only the memory, and SaveChanges writes the whole memory
 * back. Values are written in the invariant culture; line breaks and backslashes are escaped so
 * that every value stays on its line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using SelteFen.Konfig;

namespace SelteFen.AppDataSettings
{
    public static class SimpleCache
    {
        private const string Section = "[Settings]";

        private static readonly object _lock = new object();
        private static readonly Dictionary<string, string> _items = new Dictionary<string, string>();

        /// <summary>
        /// Returns the stored value of pKey (the calling property's name) converted to T, or
        /// pDefaultValue when the key is not stored or its text does not convert.
        /// </summary>
        public static T Get<T>(T pDefaultValue, [CallerMemberName] string pKey = null)
        {
            string vText;
            lock (_lock)
            {
                if (pKey == null || !_items.TryGetValue(pKey, out vText))
                    return pDefaultValue;
            }

            var vType = Nullable.GetUnderlyingType(typeof(T));
            if (string.IsNullOrEmpty(vText) && typeof(T) != typeof(string))
                return vType != null ? default : pDefaultValue;

            try
            {
                vType ??= typeof(T);
                var vValue = vType == typeof(DateTime)
                    ? DateTime.Parse(vText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                    : Convert.ChangeType(vText, vType, CultureInfo.InvariantCulture);

                return (T)vValue;
            }
            catch (Exception)
            {
                return pDefaultValue;
            }
        }

        /// <summary>
        /// Sets the value of pKey in memory; SaveChanges writes it to the file.
        /// </summary>
        public static void AddOrUpdate(string pKey, object pValue)
        {
            string vText = pValue switch
            {
                null => string.Empty,
                DateTime vDate => vDate.ToString("o", CultureInfo.InvariantCulture),
                IFormattable vFormattable => vFormattable.ToString(null, CultureInfo.InvariantCulture),
                _ => pValue.ToString()
            };

            lock (_lock)
            {
                _items[pKey] = vText;
            }
        }

        /// <summary>
        /// Replaces the values in memory with those of the INI file. A missing file leaves the
        /// memory empty, so every setting reads its default.
        /// </summary>
        public static void ReadItems()
        {
            lock (_lock)
            {
                _items.Clear();

                var vPath = Constants.IniFilePath;
                if (!File.Exists(vPath))
                    return;

                foreach (var vLine in File.ReadAllLines(vPath, Encoding.UTF8))
                {
                    var vTrimmed = vLine.TrimStart();
                    if (vTrimmed.Length == 0 || vTrimmed[0] == ';' || vTrimmed[0] == '#' || vTrimmed[0] == '[')
                        continue;

                    var vIndex = vLine.IndexOf('=');
                    if (vIndex <= 0)
                        continue;

                    _items[vLine.Substring(0, vIndex).Trim()] = Unescape(vLine.Substring(vIndex + 1));
                }
            }
        }

        /// <summary>
        /// Writes every value in memory to the INI file, creating its folder when needed.
        /// </summary>
        public static void SaveChanges()
        {
            lock (_lock)
            {
                var vPath = Constants.IniFilePath;
                var vFolder = Path.GetDirectoryName(vPath);
                if (!string.IsNullOrEmpty(vFolder))
                    Directory.CreateDirectory(vFolder);

                var vLines = new List<string> { Section };
                vLines.AddRange(_items.OrderBy(pX => pX.Key, StringComparer.Ordinal)
                                      .Select(pX => pX.Key + "=" + Escape(pX.Value)));

                File.WriteAllLines(vPath, vLines, Encoding.UTF8);
            }
        }

        private static string Escape(string pValue)
        {
            return pValue.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string pValue)
        {
            var vBuilder = new StringBuilder(pValue.Length);
            for (var i = 0; i < pValue.Length; i++)
            {
                var vChar = pValue[i];
                if (vChar == '\\' && i + 1 < pValue.Length)
                {
                    var vNext = pValue[++i];
                    vBuilder.Append(vNext == 'n' ? '\n' : vNext == 'r' ? '\r' : vNext);
                }
                else
                {
                    vBuilder.Append(vChar);
                }
            }

            return vBuilder.ToString();
        }
    }
}
