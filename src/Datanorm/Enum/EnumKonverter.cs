/*
 * Maps the enum values back to the single characters used in the file, the inverse of EnumParser
 * for processing flag, price unit and price flag. Each method throws DataNormParseException for
 * any value outside its switch, including a cast integer, instead of mapping it to a default.
 */
namespace SelteFen.Datanorm.Enum
{
    public static class EnumKonverter
    {
        public static char ParseVerarbeitung(DataNormVerarbeitung pVerarbeitungskennzeichen)
        {
            switch ( pVerarbeitungskennzeichen )
            {
                case DataNormVerarbeitung.Neuanlage:
                    return 'N';
                case DataNormVerarbeitung.Änderung:
                    return 'A';
                case DataNormVerarbeitung.Löschung:
                    return 'L';
                default:
                    throw new DataNormParseException( "Verarbeitungskennzeichen nicht korrekt erkannt" );
            }
        }

        /// <summary>
        /// Per1 to Per1000 become '0' to '3', so Per100 gives '2', which EnumParser.ParseEinheit
        /// reads back as Per100.
        /// </summary>
        public static char ParseEinheit( DataNormMengenEinheit pPreisEinheit )
        {
            switch ( pPreisEinheit )
            {
                case DataNormMengenEinheit.Per1:
                    return '0';
                case DataNormMengenEinheit.Per10:
                    return '1';
                case DataNormMengenEinheit.Per100:
                    return '2';
                case DataNormMengenEinheit.Per1000:
                    return '3';
                    
                default:
                    throw new DataNormParseException( "PreisEinheit nicht korrekt erkannt" );
            }
        }

        public static char ParsePreisKennzeichen( PreisKennzeichen pPreisKennzeichnung )
        {
            switch ( pPreisKennzeichnung )
            {
                // Only the two known price flags map; unlike EnumParser, there is no fallback to a
                // setting.
                case PreisKennzeichen.Listenpreis:
                    return '1';
                case PreisKennzeichen.Einkaufspreis:
                    return '2';
                default:
                    throw new DataNormParseException( "PreisKennzeichen nicht korrekt erkannt" );
            }
        }
    }
}
