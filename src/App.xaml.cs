/*
 * Starts the WPF desktop application and decides which first window the user sees.
 * ApplicationStartup handles the command-line switches and, in AWS mode, prepares the per-user
 * folders, ini file and SQL Server database. It then checks that the configured database is
 * reachable and offers a fallback to the default compact database. Next it loads or creates the
 * machine license and runs the database update and data load beside RKHelper.Load. It gets the
 * start window from CheckLicenseAndGetStartWindow, waits for both tasks, applies theme and font,
 * and shows the window. _license must be set before that call, and any exception left at startup
 * ends the process.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.LicenseForms;
using SelteFen.Reports.DataSources;
using SelteFen.UserControls;
using SelteFen.Windows;
using LogicNP.CryptoLicensing;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen {
  /// <summary>
  /// Interaction logic for App.xaml
  /// </summary>
  public partial class App : Application
  {
    /// <summary>
    /// Assigned in ApplicationStartup before CheckLicenseAndGetStartWindow runs; outside the AWS
    /// modes that method dereferences it, so an earlier call would end in its catch and exit with
    /// code 10.
    /// </summary>
    private CryptoLicense _license;
    /// <summary>
    /// Set to true only when no license could be loaded and the evaluation code was just saved; for
    /// the Normal version it makes KonfigPage the start window.
    /// </summary>
    private bool _isFirstTime;

    public App() {
      try {
        // Subscribed in the constructor, before Startup fires, so uncaught exceptions on any
        // thread during startup already reach Common.HandleException.
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
      } catch (Exception exception) {
        Common.HandleException(exception);
      }
    }

    //This is main method, this starts the app.
    private void ApplicationStartup(object pSender, StartupEventArgs pE) {
      // The whole startup runs in one try; any exception not handled inside lands in the catch at
      // the end, which always exits with code -1.
      try {
        Mouse.OverrideCursor = Cursors.Wait;
        Common.WriteToLogfile("Starting" + VersionSettings.VersionNumber);
        Common.ShowSplash();
        
        // Fire-and-forget: the preload is never awaited, so it runs alongside the rest of startup
        // and reports its own errors.
        Task.Run(PreLoadDlls);

        // Registers the report data source type as trusted for DevExpress deserialization before
        // any report can be loaded.
        DevExpress.Utils.DeserializationSettings.RegisterTrustedClass(typeof(ReportDokumentDataSource));

        // Switches are matched whole and case-insensitively, so "AWSBuilder" matches but
        // "-awsbuilder" does not.
        if (pE.Args.Any(pX => pX.ToLowerInvariant() == "awsbuilder")) {
          AppSettings.IsAwsModeBuilder = true;
          Common.WriteToLogfile("AwsBuilder");
        }

        if (pE.Args.Any(pX => pX.ToLowerInvariant() == "aws")) {
          AppSettings.IsAwsMode = true;
          Common.WriteToLogfile("AWS Mode - Start");

          // CreateDirectory does nothing for a folder that already exists, so these calls are
          // harmless on every later start; the string.Format calls have no placeholders and return
          // their text unchanged.
          Directory.CreateDirectory(string.Format("D:\\PhotonUser"));
          Directory.CreateDirectory(string.Format("D:\\PhotonUser\\SelteFen"));
          Directory.CreateDirectory(string.Format("D:\\PhotonUser\\SelteFen\\Vorlagen"));
          Directory.CreateDirectory(string.Format("D:\\PhotonUser\\SelteFen\\Attachments"));
          Directory.CreateDirectory(string.Format("D:\\PhotonUser\\SelteFen\\Belege"));
          Directory.CreateDirectory(string.Format("D:\\PhotonUser\\SelteFen\\Work"));
          Directory.CreateDirectory(string.Format("D:\\PhotonUser\\SelteFen\\Mandanten"));
          Directory.CreateDirectory(string.Format("D:\\PhotonUser\\SelteFen\\LayoutSettings"));

          // The ini path is redirected before ReadUserSettings below, so settings are read from
          // and saved to this per-user folder.
          Constants.IniFilePath = string.Format("D:\\PhotonUser\\SelteFen\\{0}", Constants.IniFileName);

          Common.WriteToLogfile("IniFilePath: " + Constants.IniFilePath);
          var count = 0;

          // Up to 100 attempts one second apart, roughly 100 seconds at most, each writing a
          // minimal "[Settings]" file; write errors are logged and retried, and after the 100th
          // attempt startup continues even if the file is still missing.
          while (!File.Exists(Constants.IniFilePath) && count < 100) {
            try {
              var lines = new[] { "[Settings]", "" };
              File.WriteAllLines(Constants.IniFilePath, lines);
            } catch (Exception exception) {
              Common.HandleException(exception);
            }
            Thread.Sleep(1000);
            count++;
            Common.WriteToLogfile("Thread.Sleep: " + count);
          }

          // Read here so the empty-address test below sees the values from the ini file that was
          // just ensured.
          ReadUserSettings();

          var user = Environment.GetEnvironmentVariable("USERNAME");
          Common.WriteToLogfile("USERNAME: " + user);
          // An empty server address means this user has no database yet, so one is provisioned;
          // otherwise the stored connection string is used as is.
          if (string.IsNullOrEmpty(UserSettings.DatenbankSqlServerAddress)) {
            var serverAddress = "203.0.113.10";
            var database = "UserPasswords";

            var passWordConnectionDb =
              DbHelpers.GetSqlServerConnectionString("ef3databasecreator", "<DB_CREATOR_PASSWORD>", serverAddress, database,
                true, UserSettings.SqlServerConnTimeout, UserSettings.SqlActiveMultipleResultSet);

            // The per-user database is generated for the Windows USERNAME; a null result skips all
            // credential and connection setup, but the template copying and folder defaults below
            // still run.
            var userPassData = UserPassDataDal.GenerateDatabase(user, passWordConnectionDb);

            if (userPassData != null) {
              UserSettings.DatenbankSqlServerAddress = serverAddress;
              UserSettings.DatenbankSqlServerDbName = userPassData.DbName;
              UserSettings.DatenbankSqlServerUserId = userPassData.Username;
              UserSettings.DatenbankSqlServerPwd = userPassData.Password;
              UserSettings.SqlServerAuth = true;

              UserPassDataDal.Create(userPassData.CompanyName, userPassData.DbName, userPassData.Password,
                userPassData.Username, null);

              // Builds a connection string from the generated credentials, creates the database
              // with it, then derives the EF connection string from it for the data layer.
              var efSqlServerConnectionString = DbHelpers.GetSqlServerConnectionString(userPassData.Username,
                userPassData.Password, serverAddress, userPassData.DbName, UserSettings.SqlServerAuth,
                UserSettings.SqlServerConnTimeout, UserSettings.SqlActiveMultipleResultSet);
              DbHelpers.CreateNewDatabaseSqlServer(efSqlServerConnectionString);

              DbHelpers.SetConnectionString(DbHelpers.GetEF3ConnStringSql(efSqlServerConnectionString));
            }

            // Copies each template shipped next to the assembly into the user's Vorlagen folder;
            // files already there are never overwritten, so edited templates survive. A missing
            // source folder throws and ends startup through the outer catch.
            var dirFiles = Directory.GetFiles(AppSettings.AssemblyPath + "\\Vorlagen\\");

            foreach (var file in dirFiles) {
              var f = string.Format("D:\\PhotonUser\\SelteFen\\Vorlagen\\{0}", Path.GetFileName(file));

              if (!File.Exists(f)) {
                File.Copy(Path.GetFullPath(file), f, false);
              }
            }

            // These defaults only fill settings that are empty or whitespace, leaving paths the
            // user has set.
            if (string.IsNullOrWhiteSpace(UserSettings.VorlagenVerzeichnisPfad))
              UserSettings.VorlagenVerzeichnisPfad = "D:\\PhotonUser\\SelteFen\\Vorlagen";

            if (string.IsNullOrWhiteSpace(UserSettings.AttachmentsFolder))
              UserSettings.AttachmentsFolder = "D:\\PhotonUser\\SelteFen\\Attachments";

            if (string.IsNullOrWhiteSpace(UserSettings.BelegeVerzeichnis))
              UserSettings.BelegeVerzeichnis = "D:\\PhotonUser\\SelteFen\\Belege";
            
            if (string.IsNullOrWhiteSpace(UserSettings.WorkingPath))
              UserSettings.WorkingPath = "D:\\PhotonUser\\SelteFen\\Work";

            // Saving here makes the next start take the else branch, because the address is now
            // filled; when GenerateDatabase returned null the address stays empty and provisioning
            // is tried again next time.
            AppSettings.AutoUpdates = false;
            UserSettings.Save();
            AppSettings.Save();
          } else {
            DbHelpers.SetConnectionString(UserSettings.ConnectionString);
          }

          Common.WriteToLogfile("AWS Mode - Finished");
        }

        // Runs in every mode; in AWS mode it reloads the settings that were just saved.
        ReadUserSettings();
        Common.SetCulture(UserSettings.CurrentLanguage);
        SetTooltipToInfinity();

        // NotfallModus is set by the fallback branches below; while it is on, the database checks
        // are skipped and only a warning is shown.
        if (UserSettings.NotfallModus) {
          MessageBox.ShowWarning("Notfallmodus aktiviert. Bitte überprüfen Sie den Pfad zu Datenbank unter Einstellungen 7.");
        } else {
          // Compact database: a missing file triggers the question; on Yes the default database is
          // set, emergency mode saved and a new instance started. In both cases this process exits
          // with code 0.
          if (DbHelpers.RunSqlCompact) {
            var sqlCePath = DbHelpers.GetAbsoluteConnectionStringPath();
            if (!System.IO.File.Exists(sqlCePath)) {
              var text = string.Format(Helpers.ToStringWithNewLine(AppDataSettings.Localization.AppSettings.DatenbankNichtVorhanden), sqlCePath);
              if (MessageBox.ShowQuestion(text + Environment.NewLine + "Wollen Sie mit der Standard Datenbank arbeiten? Sie können unter Einstellungen 7. den Pfad wieder ändern.",
                                          AppDataSettings.Localization.AppSettings.FehlerBeimStarten, text)
                  == MessageBoxResult.Yes) {
                DbHelpers.SetEF3SqlCeConnectionString(DbHelpers.GetAbsoluteConnectionStringPath(
                                                        "Data Source=|DataDirectory|\\Database\\SelteFenDatabase.sdf;Max Database Size=4000"));
                UserSettings.NotfallModus = true;
                UserSettings.Save();
                // The new instance is launched from the same executable before this one exits, so
                // it starts with the switched connection string.
                Process.Start(ResourceAssembly.Location);
              }
              Environment.Exit(0);
            }
          } else {
            // SQL Server: IsConnOpened tries the connection and fills exception by ref on failure,
            // which is then logged and shown before the same fallback and exit as the compact
            // case.
            using (var dbDal = new DbDal("DbDal")) {
              Exception exception = null;
              if (!new System.Data.SqlClient.SqlConnection(dbDal.Database.Connection.ConnectionString).IsConnOpened(ref exception)) {
                Common.LogException(exception);
                var exceptionMessage = Common.BuildExceptionMessage(exception);
                if (MessageBox.ShowQuestion(AppDataSettings.Localization.AppSettings.Fehlermeldung + Environment.NewLine + exception.Message + Environment.NewLine + Environment.NewLine +
                                              AppDataSettings.Localization.AppSettings.SelteFenKannNichtDatenbankvGestartetWerden +
                                              Environment.NewLine + Environment.NewLine + AppDataSettings.Localization.AppSettings.UrsprünglichenDBpfadWiederherstellen, AppDataSettings.Localization.AppSettings.FehlerBeimStarten, exceptionMessage)
                    == MessageBoxResult.Yes) {
                  DbHelpers.SetEF3SqlCeConnectionString(DbHelpers.GetAbsoluteConnectionStringPath(
                                                          "Data Source=|DataDirectory|\\Database\\SelteFenDatabase.sdf;Max Database Size=4000"));
                  UserSettings.NotfallModus = true;
                  UserSettings.Save();
                  Process.Start(ResourceAssembly.Location);
                }
                Environment.Exit(0);
              }
            }
          }
        }

        // The "repair" switch repairs and verifies the compact database before any settings are
        // read from it.
        if (pE.Args.Any(pX => pX.ToLowerInvariant() == "repair")) {
          DbHelpers.RepairAndVerifyCeDb(DbHelpers.GetEntityConnectionStringConnectionString());
        }

        // Duplicate setting keys are removed before the Einstellungen reload below reads them.
        EinstellungDal.DeleteDuplicateEinstellungenKeys();
        if (pE.Args.Any(pX => pX.ToLowerInvariant() == "scripts")) {
          // The "scripts" switch runs the update scripts even when they would otherwise be
          // skipped.
          DbHelpers.UpdateEf3Db(pUpdateScriptsAnyway: true);
        }
        AppData.ReloadEinstellungen(true);
        Common.SetCulture(UserSettings.CurrentLanguage);
        // On the first start the language comes from SetStartLanguageByOs, which returns
        // UserSettings.CurrentLanguage, so the saved value stays the same.
        if (!AppSettings.StartedFirstTime) {
          UserSettings.CurrentLanguage = SetStartLanguageByOs();
          UserSettings.Save();
        }
        // The license is stored per machine, so every user on the computer shares it.
        _license = new CryptoLicense {
                ValidationKey = "<LICENSE_VALIDATION_KEY>",
                StorageMode = LicenseStorageMode.Machine,
                LicenseServiceURL = "http://license.example/service.asmx"
        };

        // Load returning false means no license is stored for this machine: the evaluation code is
        // saved, the first-run flag set and the reporter initialised before the "30KS" entry is
        // logged.
        if (!_license.Load()) {
          _license.LicenseCode = "<EVALUATION_LICENSE_CODE>";
          _license.Save();
          _isFirstTime = true;
          UsageReporter.Init(_license);
          UsageReporter.LogInfoAsync("30KS", string.Empty);
        }
        else {
          UsageReporter.Init(_license);
        }

        // Any switch starting with "u", such as "U" or "uninstall", logs the license and exits
        // with code 0 before any window or data load.
        if (pE.Args.Any(pX => pX.ToLowerInvariant().StartsWith("u"))) {
          UsageReporter.LogLicenseInfo("UINS", _license);
          Environment.Exit(0);
        }

        // The database update must finish before the data load, so both run in order inside one
        // task; that task runs in parallel with RKHelper.Load, and both are joined before the
        // window is shown.
        var taskInitDb = Task.Run(() => {
                                    DbHelpers.UpdateEf3Db();
                                    InitDatabase();
                                  });

        var taskUpdate =
                Task.Run(() => {
                           RKHelper.Load();
                         });

        // The window is chosen while the two tasks still run; it becomes the application's
        // MainWindow and is kept locally for the handlers below.
        var win =
                Current.MainWindow =
                        CheckLicenseAndGetStartWindow();

        // When the start window is a license or configuration window, the application shuts down
        // as soon as its last window closes.
        if (!(Current.MainWindow is MainWindow)) {
          Current.ShutdownMode = ShutdownMode.OnLastWindowClose;
        }

        // The splash stays up until the chosen window has rendered, covering the task wait and
        // theme setup below.
        win.ContentRendered += (pX, pArgs) => {
                                 Common.HideSplash();
                               };

        // Runs on the UI thread while the background tasks work, so the control's assemblies are
        // loaded by then.
        PreLoadDummyUserControl();

        // Blocks until both tasks finish; an exception in either one is rethrown here and goes to
        // the outer catch.
        Task.WaitAll(new Task[] { taskInitDb, taskUpdate });

        AppSettingsListBoxes.RefreshAsync();

        Common.ChangeCurrentTheme(UserSettings.CurrentTheme);
        Common.ChangeFontSize(UserSettings.FontSize);

        // Software rendering must be chosen before the window is shown to take effect on it.
        if (UserSettings.IntelCore11thVgaAcceleration)
          RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;

        win.Show();
      } catch (Exception exception) {
        // First case: an EntityException with the compact database and no file at its path. On Yes
        // the default database is set and a new instance started, without setting emergency mode.
        if (exception is System.Data.Entity.Core.EntityException && DbHelpers.RunSqlCompact
                                                                 && !File.Exists(DbHelpers.GetAbsoluteConnectionStringPath())) {
          if (MessageBox.ShowQuestion(AppDataSettings.Localization.AppSettings.DieDatenbankdateiExistiertNichtOderIstBeschädigt + Environment.NewLine
                                                                                                                         + Environment.NewLine + AppDataSettings.Localization.AppSettings.Fehlermeldung + " " + exception?.InnerException?.Message + Environment.NewLine +
                                        Environment.NewLine + AppDataSettings.Localization.AppSettings.UrsprünglichenDBpfadWiederherstellen, AppDataSettings.Localization.AppSettings.FehlerBeimStarten)
              == MessageBoxResult.Yes) {
            DbHelpers.SetEF3SqlCeConnectionString(DbHelpers.GetAbsoluteConnectionStringPath(
                                                    "Data Source=|DataDirectory|\\Database\\SelteFenDatabase.sdf;Max Database Size=4000"));
            Process.Start(ResourceAssembly.Location);
          }
        } else {
          // Second case: the compact engine reports a corrupted file, recognised by the start of
          // the inner message; the error is reported, a repair attempted and a restart requested.
          if (exception is System.Data.Entity.Core.EntityException && DbHelpers.RunSqlCompact
                                                                   && exception.InnerException?.Message != null
                                                                   && exception.InnerException.Message.StartsWith("The database file is corrupted,")) {
            var exceptionMessage = Common.BuildExceptionMessage(exception);
            Common.HandleException(exception, showMessageBox: true, exceptionMessage: exceptionMessage);
            DbHelpers.RepairAndVerifyCeDb(DbHelpers.GetEntityConnectionStringConnectionString());
            var msg = AppDataSettings.Localization.AppSettings.WirHabenVersuchtDieDatenbankWiederherzustellenBitteStartenSieDieAnwendungNeu + Environment.NewLine +Environment.NewLine+
                      AppDataSettings.Localization.AppSettings.FehlerBitteSchickenSieDasLogfile+"SelteFen-Logfile.log"+ AppDataSettings.Localization.AppSettings.AnUnserenSupportEMailOfficeSolmerelItCom + Environment.NewLine + Environment.NewLine +
                      AppDataSettings.Localization.AppSettings.Fehlermeldung + " " + exception.Message +
                      (exception.InnerException != null ? ", " + exception.InnerException.Message : "");

            var task = Task.Run(() => { MessageBox.ShowError(msg, AppDataSettings.Localization.AppSettings.FehlerBeimStarten, exceptionMessage); });
          }  else {
            // Every other exception is reported with the same log-file request, without a repair.
            var exceptionMessage = Common.BuildExceptionMessage(exception);
            Common.HandleException(exception, showMessageBox: true, exceptionMessage: exceptionMessage);
            var msg = AppDataSettings.Localization.AppSettings.FehlerBitteSchickenSieDasLogfile+ "SelteFen-Logfile.log" + AppDataSettings.Localization.AppSettings.AnUnserenSupportEMailOfficeSolmerelItCom + Environment.NewLine + Environment.NewLine +
                      AppDataSettings.Localization.AppSettings.Fehlermeldung + " " + exception.Message +
                      (exception.InnerException != null ? ", " + exception.InnerException.Message : "");

            var task = Task.Run(() => { MessageBox.ShowError(msg, AppDataSettings.Localization.AppSettings.FehlerBeimStarten, exceptionMessage); });
          }
        }
        // Reached on every path through the catch, so a failed startup always ends the process
        // with code -1.
        Environment.Exit(-1);
      }
    }

    private static void SetTooltipToInfinity() {
      // Overrides the default for all DependencyObject types, so tooltips stay open for
      // Int32.MaxValue milliseconds, about 24.8 days. WPF throws if the same type's metadata is
      // overridden twice, so this may run only once per process.
      ToolTipService.ShowDurationProperty.OverrideMetadata(
        typeof(DependencyObject),
        new FrameworkPropertyMetadata(Int32.MaxValue));
    }

    private static string SetStartLanguageByOs() {
      // Returns the language already in the settings unchanged; the OS is not queried.
      return UserSettings.CurrentLanguage;
    }

    //Here the checks of the license file take place.
    public Window CheckLicenseAndGetStartWindow() {
      // Both AWS modes skip every license check: the features are fixed to Ultimate with
      // RechnungsKreis and without Kasse, and MainWindow is returned at once.
      if (AppSettings.IsAwsMode || AppSettings.IsAwsModeBuilder) {
        VersionSettings.HasRechnungsKreis = true;
        VersionSettings.HasKasse = false;
        VersionSettings.Version = VersionCodes.Ultimate;
        return new MainWindow();
      }
      // Each branch below assigns the window, returns early or exits the process.
      Window win = null;

      try {
        Common.WriteToLogfile("Starting CheckLicenseAndGetStartWindow");

        //Check Evaluation
        if ((_license.RemainingUsageDays <= 0) && _license.IsEvaluationLicense()) {
          // Checks run in this order and the first match decides: an expired evaluation, the
          // client limit, a hardware mismatch, then any other invalid status all return
          // DemoExpiredWindow.
          var ex = _license.GetStatusException(_license.Status);
          UsageReporter.LogLicenseInfo("EXPR", _license, ex);
          Common.WriteToLogfile("EXPR", _license);
          win = new DemoExpiredWindow();
          return win;
        }

        //Check Client Limit
        if (_license.Status == LicenseStatus.UsageClientLimitReached) {
          UsageReporter.LogLicenseInfo("USDA", _license);
          Common.WriteToLogfile("USDA", _license);
          win = new DemoExpiredWindow();
          return win;
        }

        // Status is tested with HasFlag, so a mismatch is found even when other status bits are
        // set too; the error box is shown from a background task while the demo window is
        // returned.
        if (_license.Status.HasFlag(LicenseStatus.ValidationHardwareMismatch)) {
          var ex = _license.GetStatusException(_license.Status);
          var msgEx = _license.Status.ToNullString() + ex.ToNullString();
          var msg = AppDataSettings.Localization.AppSettings.FehlerBeimStartVonSelteFen;
          msg += "\n\nComputername ungültig!\n\nIhre Lizenz wurde mit einem anderen Computernamen valdiert. Ändern Sie Ihren Computer auf den alten Namen zurück oder geben Sie nochmal Ihren Lizenz Key ein. Falls Sie mit Ihrem Key nicht freischalten können schicken Sie Ihren Key an den Support.\n" + AppDataSettings.Localization.AppSettings.Grund + msgEx;
          Common.WriteToLogfile("LSVA", _license);
          UsageReporter.LogLicenseInfo("LSVA", _license, ex);
          Task.Run(() => { MessageBox.ShowError(msg); });
          win = new DemoExpiredWindow();
          return win;
        }

        //Check License status
        if ((_license.Status != LicenseStatus.Valid) && (_license.Status != LicenseStatus.Evaluation)) {
          // Any status other than Valid or Evaluation ends here without a message box, only log
          // and usage entries.
          var ex = _license.GetStatusException(_license.Status);
          var msgEx = _license.Status.ToNullString() + ex.ToNullString();
          var msg = AppDataSettings.Localization.AppSettings.FehlerBeimStartVonSelteFen;
          msg += "\n\n " + AppDataSettings.Localization.AppSettings.LizenzNichtGültigStatus + _license.Status + "\n" + AppDataSettings.Localization.AppSettings.Grund + msgEx;
          msg += "\n\n" + AppDataSettings.Localization.AppSettings.BitteInformierenSieUnserenSupport;
          Common.WriteToLogfile("LSVA", _license);
          UsageReporter.LogLicenseInfo("LSVA", _license, ex);
          win = new DemoExpiredWindow();
          return win;
        }

        // Check linker timestamp, won't run if system clock is incorrectly set
        if (VersionSettings.RetrieveLinkerTimestamp() > DateTime.Now) {
          // A linker timestamp later than the current time means the system clock is behind the
          // build time; the process exits with code -17 without returning a window.
          UsageReporter.LogLicenseInfo("LITS", _license);
          var msg = AppDataSettings.Localization.AppSettings.FehlerBeimStartVonSelteFen;
          msg += "\n\n" + AppDataSettings.Localization.AppSettings.UhrzeitInkorrekt;
          msg += "\n\n" + AppDataSettings.Localization.AppSettings.KorrigierenSieDieUhrzeitIhresSystems;
          Common.WriteToLogfile("LITS", _license);
          Task.Run(() => { MessageBox.ShowError(msg); });
          Environment.Exit(-17);
        }

        // CheckFeatures sets VersionSettings.Version from the license, and the branches below read
        // it.
        VersionSettings.CheckFeatures(_license);

        //Check Version
        if (VersionSettings.Version == VersionCodes.Normal) {
          // Normal version: zero or fewer remaining days gives the demo-expired window after
          // trying to open the product page, the first run gives KonfigPage, otherwise StartPage.
          UsageReporter.LogLicenseInfo("DEMO", _license);

          //Evaluation expired
          if (_license.RemainingUsageDays <= 0) {
            // A failure to open the browser is ignored so the expired window is still returned.
            try {
              Process.Start("https://product.example/?utm_source=SelteFen&utm_medium=exe&utm_campaign=demoexpired");
            }
            catch {
              ;
            }

            win = new DemoExpiredWindow();

            //Evaluation first time run
          }
          else if (_isFirstTime) {
            win = new KonfigPage();
          } else {
            win = new StartPage();
          }
        } else if (_license.Status == LicenseStatus.Valid
                || _license.Status == LicenseStatus.Evaluation) {
          // Any version other than Normal with a Valid or Evaluation status opens the main window.
          win = new SelteFen.MainWindow();
        } else {
          win = new StartPage();
        }
      } catch (Exception exception) {
        // Any failure while choosing the window is reported, the splash hidden and the process
        // ended with code 10.
        Common.HandleException(exception);
        var msg = AppDataSettings.Localization.AppSettings.FehlerBeimStartVonSelteFen + "\n\n " + AppDataSettings.Localization.AppSettings.EsKamZumFehler +
                  exception.Message + "\n\n" + AppDataSettings.Localization.AppSettings.BitteInformierenSieUnserenSupport;

        Common.HideSplash();
        Common.ShowExceptionMessageBox(new Exception(msg));
        Environment.Exit(10);
      }
      return win;
    }

    /// <summary>
    /// With this attribute the handler also receives corrupted-state exceptions; the process still
    /// terminates after AppDomain.UnhandledException, so the handler can only log.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    private void CurrentDomain_UnhandledException(object pSender, UnhandledExceptionEventArgs pE) {
      try {
        // ExceptionObject is not always an Exception, so other thrown objects are ignored.
        var exception = pE.ExceptionObject as Exception;
        if (exception != null) {
          Common.HandleException(exception);
        }

      } catch (Exception exception) {
        Common.LogException(exception);
      }
    }

    [HandleProcessCorruptedStateExceptions]
    private void App_OnDispatcherUnhandledException(object pSender, DispatcherUnhandledExceptionEventArgs pE) {
      // Errors inside the handler itself are only logged, so reporting cannot throw again from
      // here.
      try {
        if (pE?.Exception != null) {
          Common.HandleException(pE.Exception);
        }
      } catch (Exception exception) {
        Common.LogException(exception);
      }
    }

    private void PreLoadDlls() {
      try {
        Common.Dbg("PreLoad S");
        Common.DbgTimerStart("PreLoadDlls LoadAssemblies START");
        // Scans the executable's folder and all subfolders for DLL paths containing "DevExpress."
        // and loads each with Assembly.LoadFile; the first failure stops the loop and is handled
        // once.
        foreach (string sAssemblyPath in from x in Directory.GetFiles(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "*.dll",
                                                                      SearchOption.AllDirectories)
                                         where x != null && x.Contains("DevExpress.")
                                         select x) {
          Console.WriteLine(Assembly.LoadFile(sAssemblyPath).FullName);
        }

        Common.DbgTimerEnd("PreLoadDlls LoadAssemblies END");
        Common.Dbg("PreLoad E");
      } catch (Exception exception) {
        Common.HandleException(exception);
      }
    }

    private void PreLoadDummyUserControl() {
      Common.DbgTimerStart("PreLoad DummyUserControl START");
      // The instance is created only to load the assemblies its type needs, and DoNothing keeps
      // the variable in use.
      var temp = new DummyUserControl();
      // ReSharper disable once UnusedVariable Because we need to load DLLs here
      temp.DoNothing();
      Common.DbgTimerEnd("PreLoad DummyUserControl END");
    }

    private void ReadUserSettings() {
      UserSettings.Load();
    }

    /// <summary>
    /// Runs on the background task only after UpdateEf3Db, so data is loaded against the updated
    /// schema.
    /// </summary>
    private void InitDatabase() {
      Common.Dbg("InitDatabase S");
      AppData.LoadAllDataAndNotify();
      Common.Dbg("InitDatabase E");
    }

  }
}
