/*
 * Converts the single characters and short codes of a file line into enum values. The processing
 * flag is strict: ParseVerarbeitung throws on unknown letters, so the parsers call
 * CheckVerarbeitung first and return null instead. Price unit and price flag are lenient and fall
 * back to a default, so odd values there never stop a line from parsing.
 */
using SelteFen.AppDataSettings;

namespace SelteFen.Datanorm.Enum
{
    public static class EnumParser
    {
        public static DataNormVerarbeitung ParseVerarbeitung( char pVerarbeitungskennzeichen )
        {
            switch (pVerarbeitungskennzeichen)
            {
                case 'A':
                    return DataNormVerarbeitung.Änderung;

                case 'L':
                    return DataNormVerarbeitung.Löschung;

                case 'N':
                    return DataNormVerarbeitung.Neuanlage;

                default:
                    throw new DataNormParseException("Verarbeitungskennzeichen nicht korrekt erkannt");
            }
        }
        /// <summary>
        /// Accepts exactly the letters ParseVerarbeitung handles; lowercase n, a or l return false.
        /// </summary>
        public static bool CheckVerarbeitung(char pVerarbeitungskennzeichen )
        {
            if (pVerarbeitungskennzeichen=='N')
            {
                return true;
            }
            if (pVerarbeitungskennzeichen == 'A')
            {
                return true;
            }
            if (pVerarbeitungskennzeichen == 'L')
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Null, empty and unknown codes all fall through to Per1, so "4" and "" both give per 1.
        /// </summary>
        public static DataNormMengenEinheit ParseEinheit( string pPreisEinheit )
        {
            switch ( pPreisEinheit )
            {
                case "0":
                    return DataNormMengenEinheit.Per1;
                case "1":
                    return DataNormMengenEinheit.Per10;
                case "2":
                    return DataNormMengenEinheit.Per100;
                case "3":
                    return DataNormMengenEinheit.Per1000;
                    
                default:
                    return DataNormMengenEinheit.Per1;
            }
        }

        public static PreisKennzeichen ParsePreisKennzeichen( string pPreisKennzeichnung )
        {
            switch ( pPreisKennzeichnung )
            {
                case "1":
                    return PreisKennzeichen.Listenpreis;
                case "2":
                    return PreisKennzeichen.Einkaufspreis;
                default:
                    // The fallback reads AppSettings.PreiseSindBrutto on every call, so changing
                    // the setting changes how later lines without a valid flag are read: true
                    // gives list price, false gives purchase price.
                    return AppSettings.PreiseSindBrutto ? PreisKennzeichen.Listenpreis : PreisKennzeichen.Einkaufspreis;
            }
        }
    }
}
