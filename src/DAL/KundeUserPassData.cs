/*
 * Pairs a customer ID with one document and that document's stored login.
 */
namespace SelteFen.DAL
{
    public class KundeUserPassData
    {
        public int KundeId { get; set; }
        public Dokument Dokument { get; set; }
        public UserPassData UserPassData { get; set; }
    }
}
