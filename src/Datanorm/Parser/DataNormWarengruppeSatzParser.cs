/*
 * Turns an S product group line into a DataNormWarengruppeSatz with the main group and group
 * numbers and their names from fields 2 to 5.
 */
using SelteFen.Datanorm.Enum;
using SelteFen.Datanorm.Satz;

namespace SelteFen.Datanorm.Parser
{

    public class DataNormWarengruppeSatzParser :IDataNormParser
    {
        #region Public Methods and Operators
        public bool CanParseLine( char pStartingLetter )
        {
             return pStartingLetter == 'S';
        }
        public DataNormSatz ParseLine( string pLine )
        {
            DataNormWarengruppeSatz dataNormWarengruppeSatz = new DataNormWarengruppeSatz();
            string[] tValues = pLine.Split( ';' );
            // Field 1 is never read: every group record is marked as new whatever the line's
            // processing letter. There is no try block, so a null line throws.
            dataNormWarengruppeSatz.Verarbeitung = DataNormVerarbeitung.Neuanlage;
            if (tValues.Length > 2)
            {
                dataNormWarengruppeSatz.Hauptwarengruppe = tValues[ 2 ];
            }
            if (tValues.Length > 3)
            {
                dataNormWarengruppeSatz.HauptwarengruppeBezeichnung = tValues[ 3 ];
            }
            if (tValues.Length > 4)
            {
                dataNormWarengruppeSatz.Warengruppe = tValues[ 4 ];
            }
            if (tValues.Length > 5)
            {
                dataNormWarengruppeSatz.WarengruppeBezeichnung = tValues[ 5 ];
            }
            return dataNormWarengruppeSatz;
        }
        #endregion
    }
}
