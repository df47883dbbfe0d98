/*
 * Turns a B line with extra article data into a DataNormHauptSatz2, copying fields by position as
 * plain strings and only when the line reaches them. A processing letter other than N, A or L
 * gives null. Unlike the A parser there is no try block, so any other exception reaches the
 * caller.
 */
using SelteFen.Datanorm.Satz;
using SelteFen.Datanorm.Enum;

namespace SelteFen.Datanorm.Parser
{
    internal class DataNormHauptSatzParser2 :IDataNormParser
    {
        public bool CanParseLine( char pStartingLetter )
        {
             return pStartingLetter == 'B';
        }

        public DataNormSatz ParseLine( string pLine )
        {
            DataNormHauptSatz2 dataNormHauptsatz2 = new DataNormHauptSatz2();
            string[] tValues = pLine.Split( ';' );
            if (tValues.Length > 1)
            {
                string verarbeitungKennzeichen = tValues[ 1 ];
                if (verarbeitungKennzeichen.Length == 0 || !EnumParser.CheckVerarbeitung(verarbeitungKennzeichen[0]))
                {
                    return null;
                }
                dataNormHauptsatz2.Verarbeitung = EnumParser.ParseVerarbeitung( verarbeitungKennzeichen[ 0 ] ); 
            }

            if (tValues.Length > 2)
            {
                dataNormHauptsatz2.ArtikelNummer = tValues[ 2 ];
            }
            if (tValues.Length > 3)
            {
                dataNormHauptsatz2.Matchcode = tValues[ 3 ];
            }
            if (tValues.Length > 4)
            {
                dataNormHauptsatz2.AlternativArtikelnummer = tValues[ 4 ];
            }
            if (tValues.Length > 5)
            {
                dataNormHauptsatz2.Katalogseite = tValues[ 5 ];
            }
            // Fields 6 to 8 are never read, so EAN comes straight from field 9.
            if (tValues.Length > 9)
            {
                dataNormHauptsatz2.EAN = tValues[ 9 ];
            }
            if (tValues.Length > 10)
            {
                dataNormHauptsatz2.AnbindungsNummer = tValues[ 10 ];
            }
            if (tValues.Length > 11)
            {
                dataNormHauptsatz2.Warengruppe = tValues[ 11 ];
            }
            // Kostenart is written only when field 12 is a whole number. "7" gives 7, while "" or
            // "x" leave the record's own default.
            var number = 0;
            if (tValues.Length > 12 && int.TryParse(tValues[12], out number))
            {
                dataNormHauptsatz2.Kostenart = number;
            }
            if (tValues.Length > 13)
            {
                dataNormHauptsatz2.VerpackungsMenge = tValues[ 13 ];
            }
            if (tValues.Length > 14)
            {
                dataNormHauptsatz2.ReferenznummerErstellerKürzel = tValues[ 14 ];
            }
            if (tValues.Length > 15)
            {
                dataNormHauptsatz2.Referenznummer = tValues[ 15 ];
            }


            return dataNormHauptsatz2;
        }
    }
}
