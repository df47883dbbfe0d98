/*
 * Parses P price lines into DataNormPreisSatz records, and can first split a line that carries
 * several price groups into separate lines. ParseLine reads only fields 1 to 4, so such a line has
 * to go through Make3LinesFrom1Row first, and each resulting line is then parsed on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelteFen.Datanorm.Satz;
using SelteFen.Datanorm.Enum;

namespace SelteFen.Datanorm.Parser
{
    internal class DataNormPreisParser :IDataNormParser
    {
        public bool CanParseLine( char pStartingLetter )
        {
             return pStartingLetter == 'P';
        }

        public DataNormSatz ParseLine( string pLine )
        {
            try
            {
                DataNormPreisSatz dataNormPreisSatz = new DataNormPreisSatz();
                if (pLine != null)
                {
                    string[] tValues = pLine.Split( ';' );

                    if (tValues.Length > 1)
                    {
                        // Unlike the other parsers, the processing flag is stored as raw text
                        // without being checked against N, A or L.
                        string verarbeitungsKennzeichen = tValues[ 1 ];
                        dataNormPreisSatz.Verarbeitungskennzeichen = verarbeitungsKennzeichen;
                    }

                    if (tValues.Length > 2)
                    {
                        dataNormPreisSatz.ArtikelNummer = tValues[ 2 ];
                    }

                    // Flag and price are set together, and only when field 4 exists. A price in
                    // hundredths such as "4999" becomes 49.99, and one that does not parse becomes
                    // 0.
                    if (tValues.Length > 4)
                    {
                        dataNormPreisSatz.Preiskennzeichen = EnumParser.ParsePreisKennzeichen( tValues[ 3 ] );
                        decimal newdezimalValue;
                        decimal.TryParse(tValues[4], out newdezimalValue);
                        dataNormPreisSatz.Preis = newdezimalValue/100;
                    }
                }

                return dataNormPreisSatz;
            }
            catch (System.Exception)
            {
            }
            return null;
        }

        public static string[] Make3LinesFrom1Row(string pLine)
        {
            List<string> lStrings = new List<string>();
            if (pLine == null)
            {
                return lStrings.ToArray();
            }

            string[] tValues = pLine.Split( ';' );
           
            // The first four characters, such as "P;A;" for a one-letter flag, prefix the second
            // and third groups, so each group's first field lands at index 2, where ParseLine
            // reads the article number. A line under four characters throws
            // ArgumentOutOfRangeException.
            string pZero = pLine.Substring(0, 4);
            string pFirst  = string.Join(";",tValues.Take(11));
            // A group made only of separators is dropped, and so is a group left empty because the
            // line has too few fields. The result therefore holds up to three lines.
            if (!pFirst.All(x=>x==';'))
            {
                lStrings.Add(pFirst);
            }
            string pSecond = string.Join(";", tValues.Skip(11).Take(9));
            if (!pSecond.All(x => x == ';'))
            {
                lStrings.Add(pZero + pSecond);
            }
            string pThird  = string.Join(";", tValues.Skip(20).Take(9));
            if (!pThird.All(x => x == ';'))
            {
                lStrings.Add(pZero + pThird);
            }

            return lStrings.ToArray();
        }
    }
}
