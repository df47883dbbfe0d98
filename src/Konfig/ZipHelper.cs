/*
 * Zip archives of the program (System.IO.Compression): data backups (the SQL CE database file,
 * optionally with the report templates and the receipts) made by dialog, automatically or for
 * every company, the restore of the sample-data backup, template backups, and the small archives
 * of texts and charts of accounts, read as a map from entry name to text. A restore unpacks the
 * database file; DbHelpers then puts it in place of the current one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Windows;
using AppSettingsLoc = SelteFen.AppDataSettings.Localization.AppSettings;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.Konfig
{
    public static class ZipHelper
    {
        private const string VorlagenFolder = "Vorlagen";
        private const string BelegeFolder = "Belege";
        private const string ZipFilter = "*.zip|*.zip";

        #region Sicherung

        /// <summary>
        /// Asks for the backup file and writes the backup; false when cancelled or when the
        /// database is on a SQL Server (no file to back up).
        /// </summary>
        public static async Task<bool> MakeBackupDialog(bool pWithVorlagen = false, bool pWithBelege = false)
        {
            if (!DbHelpers.RunSqlCompact)
            {
                MessageBox.ShowInformation(AppSettingsLoc.ImSQLServerModusKannKeineManuelleSicherung, AppSettingsLoc.Sicherung);
                return false;
            }

            var vDialog = new SaveFileDialog
            {
                Title = AppSettingsLoc.SicherungErstellen,
                Filter = ZipFilter,
                FileName = GetBackupFileName(),
                InitialDirectory = string.Empty.GetSicherungVerzeichnisPfad() ?? string.Empty.GetBackupPath()
            };

            if (vDialog.ShowDialog() != true)
                return false;

            await Task.Run(() => CreateBackup(vDialog.FileName, pWithVorlagen, pWithBelege));
            return true;
        }

        /// <summary>
        /// Writes a backup with a time-stamped name into the backup folder of the settings; on a
        /// SQL Server there is no database file, so nothing is written.
        /// </summary>
        public static async Task MakeAutoBackup(bool pWithVorlagen = false, bool pWithBelege = false)
        {
            if (!DbHelpers.RunSqlCompact)
            {
                Common.WriteToLogfile("Keine automatische Sicherung: die Datenbank liegt auf einem SQL Server.");
                return;
            }

            var vFolder = string.Empty.GetSicherungVerzeichnisPfad() ?? string.Empty.GetBackupPath();
            await Task.Run(() => CreateBackup(Path.Combine(vFolder, GetBackupFileName()), pWithVorlagen, pWithBelege));
        }

        /// <summary>
        /// Backs up the database files of all companies (SQL Server companies have none) into one
        /// archive, one folder per company.
        /// </summary>
        public static async Task MakeBackupDialogForAllMandant(Window pOwner, List<CompanyFileEntry> pCompanies)
        {
            if (pCompanies == null || pCompanies.Count == 0)
                return;

            var vDialog = new SaveFileDialog
            {
                Filter = ZipFilter,
                FileName = GetBackupFileName(),
                InitialDirectory = string.Empty.GetSicherungVerzeichnisPfad() ?? string.Empty.GetBackupPath()
            };

            if (vDialog.ShowDialog(pOwner) != true)
                return;

            await Task.Run(() =>
            {
                using var vArchive = OpenNew(vDialog.FileName);
                foreach (var vCompany in pCompanies.Where(pX => !pX.IsSqlServer()))
                {
                    var vPath = DbHelpers.GetAbsoluteConnectionStringPath(vCompany.DbPathOrSqlConnection);
                    if (File.Exists(vPath))
                        AddFile(vArchive, vPath, vCompany.Name.MakePathName() + "/" + Path.GetFileName(vPath));
                }
            });
        }

        /// <summary>
        /// The SQL CE database file, and on request the templates and receipts, into a new archive.
        /// </summary>
        private static void CreateBackup(string pZipPath, bool pWithVorlagen, bool pWithBelege)
        {
            using (var vArchive = OpenNew(pZipPath))
            {
                var vDbPath = DbHelpers.GetAbsoluteConnectionStringPath();
                if (File.Exists(vDbPath))
                    AddFile(vArchive, vDbPath, Path.GetFileName(vDbPath));

                if (pWithVorlagen)
                    AddFolder(vArchive, Extensions.GetVorlagenPath(string.Empty, false), VorlagenFolder);

                if (pWithBelege)
                    AddFolder(vArchive, string.Empty.GetBelegePath(), BelegeFolder);
            }

            AppSettings.LastSicherungSaveDateTime = DateTime.Now.ToString(CultureInfo.CurrentCulture);
            AppSettings.Save();
            Common.WriteToLogfile("Sicherung erstellt: " + pZipPath);
        }

        /// <summary>
        /// Restores a backup shipped with the program (sample data) and reloads the data.
        /// </summary>
        public static async Task ExtractZipFromBackup(string pZipFileName)
        {
            var vZipPath = string.Empty.GetImportBeispielPath() + pZipFileName;
            if (!File.Exists(vZipPath))
                vZipPath = pZipFileName.GetExecutingAssemblyPath();

            var vDbPath = await Task.Run(() => ExtractZip(vZipPath, string.Empty.GetBackupPath()));
            if (string.IsNullOrWhiteSpace(vDbPath))
                throw new FileNotFoundException(AppSettingsLoc.DatabaseNotFound, vZipPath);

            await DbHelpers.RestoreSelteFenDb(vDbPath);
            EinstellungDal.DeleteDuplicateEinstellungenKeys();
            await AppData.LoadAllDataAndNotifyAsync();
        }

        private static string GetBackupFileName()
        {
            return "Sicherung SelteFen " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture) + ".zip";
        }

        #endregion

        #region Vorlagen

        /// <summary>
        /// Opens the template export form, which writes the chosen report templates into a
        /// package; true when it was written.
        /// </summary>
        public static bool? BackupVorlagenDialog(Window pOwner)
        {
            return new Windows.Import.ImportVorlagenForm(string.Empty, true) { Owner = pOwner }.ShowDialog();
        }

        /// <summary>
        /// Asks for a template package and opens the template import form on it, which unpacks
        /// the chosen templates into the template folder; null when cancelled.
        /// </summary>
        public static bool? RestoreVorlagenDialog(Window pOwner)
        {
            var vDialog = new OpenFileDialog { Title = AppSettingsLoc.BitteWählenSieDieSicherungDerVorlagen, Filter = ZipFilter };
            if (vDialog.ShowDialog(pOwner) != true)
                return null;

            return new Windows.Import.ImportVorlagenForm(vDialog.FileName, false) { Owner = pOwner }.ShowDialog();
        }

        #endregion

        #region Zip-Dateien

        /// <summary>
        /// Text of every file entry, by entry name.
        /// </summary>
        public static Dictionary<string, string> ExtractZip(string pZipPath)
        {
            var vResult = new Dictionary<string, string>();
            using var vArchive = ZipFile.OpenRead(pZipPath);
            foreach (var vEntry in vArchive.Entries.Where(pX => !string.IsNullOrEmpty(pX.Name)))
            {
                using var vReader = new StreamReader(vEntry.Open(), Encoding.UTF8, true);
                vResult[vEntry.FullName] = vReader.ReadToEnd();
            }

            return vResult;
        }

        /// <summary>
        /// Unpacks every entry into pDestinationFolder, replacing existing files, and returns the
        /// path of the database file (.sdf) found, or an empty string.
        /// </summary>
        public static string ExtractZip(string pZipPath, string pDestinationFolder)
        {
            var vDbPath = string.Empty;
            var vFolder = Path.GetFullPath(pDestinationFolder);

            using var vArchive = ZipFile.OpenRead(pZipPath);
            foreach (var vEntry in vArchive.Entries)
            {
                var vTarget = Path.GetFullPath(Path.Combine(vFolder, vEntry.FullName));

                if (string.IsNullOrEmpty(vEntry.Name))
                {
                    Directory.CreateDirectory(vTarget);
                    continue;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(vTarget));
                vEntry.ExtractToFile(vTarget, true);

                if (vDbPath.Length == 0 && vTarget.EndsWith(".sdf", StringComparison.OrdinalIgnoreCase))
                    vDbPath = vTarget;
            }

            return vDbPath;
        }

        /// <summary>
        /// Adds the file under its name to the archive, which is created when missing; an entry
        /// of that name is replaced.
        /// </summary>
        public static void AddFileToZip(string pZipPath, string pFilePath)
        {
            using var vArchive = ZipFile.Open(pZipPath, ZipArchiveMode.Update);
            AddFile(vArchive, pFilePath, Path.GetFileName(pFilePath));
        }

        /// <summary>
        /// Writes each text as an entry of that name into the archive (created when missing).
        /// </summary>
        public static void AddDictionaryToZip(string pZipPath, Dictionary<string, string> pEntries)
        {
            using var vArchive = ZipFile.Open(pZipPath, ZipArchiveMode.Update);
            foreach (var vItem in pEntries)
            {
                vArchive.GetEntry(vItem.Key)?.Delete();
                using var vWriter = new StreamWriter(vArchive.CreateEntry(vItem.Key).Open(), new UTF8Encoding(false));
                vWriter.Write(vItem.Value ?? string.Empty);
            }
        }

        public static void CopyStream(Stream pInput, Stream pOutput)
        {
            pInput.CopyTo(pOutput);
        }

        private static ZipArchive OpenNew(string pZipPath)
        {
            if (File.Exists(pZipPath))
                File.Delete(pZipPath);

            return ZipFile.Open(pZipPath, ZipArchiveMode.Create);
        }

        /// <summary>
        /// Copies the file into the archive; the file may be open elsewhere (database).
        /// </summary>
        private static void AddFile(ZipArchive pArchive, string pFilePath, string pEntryName)
        {
            if (pArchive.Mode == ZipArchiveMode.Update)
                pArchive.GetEntry(pEntryName)?.Delete();

            using var vSource = new FileStream(pFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using var vTarget = pArchive.CreateEntry(pEntryName).Open();
            vSource.CopyTo(vTarget);
        }

        private static void AddFolder(ZipArchive pArchive, string pFolder, string pEntryFolder)
        {
            if (string.IsNullOrWhiteSpace(pFolder) || !Directory.Exists(pFolder))
                return;

            var vRoot = Path.GetFullPath(pFolder).TrimEnd('\\', '/');
            foreach (var vFile in Directory.GetFiles(vRoot, "*", SearchOption.AllDirectories))
            {
                var vRelative = vFile.Substring(vRoot.Length + 1).Replace('\\', '/');
                AddFile(pArchive, vFile, string.IsNullOrEmpty(pEntryFolder) ? vRelative : pEntryFolder + "/" + vRelative);
            }
        }

        #endregion
    }
}
