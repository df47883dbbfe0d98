/*
 * Keeps a list of companies as Name#path rows in a text file and shows them in a grid where the
 * user can create, relocate, rename, delete, back up and select them. CompanyFileHelper owns that
 * file, and every edit to it is a delete of the old row followed by an append of the new one.
 * After each change the window reloads the file and refocuses the active company. ChangeDatabaseTo
 * switches companies: it points the database helpers at a SQL Server Compact file or a SQL Server
 * connection string, can update the schema, reloads app data and saves the company name.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelteFen.Windows
{
   public partial class MandantWindow
   {
      public MandantWindow()
      {
         this.InitializeComponent();
         // Fills the grid from the company file at once, so the duplicate checks and the
         // current-company lookup have a list to work on.
         this.Init();
      }

      public void Init()
      {
         this.ReadCompaniesAndUpdate();
      }

      private void BtnCloseClick(object sender, RoutedEventArgs e)
      {
         try
         {
            // When only one company row is left, the company file is removed here, so
            // JustDefaultMandantUsed reports the single-company state until another company is
            // added.
            CompanyFileHelper.DeleteTxtIfJustDefaultDb();
            AppData.NotifyStaticPropertyChanged();
            this.Close();
         }
         catch (Exception exception)
         {
            exception.HandleException(true);
            exception.ShowExceptionMessageBox();
         }
      }

      private void BtnNewClick(object sender, RoutedEventArgs e)
      {
         try
         {
            // The active company is saved first, so the user can return to it if they decline to keep
            // working with the new database.
            CompanyFileEntry oldCompany = this.GetCurrentCompany();

            MandantCreateWindow mandantCreateWindow =
               new MandantCreateWindow(this.GetCompanies())
               {
                  Owner = this
               };
            if (mandantCreateWindow.ShowDialog() == true)
            {
               CompanyFileEntry? mandantFileEntry =
                  CreateNewFolderAndDatabase(mandantCreateWindow.CompanyName);
               if (mandantFileEntry is null)
               {
                  mandantCreateWindow.ShowDialog();
               }

               // The new database is activated and configured before the user decides whether to
               // keep it, so the configuration page writes into the new company.
               this.ChangeDbAndOpenKonfigPage(mandantFileEntry);

               if (MessageBox.ShowQuestion(Window.GetWindow(this),
                                           SettingsUserControlResource.WollenSieMitDerNeuenDatenbankArbeiten) !=
                  MessageBoxResult.Yes && oldCompany != null)
               {
                  // Switching back passes true, so the old database gets its schema update again
                  // after the new one was active.
                  this.ChangeDatabaseTo(oldCompany, true);
               }
               // The row is appended only after the switch decision, so the new company is listed
               // whichever answer was given.
               CompanyFileHelper.AddToMandantFile(mandantFileEntry);
               this.ReadCompaniesAndUpdate();
            }
         }
         catch (Exception exception)
         {
            exception.HandleException(true);
            exception.ShowExceptionMessageBox();
         }
      }

      private async void BtnNewSqlClick(object pSender, RoutedEventArgs e)
      {
         try
         {
            CompanyFileEntry vCurrentSelectedCompany = this.GetCurrentCompany();
            List<CompanyFileEntry> companies = this.GetCompanies();

            MandantCreateWindow vMandantCreateWindow = new MandantCreateWindow(companies, true)
            {
               Owner = this
            };
            if (vMandantCreateWindow.ShowDialog() == true)
            {
               //Come from Sql Server 

               string vConnectionString = vMandantCreateWindow.SelectedSqlConnection;
               // The helper returns true when connecting or creating failed, and it has already
               // shown the error, so the handler only has to stop.
               if (await CheckIfConnStringWorksAndCreateDBIfEmpty(vConnectionString))
                  return;

               CompanyFileEntry vMandantFileEntry = new CompanyFileEntry()
               {
                  Name = vMandantCreateWindow.CompanyName,
                  DbPathOrSqlConnection = vConnectionString
               };
               this.ChangeDbAndOpenKonfigPage(vMandantFileEntry);
               // The entered server, database, user and password are kept as the defaults in the
               // user settings.
               this.SetSqlServerDataInUserSettings(vMandantCreateWindow);

               if (MessageBox.ShowQuestion(Window.GetWindow(this),
                                           SettingsUserControlResource.WollenSieMitDerNeuenDatenbankArbeiten) !=
                  MessageBoxResult.Yes && vCurrentSelectedCompany != null)
               {
                  // Unlike the file-based path, returning to the previous company here skips the
                  // schema update.
                  this.ChangeDatabaseTo(vCurrentSelectedCompany, false);
               }

               CompanyFileHelper.AddToMandantFile(vMandantFileEntry);
               this.ReadCompaniesAndUpdate();
            }
         }
         catch (Exception exception)
         {
            exception.HandleException(true);
            exception.ShowExceptionMessageBox();
         }
      }

      private void BtnDeleteClick(object sender, RoutedEventArgs e)
      {
         try
         {
            CompanyFileEntry selectedItem = this.GetFocusedRow();
            if (selectedItem != null)
            {
               CompanyFileEntry currentCompany = this.GetCurrentCompany();
               // The default company is refused whether it is found by its file path or by the
               // name "Standard".
               if (CheckIfDefaultDatabaseSelected(selectedItem))
               {
                  MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.EsIstVerbotenDieDatenbankDerStandardfirmaZuLöschen);
                  return;
               }

               // Comparing by name with the resolved current company keeps the active database
               // from being deleted while it is in use.
               if (selectedItem.Name == currentCompany.Name)
               {
                  MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.EsIstVerbotenDieDatenbankDerAktuellenFirmaZuLöschen +
                                             Environment.NewLine +
                                             AppDataSettings.Localization.AppSettings.PleaseSelectAnAnotherCompanyAsADefault);
                  return;
               }

               if (MessageBox.ShowQuestion(AppDataSettings.Localization.AppSettings.MöchtenSieDatenbankLöschen) ==
                  MessageBoxResult.Yes)
               {
                  // Passing true also removes the company folder, but only when the database lies
                  // under the app's Database folder.
                  CompanyFileHelper.DeleteFromMandantFile(selectedItem, true);
                  this.ReadCompaniesAndUpdate();
               }
            }
         }
         catch (Exception exception)
         {
            exception.HandleException(true);
            exception.ShowExceptionMessageBox();
         }
      }

      private void BtnSelectMandantClick(object pSender, RoutedEventArgs e)
      {
         try
         {
            CompanyFileEntry selectedItem = this.GetFocusedRow();
            if (selectedItem != null)
            {
               this.ChangeDatabaseTo(selectedItem);
            }
         }
         catch (Exception exception)
         {
            exception.HandleException(true);
            exception.ShowExceptionMessageBox();
         }
      }

      private async void BtnChangeMandantPathClick(object sender, RoutedEventArgs e)
      {
         try
         {
            CompanyFileEntry? vSelectedMandant = this.GetFocusedRow();
            if (vSelectedMandant is null)
            {
               return;
            }

            // The dialog starts in the folder of the current SQL Server Compact file, but only if
            // that file exists; otherwise InitialDirectory stays null and the dialog picks its own
            // start folder.
            string vCurrDbPath = AppSettings.SqlCePath;
            string vInitialDir = null;
            if (File.Exists(vCurrDbPath))
            {
               vInitialDir = Path.GetDirectoryName(vCurrDbPath);
            }

            OpenFileDialog vOpenFileDialog = new OpenFileDialog()
            {
               InitialDirectory = vInitialDir,
               Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheDatabase,
               Filter = "SQL Compact (SelteFen) |*.sdf"
            };

            string vNewConnectionStringOrPath = "";

            // The kind of entry decides the branch: a connection string containing "data source"
            // leads to the SQL Server dialog, anything else leads to a file picker.
            if (vSelectedMandant.IsSqlServer())
            {
               MandantCreateWindow sqlWindow = new MandantCreateWindow(this.GetCompanies(), true, true)
               {
                  Owner = this
               };

               if (!sqlWindow.ShowDialog().GetValueOrDefault(false))
               {
                  return;
               }

               // The connection string is built from the dialog fields, and authentication,
               // timeout and multiple-result-set options are taken from the user settings.
               vNewConnectionStringOrPath = DbHelpers.GetSqlServerConnectionString(sqlWindow.UserId, sqlWindow.Pass,
                  sqlWindow.ServerAddress, sqlWindow.DbName, UserSettings.SqlServerAuth,
                  UserSettings.SqlServerConnTimeout, UserSettings.SqlActiveMultipleResultSet);
               if (await CheckIfConnStringWorksAndCreateDBIfEmpty(vNewConnectionStringOrPath))
               {
                  return;
               }
            }
            else
            {
               if (!vOpenFileDialog.ShowDialog().GetValueOrDefault(false))
               {
                  return;
               }

               // The wait cursor is set only in this branch, and the finally block always clears
               // it.
               Mouse.OverrideCursor = Cursors.Wait;
               List<CompanyFileEntry> companies = this.GetCompanies();

               vNewConnectionStringOrPath = vOpenFileDialog.FileName;
               // A file already used by another company aborts the change; the check is done by
               // the create window's static helper against the grid list.
               if (MandantCreateWindow.CheckIfDbPathOrConnectionStringAlreadyUsed(companies, vNewConnectionStringOrPath))
               {
                  return;
               }
            }

            // The company keeps its name and only the path or connection string changes, by
            // replacing its row in the file.
            CompanyFileHelper.UpdateMandantEntry(vNewConnectionStringOrPath,
                                                 vSelectedMandant.Name, vSelectedMandant);
            this.ReadCompaniesAndUpdate();

            // The relocated company is resolved again from the freshly loaded list, because the grid
            // now holds new entry objects.
            CompanyFileEntry vSelectedCompany =
               this.GetCompanies().FirstOrDefault(pX => pX.Name == vSelectedMandant.Name);

            if (MessageBox.ShowQuestion(Window.GetWindow(this),
                                        SettingsUserControlResource.WollenSieMitDerNeuenDatenbankArbeiten) ==
               MessageBoxResult.Yes)
            {
               this.ChangeDatabaseTo(vSelectedCompany);
            }
         }
         catch (Exception exception)
         {
            exception.HandleException(true);
            exception.ShowExceptionMessageBox();
         }
         finally
         {
            Mouse.OverrideCursor = null;
         }
      }

      private void BtnRenameMandantClick(object sender, RoutedEventArgs e)
      {
         try
         {
            CompanyFileEntry selectedItem = this.GetFocusedRow();

            if (CheckIfDefaultDatabaseSelected(selectedItem))
            {
               // Renaming the default company is blocked because its folder and file path are
               // fixed.
               MessageBox.ShowInformation("Standarddatenbank kann nicht umbenannt werden");
               return;
            }

            if (selectedItem != null)
            {
               MandantRenameWindow mandantRenameWindow =
                  new MandantRenameWindow(this.GetCompanies())
                  {
                     Owner = this
                  };
               if (mandantRenameWindow.ShowDialog() == true)
               {
                  string sqlPathOrDbPath = selectedItem.DbPathOrSqlConnection;
                  // For a local database under the app's Database folder, the company folder of the
                  // old name in the path is replaced, for example
                  // "...\Database\Demo\SelteFenDatabase.sdf" with new name "Neu" becomes
                  // "...\Database\Neu\SelteFenDatabase.sdf".
                  if (!selectedItem.IsSqlServer() && CheckIfDatabaseInAppDbFolder(selectedItem))
                  {
                     string vDbFolder = Helpers.GetExecutingAssemblyPath("Database");
                     string vOldFolder = Path.Combine(vDbFolder, selectedItem.Name) + Path.DirectorySeparatorChar;
                     int vFolderIndex = selectedItem.DbPathOrSqlConnection.IndexOf(vOldFolder, StringComparison.Ordinal);
                     if (vFolderIndex >= 0)
                     {
                        sqlPathOrDbPath = selectedItem.DbPathOrSqlConnection.Remove(vFolderIndex, vOldFolder.Length)
                           .Insert(vFolderIndex,
                                   Path.Combine(vDbFolder, mandantRenameWindow.NewMandantName) + Path.DirectorySeparatorChar);
                     }
                  }

                  CompanyFileHelper.UpdateMandantEntry(sqlPathOrDbPath,
                                                       mandantRenameWindow.NewMandantName, selectedItem);

                  // UpdateMandantEntry writes a new entry object, so selectedItem still holds the
                  // old name and path, and this second check and the folder paths below use the
                  // old values.
                  if (!selectedItem.IsSqlServer() && CheckIfDatabaseInAppDbFolder(selectedItem))
                  {
                     string executingAssemblyPath = Helpers.GetExecutingAssemblyPath("Database");
                     string oldMandantFolder = Path.Combine(executingAssemblyPath, selectedItem.Name);
                     string newMandantFolder = Path.Combine(executingAssemblyPath,
                                                            mandantRenameWindow.NewMandantName);

                     // The folder is moved after the file row is rewritten, so the stored path
                     // points to where the database will end up.
                     Directory.Move(oldMandantFolder, newMandantFolder);
                  }

                  // If the renamed company is the active one, the saved name is updated too;
                  // otherwise GetCurrentCompany could no longer find it by name.
                  if (UserSettings.CurrentMandantName == selectedItem.Name)
                  {
                     SetCurrentMandantAndSave(mandantRenameWindow.NewMandantName);
                  }

                  this.ReadCompaniesAndUpdate();
               }
            }
         }
         catch (Exception exception)
         {
            exception.HandleException(true);
            exception.ShowExceptionMessageBox();
         }
      }

      public static void SetCurrentMandantAndSave(string pNewMandantName)
      {
         UserSettings.CurrentMandantName = pNewMandantName;
         UserSettings.Save();
      }

      /// <summary>
      /// Tries to open the given SQL Server connection and, if the database has no content, creates
      /// the application schema in it. The return value is inverted: true means failure, after the
      /// error text with any inner message has been shown; false means the database is usable.
      /// </summary>
      private static async Task<bool> CheckIfConnStringWorksAndCreateDBIfEmpty(string vConnectionString)
      {
         try
         {
            using SqlConnection vConn = new SqlConnection(vConnectionString);
            vConn.Open();

            if (await DbHelpers.IsDbEmpty(vConn))
            {
               DbHelpers.CreateNewDatabaseSqlServer(vConnectionString, true, true, true);
            }
         }
         catch (Exception exception)
         {
            MessageBox.ShowError(exception.Message + Environment.NewLine + exception.InnerException?.Message);

            return true;
         }

         return false;
      }

      /// <summary>
      /// Builds one folder per company, named after the company, with a database file named
      /// SelteFenDatabase.sdf inside. The base folder is a fixed one when AppSettings.IsAwsMode is
      /// set and otherwise the Database folder next to the executable. For the name "Demo" the
      /// result is "&lt;base&gt;\Demo\SelteFenDatabase.sdf".
      /// </summary>
      private static CompanyFileEntry? CreateNewFolderAndDatabase(string pMandantName)
      {
		 string folderPath;
		 if (AppSettings.IsAwsMode)
		 {
			 folderPath = "D:\\PhotonUser\\SelteFen\\Mandanten";
		 }
		 else
		 {
			 folderPath = Helpers.GetExecutingAssemblyPath(Path.Combine("Database"));
		 }

         string mandantFolderPath = Path.Combine(folderPath, pMandantName);
         string dbPath = Path.Combine(mandantFolderPath,
                                      "SelteFenDatabase.sdf");

         if (!Directory.Exists(mandantFolderPath))
         {
            Directory.CreateDirectory(mandantFolderPath);
         }

         // The folder must exist before this call creates the database file in it.
         DbHelpers.CreateNewDatabaseEf3SqlCe(dbPath);

         return new CompanyFileEntry
         {
            Name = pMandantName,
            DbPathOrSqlConnection = dbPath
         };
      }

      private void ChangeDbAndOpenKonfigPage(CompanyFileEntry pMandantFileEntry)
      {
         // No schema update is run here, because the database has only just been created.
         this.ChangeDatabaseTo(pMandantFileEntry, false);

         LicenseForms.Konfig2Page frmKonfig = new LicenseForms.Konfig2Page(true);
         frmKonfig.ShowDialog();

         // The flag is set and saved after the configuration page has closed.
         AppSettings.StartedFirstTime = true;
         AppSettings.Save(null, true);
      }

      /// <summary>
      /// A plain substring test: true when the stored path contains the app's Database folder path;
      /// a null entry or null path gives false.
      /// </summary>
      public static bool CheckIfDatabaseInAppDbFolder(CompanyFileEntry? vSelectedItem)
      {
         string executingAssemblyPath = Helpers.GetExecutingAssemblyPath("Database");
         return vSelectedItem?.DbPathOrSqlConnection != null &&
                vSelectedItem.DbPathOrSqlConnection.Contains(executingAssemblyPath);
      }

      /// <summary>
      /// A null entry gives false, because both lifted comparisons are then null against a non-null
      /// string.
      /// </summary>
      public static bool CheckIfDefaultDatabaseSelected(CompanyFileEntry? vSelectedItem)
      {
         string defaultSqlCeDbFile = Path.Combine(Helpers.GetExecutingAssemblyPath("Database"),
                                                  "SelteFenDatabase.sdf");
         if ((vSelectedItem?.DbPathOrSqlConnection == defaultSqlCeDbFile) || (vSelectedItem?.Name == "Standard"))
         {
            return true;
         }

         return false;
      }

      private void SetSqlServerDataInUserSettings(MandantCreateWindow mandantCreateWindow)
      {
         AppDataSettings.UserSettings.DatenbankSqlServerAddress = mandantCreateWindow.ServerAddress;
         AppDataSettings.UserSettings.DatenbankSqlServerDbName = mandantCreateWindow.DbName;
         AppDataSettings.UserSettings.DatenbankSqlServerUserId = mandantCreateWindow.UserId;
         AppDataSettings.UserSettings.DatenbankSqlServerPwd = mandantCreateWindow.Pass;
         AppDataSettings.UserSettings.Save();
      }

      /// <summary>
      /// Gives null when no row is focused, and callers check for that before acting.
      /// </summary>
      private CompanyFileEntry? GetFocusedRow()
      {
         return this.MainGrid.GetFocusedRow() as CompanyFileEntry;
      }

      /// <summary>
      /// Picks the provider by the stored value: a value containing ".sdf" is treated as a SQL
      /// Server Compact file, anything else as a SQL Server connection string. The schema update
      /// runs before the data is loaded, and the company name is saved last, once loading has
      /// succeeded.
      /// </summary>
      private void ChangeDatabaseTo(CompanyFileEntry pMandantToChange, bool pNeedDbUpdate = true)
      {
         Mouse.OverrideCursor = Cursors.Wait;
         try
         {
            string dbConnStringOrPath = pMandantToChange.DbPathOrSqlConnection;

            if (dbConnStringOrPath.Contains(".sdf"))
            {
               DbHelpers.SetEF3SqlCeConnectionString(dbConnStringOrPath);
            }
            else //Sql server
            {
               DbHelpers.SetConnStringSql(dbConnStringOrPath);
            }
		#region  revisor
		 if (pNeedDbUpdate)
         {
            DbHelpers.UpdateEf3Db();
         }
		#endregion
            AppData.LoadAllDataAndNotify();

            MandantWindow.SetCurrentMandantAndSave(pMandantToChange.Name);
         }
         finally
         {
            Mouse.OverrideCursor = null;
         }
      }

      /// <summary>
      /// Reloads the company list from the file and sets it as the grid source, then puts the
      /// cursor on the active company; errors are shown and the grid stays as it was.
      /// </summary>
      private void ReadCompaniesAndUpdate()
      {
         try
         {
            List<CompanyFileEntry> companies = CompanyFileHelper.ReadCompanies();

            this.MainGrid.ItemsSource = companies;
            // GetCurrentCompany reads the list back from the ItemsSource just set, so it must come
            // after the assignment above.
            this.MainGrid.CurrentItem = this.GetCurrentCompany();
         }
         catch (Exception exception)
         {
            exception.HandleException(true);
            exception.ShowExceptionMessageBox();
         }
      }

      /// <summary>
      /// Looks up the active company in three steps. First it matches the saved company name.
      /// Failing that, it matches the name of the folder holding the current database file, for
      /// example "Demo" for "...\Database\Demo\SelteFenDatabase.sdf". As a last resort it takes the
      /// entry whose path contains "\Database\SelteFenDatabase.sdf". It returns null if none of
      /// these match.
      /// </summary>
      private CompanyFileEntry? GetCurrentCompany()
      {
         List<CompanyFileEntry> vCompanies = this.GetCompanies();

         CompanyFileEntry? currCompany = vCompanies.FirstOrDefault(pX =>
            pX.Name == UserSettings.CurrentMandantName);

         if (currCompany == null)
         {
            string? vFolderName = GetCurrentDbFolderName();
            if (!string.IsNullOrEmpty(vFolderName))
            {
               currCompany = vCompanies.FirstOrDefault(pX => pX.Name == vFolderName);
            }

            currCompany ??= vCompanies.FirstOrDefault(x =>
               x.DbPathOrSqlConnection.Contains("\\Database\\SelteFenDatabase.sdf"));
         }

         return currCompany;
      }

      private string? GetCurrentDbFolderName()
      {
         try
         {
            // Any exception, for example when the current connection has no file path, ends in
            // null, so the caller goes on to its next lookup.
            string path = Directory.GetParent(DbHelpers.GetAbsoluteConnectionStringPath()).Name;
            return path;
         }
         catch (Exception e)
         {
            return null;
         }
      }


      /// <summary>
      /// The grid's ItemsSource serves as the in-memory company list and is null before the first
      /// load. The nullable annotation on ReadCompanies' element type does not change the runtime
      /// type, so the cast succeeds.
      /// </summary>
      private List<CompanyFileEntry>? GetCompanies()
      {
         return this.MainGrid.ItemsSource as List<CompanyFileEntry>;
      }

      private async void BtnBackupClick(object sender, RoutedEventArgs e)
      {
         try
         {
            List<CompanyFileEntry>? vCompanies = this.GetCompanies();
            await ZipHelper.MakeBackupDialogForAllMandant(this, vCompanies);
         }
         catch (Exception exception)
         {
            exception.HandleException(true);
            exception.ShowExceptionMessageBox();
         }
         finally
         {
            Mouse.OverrideCursor = null;
         }
      }
   }


   /// <summary>
   /// Reads and writes the company file, which holds one UTF-8 line per company in the form
   /// Name#path-or-connection-string.
   /// </summary>
   public static class CompanyFileHelper 
   {
      /// <summary>
      /// Creates the file with a seed row if it is missing, then parses every line. If reading
      /// fails, the error is shown and an empty list is returned.
      /// </summary>
      public static List<CompanyFileEntry?> ReadCompanies()
      {
         List<CompanyFileEntry?> companies = [];

         try
         {
            CheckIfMandantFileExistsAndCreate();

            companies = GetListFromFileRow(File.ReadAllLines(GetMandantFilePath(), Encoding.UTF8));
         }
         catch (Exception exception)
         {
            exception.HandleException(true);
            exception.ShowExceptionMessageBox();
         }

         return companies;
      }

      private static string GetMandantFilePath()
      {
		 if (AppSettings.IsAwsMode)
		 {
			 return "D:\\PhotonUser\\SelteFen\\MandantData.txt";
		 }
         return Helpers.GetExecutingAssemblyPath("Database\\MandantData.txt");
      }

      public static void CheckIfMandantFileExistsAndCreate()
      {
         if (!File.Exists(GetMandantFilePath()))
         {
            // The seed row is the company name from the user settings together with the current
            // SQL Server Compact path.
            AddToMandantFile(new CompanyFileEntry
            {
               Name = AppDataSettings.UserSettings.CurrentMandantName,
               DbPathOrSqlConnection = AppSettings.SqlCePath
            });
         }
      }

      public static void AddToMandantFile(CompanyFileEntry pMandantFileEntry)
      {
         string mandantFilePath = GetMandantFilePath();

         string entryRow = CreateEntryRow(pMandantFileEntry);

         // AppendAllText creates the file if it is missing, and every row ends in a newline so
         // later appends start on a new line.
         File.AppendAllText(mandantFilePath, entryRow, Encoding.UTF8);

      }

      private static string CreateEntryRow(CompanyFileEntry pMandantFileEntry)
      {
         return pMandantFileEntry.Name + "#" + pMandantFileEntry.DbPathOrSqlConnection + Environment.NewLine;
      }

      public static void DeleteFromMandantFile(CompanyFileEntry pMandantFileEntry, bool pDeleteFolderAndDbFile = false)
      {
         // Rebuilds the exact text of the row without its line ending, so only a row with an
         // identical name and path matches. Only the first match is removed, so duplicate rows
         // stay.
         string vLineToDelete = CreateEntryRow(pMandantFileEntry).TrimEnd('\r', '\n');
         string mandantFilePath = GetMandantFilePath();
         List<string?> allLinesList = File.ReadAllLines(mandantFilePath, Encoding.UTF8).ToList();
         int findIndex = allLinesList.FindIndex(x => x == vLineToDelete);
         allLinesList.RemoveAt(findIndex);
         File.WriteAllLines(mandantFilePath, allLinesList.ToArray(), Encoding.UTF8);

         if (pDeleteFolderAndDbFile)
         {
            DeleteFolderAndDbFile(pMandantFileEntry);
         }
      }

      private static void DeleteFolderAndDbFile(CompanyFileEntry pMandantFileEntry)
      {
         string executingAssemblyPath = Helpers.GetExecutingAssemblyPath("Database");
         // Deletes only when the database path lies under the app's Database folder and not
         // directly in that folder, and then removes the whole containing folder recursively.
         if (pMandantFileEntry.DbPathOrSqlConnection.Contains(executingAssemblyPath) &&
             !(Path.GetDirectoryName(pMandantFileEntry.DbPathOrSqlConnection)?.TrimEnd('\\') ==
               executingAssemblyPath.TrimEnd('\\')))
         {
            string? directoryName = Path.GetDirectoryName(pMandantFileEntry.DbPathOrSqlConnection);
            if (directoryName != null)
            {
               Directory.Delete(directoryName, true); //Delete the whole folder
            }
         }
      }

      public static void UpdateMandantEntry(string pNewDbConnStringTo, string pNewMandantNameTo,
                                            CompanyFileEntry? pCurrentMandant)
      {
         if (pCurrentMandant != null)
         {
            CompanyFileEntry newMandant = new CompanyFileEntry
            {
               Name = pNewMandantNameTo,
               DbPathOrSqlConnection = pNewDbConnStringTo
            };
            UpdateMandantRow(pCurrentMandant, newMandant);
         }
      }

      /// <summary>
      /// An update is a removal of the old row followed by an append of the new one, so the edited
      /// company moves to the end of the file.
      /// </summary>
      public static void UpdateMandantRow(CompanyFileEntry pOldRow, CompanyFileEntry pNewRow)
      {
         DeleteFromMandantFile(pOldRow, false);
         AddToMandantFile(pNewRow);
      }

      public static List<CompanyFileEntry?> GetListFromFileRow(string?[] pLines)
      {
         //Line Format Name#DB-Path
         List<CompanyFileEntry?> list = new List<CompanyFileEntry?>();

         foreach (string line in pLines)
         {
            // Only the first '#' separates the name from the path or connection string, which may
            // itself contain '#'.
            string[] lineSplit = line.Split(new[] { '#' }, 2);

            list.Add(new CompanyFileEntry
            {
               Name = lineSplit[0],
               DbPathOrSqlConnection = lineSplit[1]
            });
         }

         return list;
      }

      public static void DeleteTxtIfJustDefaultDb()
      {
         // ReadCompanies can recreate the file, so the existence check comes first; the file is
         // deleted only when exactly one row is in it.
         if (File.Exists(GetMandantFilePath()) && ReadCompanies().Count == 1)
         {
            File.Delete(GetMandantFilePath());
         }
      }

      public static bool JustDefaultMandantUsed()
      {
         string mandantFilePath = GetMandantFilePath();
         // True when there is no company file or when the file holds exactly one company.
         return !File.Exists(mandantFilePath) ||
                (File.Exists(mandantFilePath) && ReadCompanies()?.Count == 1);
      }
   }

   public class CompanyFileEntry
   {
      public string Name { get; set; }
      public string DbPathOrSqlConnection { get; set; }

      public bool IsSqlServer()
      {
         // The test is case-sensitive, so only connection strings that contain the lowercase "data
         // source" are treated as SQL Server entries.
         return this.DbPathOrSqlConnection.Contains("data source");
      }
   }
}
