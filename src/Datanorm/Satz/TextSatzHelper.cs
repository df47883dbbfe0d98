/*
 * One numbered line of a long text; a T or E record holds up to two of them.
 */
namespace SelteFen.Datanorm.Satz
{
    public class TextSatzHelper
    {
        public decimal Zeilennummer { get; set; }
        public string Text { get; set; }
    }
}
