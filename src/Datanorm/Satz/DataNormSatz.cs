/*
 * Base of every record read from a Datanorm file. DataNormParser returns all records as this type,
 * and the import page sorts them by their concrete type.
 */
using SelteFen.Datanorm.Enum;

namespace SelteFen.Datanorm.Satz
{
    public abstract class DataNormSatz
    {
        public DataNormVerarbeitung Verarbeitung { get; set; }
    }
}
