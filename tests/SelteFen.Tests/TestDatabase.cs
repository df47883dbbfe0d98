using System;
using System.Data.Entity;
using SelteFen.DAL;

// The program keeps its data in static caches (AppData, AppSettings) over one database: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SelteFen.Tests
{
    /// <summary>
    /// The test database: the program's model (DAL.DbDal.csdl/msl with DbDal.Effort.ssdl) on Effort's
    /// in-memory provider, named "DbDal" in App.config, so the program's own new DbDal("DbDal") and
    /// new DbDal() reach it. The tables are created once; data stays for the whole test run.
    /// </summary>
    public static class TestDatabase
    {
        private static readonly object Lock = new object();
        private static bool _created;

        public static void EnsureCreated()
        {
            lock (Lock)
            {
                if (_created) return;
                // App.config names DbDal.Effort.ssdl relative to the test output folder.
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                System.Data.Entity.Database.SetInitializer<DbDal>(null);
                using (var vDal = new DbDal("DbDal"))
                    vDal.Database.CreateIfNotExists();
                _created = true;
            }
        }
    }
}
