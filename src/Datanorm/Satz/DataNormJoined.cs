/*
 * One article as the import page joins it: the A record, its B record and goods group (either may
 * be null), its dimension records and the text records of its long text number.
 */
using System.Collections.Generic;

namespace SelteFen.Datanorm.Satz
{
    public class DataNormJoined
    {
        public DataNormHauptSatz1 HauptSatz1 { get; set; }
        public DataNormHauptSatz2 HauptSatz2 { get; set; }
        public DataNormWarengruppeSatz WarengruppeSatz { get; set; }
        public List<DataNormDimensionsSatz> DimensionsSatze { get; set; } = new List<DataNormDimensionsSatz>();
        public List<DataNormTextSatz> TextSatze { get; set; } = new List<DataNormTextSatz>();
    }
}
