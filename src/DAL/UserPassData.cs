/*
 * Database row holding a company's generated database name, user name and password, optionally
 * linked to a document.
 */
using System;

namespace SelteFen.DAL
{
    public class UserPassData
    {
        public int ID { get; set; }
        public DateTime Created { get; set; }
        public string DbName { get; set; }
        public string CompanyName { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public int? DokumentID { get; set; }
        public virtual Dokument Dokument { get; set; }
    }
}
