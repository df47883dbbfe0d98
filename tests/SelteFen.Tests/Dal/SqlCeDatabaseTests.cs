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
    /// script, on the SQL CE stand-in, read back with SqlCeCommand as DbHelpers and the converters
    /// read such files.
    /// </summary>
    public class SqlCeDatabaseTests
    {
        [Fact]
        public void CreateNewDatabaseEf3SqlCe_MakesEveryTableOfTheModel_AndARowIsReadBack()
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

                    var vInsert = new SqlCeCommand("INSERT INTO [Einstellungen] ([Name], [Value], [LastDateChanged]) VALUES (@Name, @Value, @Datum)", vConnection);
                    vInsert.Parameters.AddWithValue("@Name", "UpdateDBVersion");
                    vInsert.Parameters.AddWithValue("@Value", "4.0.46");
                    vInsert.Parameters.AddWithValue("@Datum", DateTime.Now);
                    vInsert.ExecuteNonQuery();
                    var vSelect = new SqlCeCommand("SELECT [ID], [Value] FROM [Einstellungen] WHERE [Name] = @Name", vConnection);
                    vSelect.Parameters.AddWithValue("@Name", "UpdateDBVersion");
                    using (var vReader = vSelect.ExecuteReader())
                    {
                        Assert.True(vReader.Read());
                        Assert.Equal(1, Convert.ToInt32(vReader[0]));
                        Assert.Equal("4.0.46", vReader[1]);
                    }
                }

                // Creating it again over the same path starts from an empty file.
                DbHelpers.CreateNewDatabaseEf3SqlCe(vPath);
                using (var vConnection = new SqlCeConnection(DbHelpers.GetCeConnectionStringFromPath(vPath)))
                {
                    vConnection.Open();
                    Assert.Equal(0, Convert.ToInt32(new SqlCeCommand("SELECT COUNT(*) FROM [Einstellungen]", vConnection).ExecuteScalar()));
                }
            }
            finally
            {
                Directory.Delete(vDir, true);
            }
        }
    }
}
