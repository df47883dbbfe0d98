/*
 * Reads a delimited text file line by line into a DataTable of string columns, named either by the
 * caller or by the file's first line. Blank lines are skipped. A line whose field count differs
 * from the column count goes to Common.LogExceptionString and is left out of the table.
 */
using SelteFen.Konfig;
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace SelteFen.Import.Providers {
    public class DelimitedTextReader {
        /// <summary>
        /// Reads in a delimited file and converts it to a DataTable
        /// </summary>
        /// <param name="filename">Fully qualified path to the file</param>
        /// <param name="delimiter">The delimiter to use when splitting columns</param>
        /// <returns>a DataTable of all the records in the file</returns>
        public static DataTable ReadFile(string filename, string delimiter) {
            // Passing null makes the first line of the file the header.
            return ReadFile(filename, delimiter, null);
        }

        /// <summary>
        /// Reads in a delimited file and converts it to a DataTable
        /// </summary>
        /// <param name="filename">Fully qualified path to the file</param>
        /// <param name="delimiter">The delimiter to use when splitting columns</param>
        /// <param name="columnNames">(Optional)array of names for the columns</param>
        /// <returns>a DataTable of all the records in the file</returns>
        public static DataTable ReadFile(string filename, string delimiter, string[] columnNames) {
            // Setting Locale to the current culture governs how the table compares and sorts
            // strings, for example in Select filters.
            DataTable table = new DataTable() { Locale = CultureInfo.CurrentCulture };
            if (!File.Exists(filename)) {
                throw new FileNotFoundException("Datei nicht gerfunden.", filename);
            }

            // Files without a byte order mark are decoded with the system's default ANSI code
            // page.
            using (TextReader reader = new StreamReader(filename, Encoding.Default)) {
                string header = string.Empty;
                string curline;

                if (columnNames == null) {
                    curline = reader.ReadLine();
                    if (string.IsNullOrEmpty(curline)) {
                        throw new IOException("Die Kopfzeile konnte nicht gelesen werden.");
                    }

                    columnNames = curline.Split(new string[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
                    header = curline;
                }
                foreach (string columnName in columnNames) {
                    table.Columns.Add(columnName);
                }
                while ((curline = reader.ReadLine()) != null) {
                    if (!string.IsNullOrWhiteSpace(curline)) {
                        // Turns the ##r## and ##n## tokens back into CR and LF before splitting,
                        // so a field can carry line breaks within one physical line.
                        curline = curline.Replace("##r##", "\r").Replace("##n##", "\n");
                        string[] rowdata = curline.Split(new string[] { delimiter }, StringSplitOptions.None);
                        if (rowdata.Length != columnNames.Length) {
                            Common.LogExceptionString($"Die Datenzeile hat {rowdata.Length} Spalten, aber es sind {columnNames.Length} Spalten in der Kopfzeile der Tabelle definiert." + Environment.NewLine +
                                "Kopfzeile: " + header + Environment.NewLine +
                                "Datenzeile: " + curline + Environment.NewLine);
                        } else {
                            table.Rows.Add(rowdata);
                        }
                    }
                }
            }

            return table;
        }
    }
}
