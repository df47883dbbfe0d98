/*
 * Parses a T or E long-text line into a DataNormTextSatz that holds up to two numbered text lines,
 * picking fields by position. Any exception inside ParseLine is swallowed and turns into null, for
 * example an empty processing field being indexed. A processing letter other than N, A or L also
 * gives null.
 */
using System;
using SelteFen.Datanorm.Satz;
using SelteFen.Datanorm.Enum;

namespace SelteFen.Datanorm.Parser
{
    internal class DataNormTextSatzParser :IDataNormParser
    {
        public bool CanParseLine(char pStartingLetter)
        {
            return (pStartingLetter == 'T') || (pStartingLetter == 'E');
        }

        public DataNormSatz ParseLine( string pLine )
        {
            try
            {
                DataNormTextSatz dataNormTextSatz = new DataNormTextSatz();
                if (pLine != null)
                {
                    string[] tValues = pLine.Split( ';' );

                    if (tValues.Length >0)
                    {
                        // Field 0 keeps the record letter, which is the only thing that tells T
                        // lines from E lines once both have gone through this parser.
                        dataNormTextSatz.TOrERecord = tValues[ 0 ];
                    }
                    if (tValues.Length > 1)
                    {
                        string verarbeitungKennzeichen = tValues[ 1 ];
                        if (!EnumParser.CheckVerarbeitung(verarbeitungKennzeichen[0]))
                        {
                            return null;
                        }

                        dataNormTextSatz.Verarbeitung = EnumParser.ParseVerarbeitung( verarbeitungKennzeichen[ 0 ] );
                    }
                    if (tValues.Length > 2)
                    {
                        dataNormTextSatz.Langtextnummer = tValues[ 2 ]; 
                    }
                    // Fields 3, 5 and 8 are never read, and the second text line sits three places
                    // after the first. A line number that does not parse leaves TryParse's 0, so
                    // "1a" gives 0. Blank fields are skipped, which leaves the record's own
                    // default.
                    if (tValues.Length > 4 && !string.IsNullOrWhiteSpace( tValues[ 4 ] ))
                    {
                        decimal newdezimalValue;
                        decimal.TryParse( tValues[ 4 ], out newdezimalValue );
                        dataNormTextSatz.Zeilennummer1 = newdezimalValue;
                    }
                    if (tValues.Length > 6 && !string.IsNullOrWhiteSpace( tValues[ 6 ] ))
                    {
                        dataNormTextSatz.Langtextzeile1 = tValues[ 6 ];
                    }
                    if (tValues.Length > 7 && !string.IsNullOrWhiteSpace( tValues[ 7 ] ))
                    {
                        decimal newdezimalValue;
                        decimal.TryParse( tValues[ 7 ], out newdezimalValue );
                        dataNormTextSatz.Zeilennummer2 = newdezimalValue;
                    }
                    if (tValues.Length > 9 && !string.IsNullOrWhiteSpace( tValues[ 9 ] ))
                    {
                        dataNormTextSatz.Langtextzeile2 = tValues[9];
                    }
                    
                }

                return dataNormTextSatz;
            }
            catch (System.Exception)
            {
            }
            return null;
        }
    }
}
