/*
 * Turns an A article line into a DataNormHauptSatz1 by reading semicolon-separated fields by
 * position and converting the price flag, price unit and price on the way. Fields are set only
 * when the line reaches them, so short lines give partly filled records, and field 3 is never
 * read. Any exception is swallowed and gives null, as does a processing letter other than N, A or
 * L.
 */
using System;
using SelteFen.Datanorm.Satz;
using SelteFen.Datanorm.Enum;

namespace SelteFen.Datanorm.Parser
{
    internal class DataNormHauptSatzParser :IDataNormParser
    {
        public bool CanParseLine( char pStartingLetter )
        {
             return pStartingLetter == 'A';
        }

        public DataNormSatz ParseLine( string pLine )
        {
            try
            {
                DataNormHauptSatz1 dataNormHauptsatz = new DataNormHauptSatz1();
                string[] tValues = pLine.Split( ';' );
                if (tValues.Length > 1)
                {
                    string verarbeitungKennzeichen = tValues[ 1 ];
                    if (!EnumParser.CheckVerarbeitung(verarbeitungKennzeichen[0]))
                    {
                        return null;
                    }
                    dataNormHauptsatz.Verarbeitung = EnumParser.ParseVerarbeitung( verarbeitungKennzeichen[ 0 ] ); 
                }
                if (tValues.Length > 2)
                {
                    dataNormHauptsatz.ArtikelNummer = tValues[ 2 ];
                }
                if (tValues.Length > 4)
                {
                    dataNormHauptsatz.Kurztextzeile1 = tValues[ 4 ];
                }
                if (tValues.Length > 5)
                {
                    dataNormHauptsatz.Kurztextzeile2 = tValues[ 5 ];
                }
                if (tValues.Length > 6)
                {
                    // An unknown or empty flag does not fail: ParsePreisKennzeichen falls back to
                    // list or purchase price depending on AppSettings.PreiseSindBrutto.
                    dataNormHauptsatz.Preiskennzeichen = EnumParser.ParsePreisKennzeichen( tValues[ 6 ] ); 
                }
                if (tValues.Length > 7)
                {
                    // Codes 0 to 3 select per 1, 10, 100 or 1000, and anything else counts as per
                    // 1.
                    dataNormHauptsatz.Preiseinheit = EnumParser.ParseEinheit(tValues[ 7 ]);
                }
                if (tValues.Length > 8)
                {
                    dataNormHauptsatz.Mengeneinheit = tValues[ 8 ];
                }
                if (tValues.Length > 9)
                {
                    decimal newdezimalValue;
                    // The field holds the price in hundredths, so "12345" becomes 123.45. If it
                    // does not parse, Preis is left unset instead of being set to 0.
                    if (decimal.TryParse(tValues[9], out newdezimalValue))
                    {
                        dataNormHauptsatz.Preis = newdezimalValue/100;
                    }
                }
                if (tValues.Length > 10)
                {
                    dataNormHauptsatz.Rabattgruppe = tValues[ 10 ];
                }
                if (tValues.Length > 11)
                {
                    dataNormHauptsatz.Hauptwarengruppe = tValues[ 11 ];
                }
                if (tValues.Length > 12)
                {
                    dataNormHauptsatz.LangtextbausteinNummer = tValues[ 12 ];
                }

                return dataNormHauptsatz;
            }
            catch (System.Exception)
            {
            }
            return null;
        }
    }
}
