/*
 * One parser per record kind: DataNormParser asks each parser whether it takes a line by its first
 * letter, and the first one that does turns the line into a record.
 */
using SelteFen.Datanorm.Satz;

namespace SelteFen.Datanorm.Parser
{
    public interface IDataNormParser
    {
        bool CanParseLine(char pStartingLetter);

        /// <summary>
        /// Returns null for a line the parser rejects.
        /// </summary>
        DataNormSatz ParseLine(string pLine);
    }
}
