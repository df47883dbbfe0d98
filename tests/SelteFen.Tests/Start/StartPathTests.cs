using System;
using System.IO;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Start
{
    /// <summary>
    /// The start path's logic that runs without WPF (App.ApplicationStartup): the user settings
    /// read from the INI file, then the check of the SQL CE database file the connection names,
    /// on the SQL CE stand-in. (The upgrade that follows, DbHelpers.UpdateEf3Db, runs its scripts
    /// through EF, whose SQL CE provider has no stand-in, and reports failing lines through
    /// Common.HandleException, whose body names the WPF message box: not run here.)
    /// </summary>
    public class StartPathTests
    {
        [Fact]
        public void Start_ReadsTheUserSettings_AndChecksTheDatabaseFileTheConnectionNames()
        {
            TestDatabase.EnsureCreated();
            ClientConfiguration.Ensure();
            var vDir = Path.Combine(Path.GetTempPath(), "SelteFen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(vDir);
            var vPath = Path.Combine(vDir, "SelteFenDatabase.sdf");
            var vConnectionString = DbHelpers.GetConnectionString();
            var vIni = Constants.IniFilePath;
            Constants.IniFilePath = Path.Combine(vDir, Constants.IniFileName);
            try
            {
                // What the previous run left: a new database chosen in the settings.
                DbHelpers.CreateNewDatabaseEf3SqlCe(vPath);
                DbHelpers.SetEF3SqlCeConnectionString(vPath);
                UserSettings.NotfallModus = false;
                UserSettings.Save();
                UserSettings.NotfallModus = true;

                // ReadUserSettings
                UserSettings.Load();
                Assert.False(UserSettings.NotfallModus);
                Assert.Equal(DbHelpers.GetConnectionString(), UserSettings.ConnectionString);

                // The database check: a compact connection whose file exists starts normally ...
                Assert.True(DbHelpers.RunSqlCompact);
                Assert.Equal(vPath, DbHelpers.GetAbsoluteConnectionStringPath());
                Assert.True(File.Exists(DbHelpers.GetAbsoluteConnectionStringPath()));

                // ... a missing file sends the start to the question for the default database.
                File.Delete(vPath);
                Assert.False(File.Exists(DbHelpers.GetAbsoluteConnectionStringPath()));
            }
            finally
            {
                DbHelpers.SetConnectionString(vConnectionString);
                Constants.IniFilePath = vIni;
                UserSettings.Load();
                Directory.Delete(vDir, true);
            }
        }
    }
}
