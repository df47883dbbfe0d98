using System;
using System.IO;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Start
{
    /// <summary>
    /// The restore of a backup as the start page runs it (StartUserControl: ExtractZip into the
    /// program folder, then CheckEasyFirmaVersion picks the restore routine). ZipHelper.MakeAutoBackup
    /// does not run under Mono (its folder comes from Extensions.GetSicherungVerzeichnisPfad, whose
    /// error path names the WPF message box), nor does DbHelpers.RestoreSelteFenDb (its SQL Server
    /// branch opens a WPF window); the backup here is written by ZipHelper.AddFileToZip, which puts
    /// the database file into the archive under its name, as the backup does.
    /// </summary>
    public class BackupRestoreTests
    {
        [Fact]
        public void Backup_OfTheDatabaseFile_IsUnpackedAndTakenAsADatabaseOfThisProgram()
        {
            TestDatabase.EnsureCreated();
            var vDir = Path.Combine(Path.GetTempPath(), "SelteFen-" + Guid.NewGuid().ToString("N"));
            var vDb = Path.Combine(vDir, "SelteFenDatabase.sdf");
            var vZip = Path.Combine(vDir, "Sicherung.zip");
            Directory.CreateDirectory(vDir);
            try
            {
                DbHelpers.CreateNewDatabaseEf3SqlCe(vDb);
                ZipHelper.AddFileToZip(vZip, vDb);

                var vRestored = ZipHelper.ExtractZip(vZip, Path.Combine(vDir, "Programm"));

                Assert.Equal(Path.Combine(vDir, "Programm", "SelteFenDatabase.sdf"), vRestored);
                Assert.Equal(File.ReadAllBytes(vDb), File.ReadAllBytes(vRestored));
                Assert.Equal(DbHelpers.EasyFirmaVersion.SelteFen, DbHelpers.CheckEasyFirmaVersion(vRestored));
            }
            finally
            {
                Directory.Delete(vDir, true);
            }
        }
    }
}
