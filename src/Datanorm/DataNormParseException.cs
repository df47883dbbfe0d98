/*
 * Thrown when a value of a Datanorm file cannot be read or written, or when a folder holds no
 * Datanorm files.
 */
using System;

namespace SelteFen.Datanorm
{
    public class DataNormParseException : Exception
    {
        public DataNormParseException(string pMessage) : base(pMessage)
        {
        }
    }
}
