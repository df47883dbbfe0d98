/*
 * An A record paired with one of its B records (or none), the first step of the import page's join.
 */
namespace SelteFen.Datanorm.Satz
{
    public class DataNormHauptSatz1HauptSatz2
    {
        public DataNormHauptSatz1 HauptSatz1 { get; set; }
        public DataNormHauptSatz2 HauptSatz2 { get; set; }
    }
}
