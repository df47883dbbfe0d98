/*
 * Turns a semicolon-separated dimension text line, whose record letter is D, into a
 * DataNormDimensionsSatz by copying fields by position, each only when the line has that many
 * fields. A processing flag other than N, A or L makes ParseLine return null instead of a record.
 */
using SelteFen.Datanorm.Satz;
using SelteFen.Datanorm.Enum;

namespace SelteFen.Datanorm.Parser
{
    internal class DataNormDimensionsSatzParser :IDataNormParser
    {
        public bool CanParseLine( char pStartingLetter )
        {
            return pStartingLetter == 'D';
        }

        public DataNormSatz ParseLine( string pLine )
        {
            DataNormDimensionsSatz dataNormDimensionsSatz = new DataNormDimensionsSatz();
            string[] tValues = pLine.Split( ';' );
            if (tValues.Length > 1)
            {
                string verarbeitungKennzeichen = tValues[ 1 ];
                // CheckVerarbeitung runs first so that ParseVerarbeitung, which throws on any
                // other letter, is only reached with N, A or L.
                if (verarbeitungKennzeichen.Length == 0 || !EnumParser.CheckVerarbeitung(verarbeitungKennzeichen[0]))
                {
                    return null;
                }
                dataNormDimensionsSatz.Verarbeitung = EnumParser.ParseVerarbeitung( verarbeitungKennzeichen[ 0 ] ); 
            }

            if (tValues.Length > 2)
            {
                dataNormDimensionsSatz.ArtikelNummer = tValues[ 2 ];
            }
            if (tValues.Length > 3)
            {
                dataNormDimensionsSatz.Dimensionstextnummer = tValues[ 3 ];
            }
            if (tValues.Length > 4)
            {
                dataNormDimensionsSatz.Zeilennummer = tValues[ 4 ];
            }
            if (tValues.Length > 5)
            {
                dataNormDimensionsSatz.Unterkennzeichen = tValues[ 5 ];
            }
            if (tValues.Length > 6)
            {
                dataNormDimensionsSatz.Textzeile = tValues[ 6 ];
            }
            if (tValues.Length > 7)
            {
                dataNormDimensionsSatz.Einfügetextbausteinnummer = tValues[ 7 ];
            }
            // When field 4 is E or T and there are more than seven fields, field 5 replaces the
            // value set from field 7: for "D;N;X;1;E;S;Txt;9" the result is "S", not "9".
            if (tValues.Length > 4 && (tValues[4]=="E" || tValues[ 4 ] == "T"))
            {
                if (tValues.Length > 7)
                {
                    dataNormDimensionsSatz.Einfügetextbausteinnummer = tValues[ 5 ];
                }
            }

            return dataNormDimensionsSatz;
        }
    }
}
