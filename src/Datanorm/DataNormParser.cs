/*
 * Reads a Datanorm file set from a folder: every file whose name starts with DATANORM. or DATPREIS.
 * (articles, goods groups, texts, prices), in name order, line by line in the DOS code page the
 * format uses. Each line goes to the first of the seven record parsers that takes its first letter;
 * a P line is first split into one line per price. Lines no parser takes (such as R discount lines)
 * and lines a parser rejects are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SelteFen.Datanorm.Parser;
using SelteFen.Datanorm.Satz;

namespace SelteFen.Datanorm
{
    public static class DataNormParser
    {
        private static readonly IDataNormParser[] Parsers =
            {
                new DataNormHeaderParser(),
                new DataNormHauptSatzParser(),
                new DataNormHauptSatzParser2(),
                new DataNormPreisParser(),
                new DataNormTextSatzParser(),
                new DataNormDimensionsSatzParser(),
                new DataNormWarengruppeSatzParser()
            };

        /// <summary>
        /// Throws DataNormParseException when the folder holds no Datanorm file.
        /// </summary>
        public static IEnumerable<DataNormSatz> ParseFiles(string pFolder)
        {
            var vFiles = Directory.GetFiles(pFolder)
                .Where(pX => Path.GetFileName(pX).StartsWith("DATANORM.", StringComparison.OrdinalIgnoreCase)
                             || Path.GetFileName(pX).StartsWith("DATPREIS.", StringComparison.OrdinalIgnoreCase))
                .OrderBy(pX => pX, StringComparer.OrdinalIgnoreCase)
                .ToList();

            if (!vFiles.Any())
            {
                throw new DataNormParseException("Keine DATANORM-Dateien gefunden");
            }

            var vEncoding = Encoding.GetEncoding(437);
            foreach (var vFile in vFiles)
            {
                foreach (var vLine in File.ReadLines(vFile, vEncoding))
                {
                    if (string.IsNullOrWhiteSpace(vLine))
                    {
                        continue;
                    }

                    var vParser = Parsers.FirstOrDefault(pX => pX.CanParseLine(vLine[0]));
                    if (vParser == null)
                    {
                        continue;
                    }

                    var vLines = vParser is DataNormPreisParser ? DataNormPreisParser.Make3LinesFrom1Row(vLine) : new[] { vLine };
                    foreach (var vEinzelLine in vLines)
                    {
                        var vSatz = vParser.ParseLine(vEinzelLine);
                        if (vSatz != null)
                        {
                            yield return vSatz;
                        }
                    }
                }
            }
        }
    }
}
