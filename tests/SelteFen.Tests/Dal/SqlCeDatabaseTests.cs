using System;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using SelteFen.DAL;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Dal
{
    /// <summary>
    /// A new SQL CE database file made by DbHelpers.CreateNewDatabaseEf3SqlCe from its create
    /// script, on the SQL CE stand-in: it holds every table and column of the model.
    /// </summary>
    public class SqlCeDatabaseTests
    {
        [Fact]
        public void CreateNewDatabaseEf3SqlCe_MakesEveryTableOfTheModel()
        {
            TestDatabase.EnsureCreated();
            var vDir = Path.Combine(Path.GetTempPath(), "SelteFen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(vDir);
            var vPath = Path.Combine(vDir, "SelteFenDatabase.sdf");
            try
            {
                DbHelpers.CreateNewDatabaseEf3SqlCe(vPath);

                // The tables and columns of the model's store schema (the SSDL the program reads).
                EntitySet[] vTabellen;
                using (var vCtx = new DbDal("DbDal"))
                {
                    vCtx.Einstellungen.Any();
                    vTabellen = ((IObjectContextAdapter)vCtx).ObjectContext.MetadataWorkspace
                        .GetItems<EntityContainer>(DataSpace.SSpace).Single().BaseEntitySets.OfType<EntitySet>().ToArray();
                }

                using (var vConnection = new SqlCeConnection(DbHelpers.GetCeConnectionStringFromPath(vPath)))
                {
                    vConnection.Open();
                    foreach (var vTabelle in vTabellen)
                    {
                        var vName = vTabelle.Table ?? vTabelle.Name;
                        using (var vReader = new SqlCeCommand("SELECT * FROM [" + vName + "]", vConnection).ExecuteReader())
                        {
                            var vSpalten = Enumerable.Range(0, vReader.FieldCount).Select(vReader.GetName).OrderBy(pX => pX);
                            Assert.Equal(vTabelle.ElementType.Properties.Select(pX => pX.Name).OrderBy(pX => pX), vSpalten);
                        }
                    }
                }
            }
            finally
            {
                Directory.Delete(vDir, true);
            }
        }
    }
}
