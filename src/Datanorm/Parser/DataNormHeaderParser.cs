/*
 * Reads the V header line as fixed-width text: a ddMMyy date from position 2, three information
 * texts of 40, 40 and 35 characters, a two-digit version and a three-letter currency, ending at
 * position 128.
 */
namespace SelteFen.Datanorm.Parser
{
    using System;
    using SelteFen.Datanorm.Satz;

    public class DataNormHeaderParser :IDataNormParser
    {
        #region Public Methods and Operators

        public SelteFen.Datanorm.Satz.DataNormSatz ParseLine(string pLine)
        {
            // A null or empty line is rejected before the try, so this ArgumentException reaches
            // the caller and is not logged.
            if (string.IsNullOrEmpty(pLine))
            {
                throw new ArgumentException("Empty Header Line");
            }

            var  dataNormHeader = new DataNormHeader();
            // Any failure is logged, such as a bad date or a line under 128 characters. The header
            // is still returned with whatever was set before the failure: a 100-character line
            // keeps the date and the first two texts.
            try
            {
                string tDatum = pLine.Substring(2, 6);
                dataNormHeader.Datum = DateTime.ParseExact(tDatum, "ddMMyy", System.Globalization.CultureInfo.InvariantCulture);
                dataNormHeader.InformationsText1 = pLine.Substring(8, 40);
                dataNormHeader.InformationsText2 = pLine.Substring(48, 40);
                dataNormHeader.InformationsText3 = pLine.Substring(88, 35);
                dataNormHeader.Version = Int32.Parse(pLine.Substring(123, 2));
                dataNormHeader.Währung = pLine.Substring(125, 3);
            }
            catch (Exception e)
            {
                Konfig.Common.LogException(e);
                
            }

            return dataNormHeader;
        }

        #endregion
        public bool CanParseLine( char pStartingLetter )
        {
             return pStartingLetter == 'V';
        }
    }
}
