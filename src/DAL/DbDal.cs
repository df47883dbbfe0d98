/*
 * Entity Framework context over the app's database, exposing one DbSet per table. The model is
 * defined outside code (Database First), so Code First model building is refused with
 * UnintentionalCodeFirstException.
 */
namespace SelteFen.DAL
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.SqlClient;

    public class DbDal : DbContext
    {
        /// <summary>
        /// Uses the connection string named DbDal and, unlike the other constructors, keeps proxy
        /// creation on.
        /// </summary>
        public DbDal() : base("name=DbDal")
        {
            Configuration.LazyLoadingEnabled = false;

        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<Buchung> Buchungen { get; set; }
        public virtual DbSet<DokText> DokTexte { get; set; }
        public virtual DbSet<Dokument> Dokumente { get; set; }
        public virtual DbSet<Einstellung> Einstellungen { get; set; }
        public virtual DbSet<Kunde> Kunden { get; set; }
        public virtual DbSet<Position> Positionen { get; set; }
        public virtual DbSet<Produkt> Produkte { get; set; }
        public virtual DbSet<Wiederholung> Wiederholungen { get; set; }
        public virtual DbSet<Zeiterfassung> Zeiterfassungen { get; set; }
        public virtual DbSet<LicenseKey> LicenseKeys { get; set; }
        public virtual DbSet<Anlagenbuchhaltung> Anlagenbuchhaltung { get; set; }
        public virtual DbSet<UserPassData> UserPassData { get; set; }

        public virtual DbSet<Text> Texte { get; set; }

        public virtual DbSet<Anhang> Anhaenge { get; set; }

        /// <summary>
        /// Reads the named connection string from the executable's configuration file; a missing
        /// name leaves the indexer result null, and the call then fails with
        /// NullReferenceException.
        /// </summary>
        private static string GetConnectionString(string name)
        {
            var vConStr = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None)
                .ConnectionStrings
                .ConnectionStrings[name]
                .ConnectionString;

            return vConStr;
        }

        public DbDal(string pName) : base(GetConnectionString(pName))
        {
            Configuration.LazyLoadingEnabled = false;
            Configuration.ProxyCreationEnabled = false;
        }

        /// <summary>
        /// Takes a ready connection string; the flag only separates this signature from the
        /// name-based constructor.
        /// </summary>
        public DbDal(string pConnString, bool fromConnString = true) : base(pConnString)
        {
            Configuration.LazyLoadingEnabled = false;
            Configuration.ProxyCreationEnabled = false;
        }
    }
}
