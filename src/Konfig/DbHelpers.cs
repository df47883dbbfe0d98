/*
 * Manages the application's single "DbDal" connection string and the databases it points to: the
 * three Run flags and the path helpers read it on every call, while the Set methods write it to
 * the running configuration, to the user settings and to the exe config file, then raise change
 * events. Create methods build an empty SQL Compact file or SQL Server schema from embedded
 * scripts, and UpdateEf3Db applies the upgrade scripts when the version stored in the settings
 * table is older than ActualVersion. The Restore methods either overwrite the compact file or run
 * a converter on a background task behind a cancellable loading window. Further helpers run
 * GO-separated batches, read schema details, repair compact files and switch server databases
 * online or offline through master.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Data.Entity.Core.EntityClient;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Database.Converters;
using SelteFen.Windows;
using MessageBox = SelteFen.Windows.MessageBox;
using LocalizationSettings = SelteFen.AppDataSettings.Localization.AppSettings;

namespace SelteFen.Konfig
{
	/// <summary>
	/// All members are static, so every call works on the process-wide configuration and its
	/// connection string instead of on instance state.
	/// </summary>
	public class DbHelpers
	{
		/// <summary>
		/// Resource names read with ReadAllEmbeddedResource by CreateNewDatabaseSqlServer, which
		/// picks one of these two by its pRunEf3Script flag.
		/// </summary>
		private const string Ef3SqlCreateScript = "ef3sqlcreate.sql";
		private const string Ef2SqlCreateScript = "ef2sqlcreate.sql";

		/// <summary>
		/// Compact schema scripts; the Create methods skip everything up to the "Buchungen" table
		/// marker before running the rest as GO batches.
		/// </summary>
		public const string Ef3CeCreateScript = "DbDal.edmx.sql";
		public const string Ef2CeCreateScript = "DbDalEf2.edmx.sql";

		/// <summary>
		/// Target schema version: UpdateEf3Db compares the stored "UpdateDBVersion" value against
		/// it and writes it back after the upgrade scripts ran.
		/// </summary>
		internal static readonly Version ActualVersion = new Version(4, 0, 46);

		/// <summary>
		/// The three flags read the configured connection string on every access: ".sdf" means
		/// compact, ".mdf" means LocalDB, anything else a server; all throw if no "DbDal" entry
		/// exists.
		/// </summary>
		public static bool RunSqlCompact => GetConnectionString().Contains(".sdf");
		public static bool RunSqlLocalDb => GetConnectionString().Contains(".mdf");
		public static bool RunSqlServer => !RunSqlCompact && !RunSqlLocalDb;

		#region Database update

		/// <summary>
		/// Failures that reach this point, such as a missing resource stream, are reported through
		/// HandleException and not thrown, because PerformEF2DbScript already ignores failing
		/// statements.
		/// </summary>
		public static void UpdateEf2Db(SqlCeConnection sqlCeConnection)
		{
			try
			{
				PerformEF2DbScript(sqlCeConnection);
			}
			catch (Exception ex)
			{
				Common.HandleException(ex);
			}
		}

		/// <summary>
		/// With pDal null the method owns a new context, disposes it and also updates
		/// AppSettings.UpdateDBVersion; a context passed in by the caller is left open and the app
		/// setting is left unchanged.
		/// </summary>
		public static void UpdateEf3Db(DbDal pDal = null, bool pUpdateScriptsAnyway = false)
		{
			DbDal vDbDal = null;
			try
			{
				vDbDal = pDal ?? new DbDal();

				var vDbVersion = vDbDal.Einstellungen.Where(vX => vX.Name == "UpdateDBVersion").FirstOrDefault();
				// A missing row is added with "4.0.0" so that a database without a version record
				// is always treated as older than ActualVersion and gets every upgrade script.
				if (vDbVersion == null)
				{
					vDbVersion = new Einstellung {Name = "UpdateDBVersion", Value = "4.0.0", LastDateChanged = DateTime.Now};
					vDbDal.Einstellungen.Add(vDbVersion);
				}

				var vVersionString = vDbVersion.Value;
				if (string.IsNullOrWhiteSpace(vVersionString))
					vVersionString = "4.0.0";

				// Example: a stored "4.0.12" is lower than 4.0.46, so the scripts run; a stored
				// "4.0.46" skips them unless pUpdateScriptsAnyway is set. A value Version cannot
				// parse throws and ends in the catch below.
				if (new Version(vVersionString) < ActualVersion || pUpdateScriptsAnyway)
				{
					PerformDbScript("Upgrade 1-00.sqlce", vDbDal);
					PerformDbScript("Upgrade 1-01.sqlce", vDbDal);
					PerformDbScript("Upgrade 1-02.sqlce", vDbDal);

					vDbVersion.Value = ActualVersion.ToString();
					// A row added just above must stay Added; marking it Modified would make
					// SaveChanges issue an UPDATE for a row that does not exist yet.
					if (vDbDal.Entry(vDbVersion).State != EntityState.Added)
					{
						vDbVersion.LastDateChanged = DateTime.Now;
						vDbDal.Entry(vDbVersion).State = EntityState.Modified;
					}
					vDbDal.SaveChanges();
					if (pDal == null)
						AppSettings.UpdateDBVersion = ActualVersion.ToString();
				}
			}
			catch (Exception ex)
			{
				Common.HandleException(ex);
			}
			finally
			{
				if (pDal == null)
					vDbDal?.Dispose();
			}
		}

		/// <summary>
		/// Every line of the script is one statement. Lines are run one at a time and a failing
		/// line is reported with its text and skipped, so the script can run again on a database
		/// where some statements already took effect.
		/// </summary>
		internal static void PerformDbScript(string pFileName, DbDal pDbDal)
		{
			var vResourceName = pFileName.GetEmbeddedResourceName();

			using (Stream vStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(vResourceName))
			{
				using (var vStreamReader = new StreamReader(vStream))
				{
					while (vStreamReader.Peek() >= 0)
					{
						var vText = vStreamReader.ReadLine();

						var vConn = pDbDal.Database.Connection.ConnectionString;
						// For connections that are not SQL Compact files, compact syntax is
						// rewritten for SQL Server, e.g. "ALTER TABLE X ADD COLUMN Y ntext"
						// becomes "ALTER TABLE X ADD Y nvarchar(max)".
						if (!vConn.Contains(".sdf") && vText != null)
						{
							vText = vText.Replace("add column", "add");
							vText = vText.Replace("ADD COLUMN", "ADD");
							vText = vText.Replace("ntext", "nvarchar(max)");
						}

						try
						{
							if (!string.IsNullOrWhiteSpace(vText))
								pDbDal.Database.ExecuteSqlCommand(vText);
						}
						catch (Exception ex)
						{
							Common.HandleException(new Exception(vText, ex));
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs each line of the EF2 upgrade script against the open connection the caller passes;
		/// any failing statement is ignored and the next line still runs.
		/// </summary>
		internal static void PerformEF2DbScript(SqlCeConnection pSqlCeConnection)
		{
			var vResourceName = "UpgradeEF2.sqlce".GetEmbeddedResourceName();

			using (Stream vStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(vResourceName))
			{
				using (var vStreamReader = new StreamReader(vStream))
				{
					while (vStreamReader.Peek() >= 0)
					{
						var vText = vStreamReader.ReadLine();

						try
						{
							var vCmd = new SqlCeCommand(vText, pSqlCeConnection);
							vCmd.ExecuteNonQuery();
						}
						catch (Exception) { }
					}
				}
			}
		}

		public static string GetConnectionStringPath()
		{
			return GetDataSourceFromConnString(new EntityConnectionStringBuilder(GetConnectionString()), RunSqlCompact);
		}

		/// <summary>
		/// For SQL Server the attach file name wins over the data source, so a LocalDB string
		/// yields the .mdf path and a server string yields the server address.
		/// </summary>
		public static string GetDataSourceFromConnString(EntityConnectionStringBuilder pBuilder, bool pIsSqlCompact = true)
		{
			if (pIsSqlCompact)
				return new SqlCeConnectionStringBuilder(pBuilder.ProviderConnectionString).DataSource;

			var vConnectionString = new SqlConnectionStringBuilder(pBuilder.ProviderConnectionString);
			return string.IsNullOrWhiteSpace(vConnectionString.AttachDBFilename) ? vConnectionString.DataSource : vConnectionString.AttachDBFilename;
		}

		/// <summary>
		/// Turns a compact data source into a file path. Example with the default text: removing
		/// "|DataDirectory|", "Data Source=", the size option and the trailing ";" leaves
		/// "\Database\SelteFenDatabase.sdf", which starts with "\" and so is prefixed with the
		/// directory of the executing assembly.
		/// </summary>
		public static string GetAbsoluteConnectionStringPath(string pConnString = null)
		{
			// Without a given string and with a non-compact configuration, the default compact
			// location is used, so the result is still an .sdf path.
			var vDataSourceTemp = pConnString ?? (RunSqlCompact ? (GetConnectionStringPath() ?? string.Empty) : @"Data Source=|DataDirectory|\Database\SelteFenDatabase.sdf;Max Database Size=4000");

			var vPathFormatted = vDataSourceTemp.Replace("|DataDirectory|", "");
			if (vPathFormatted.StartsWith("Data Source="))
				vPathFormatted = vPathFormatted.Replace("Data Source=", "");
			if (vPathFormatted.Contains("Max Database Size=4000"))
				vPathFormatted = vPathFormatted.Replace("Max Database Size=4000", "");
			if (vPathFormatted.EndsWith(";"))
				vPathFormatted = vPathFormatted.Remove(vPathFormatted.Length - 1);
			if (vPathFormatted.StartsWith(@"\"))
				vPathFormatted = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + vPathFormatted;
			return vPathFormatted;
		}

		/// <summary>
		/// Same normalisation as GetAbsoluteConnectionStringPath, but only on the given string;
		/// null becomes an empty result instead of a default location.
		/// </summary>
		public static string GetAbsoluteDeployPath(string pConnString = null)
		{
			var vDataSourceTemp = (pConnString ?? string.Empty).Replace("|DataDirectory|", "");

			if (vDataSourceTemp.StartsWith("Data Source="))
				vDataSourceTemp = vDataSourceTemp.Replace("Data Source=", "");
			if (vDataSourceTemp.Contains("Max Database Size=4000"))
				vDataSourceTemp = vDataSourceTemp.Replace("Max Database Size=4000", "");
			if (vDataSourceTemp.EndsWith(";"))
				vDataSourceTemp = vDataSourceTemp.Remove(vDataSourceTemp.Length - 1);
			if (vDataSourceTemp.StartsWith(@"\"))
				vDataSourceTemp = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + vDataSourceTemp;
			return vDataSourceTemp;
		}

		public static string GetAbsoluteConnectionStringPathLocalDb(string pConnString)
		{
			var vSqlBuilder = new SqlConnectionStringBuilder(pConnString);
			return string.IsNullOrWhiteSpace(vSqlBuilder.AttachDBFilename) ? vSqlBuilder.DataSource : vSqlBuilder.AttachDBFilename;
		}

		/// <summary>
		/// Every path and Run flag helper depends on this; a missing "DbDal" entry throws with a
		/// localized message instead of returning null.
		/// </summary>
		public static string GetConnectionString()
		{
			var vDefaultConnection = System.Configuration.ConfigurationManager.ConnectionStrings["DbDal"];
			if (vDefaultConnection != null)
				return vDefaultConnection.ConnectionString;

			throw new Exception(LocalizationSettings.KeinConnectionStringInDerConfig);
		}

		/// <summary>
		/// Returns only the inner provider part of the entity string, i.e. the plain SqlCe or
		/// SqlClient connection string the converters and repair methods use.
		/// </summary>
		public static string GetEntityConnectionStringConnectionString()
		{
			return new EntityConnectionStringBuilder(GetConnectionString()).ProviderConnectionString;
		}

		#endregion

		#region File und Ordner Verarbeitung

		/// <summary>
		/// Copies the files of the current level first and then, when pCopySubDirs is set, recurses
		/// into each subfolder with the same flags; with pOverwrite false, CopyTo throws on the
		/// first file that already exists.
		/// </summary>
		internal static void DirectoryCopy(string pSourceDirName, string pDestDirName, bool pCopySubDirs, bool pOverwrite = true)
		{
			var vDir = new DirectoryInfo(pSourceDirName);

			if (!vDir.Exists)
				throw new DirectoryNotFoundException(LocalizationSettings.SourceDirDoesNotExist + pSourceDirName);
			var vDirs = vDir.GetDirectories();
			if (!Directory.Exists(pDestDirName))
				Directory.CreateDirectory(pDestDirName);

			var vFiles = vDir.GetFiles();
			foreach (var vFile in vFiles)
			{
				var vTempPath = Path.Combine(pDestDirName, vFile.Name);
				vFile.CopyTo(vTempPath, pOverwrite);
			}

			if (pCopySubDirs)
			{
				foreach (var vSubDir in vDirs)
				{
					var vTempPath = Path.Combine(pDestDirName, vSubDir.Name);
					DirectoryCopy(vSubDir.FullName, vTempPath, pCopySubDirs, pOverwrite);
				}
			}
		}

		/// <summary>
		/// Builds a plain SqlCe provider string, not an entity string, for use by SqlCeEngine,
		/// SqlCeConnection and the converters.
		/// </summary>
		public static string GetCeConnectionStringFromPath(string pSdfPath) => $@"Data Source={pSdfPath};Max Database Size=4091";

		#endregion

		#region Database loading and conversion

		/// <summary>
		/// In compact mode the chosen file overwrites the current database file and is then
		/// upgraded; otherwise the compact file is converted into the current SQL database on a
		/// background task.
		/// </summary>
		public static async Task RestoreSelteFenDb(string pFilePath)
		{
			if (RunSqlCompact)
			{
				var vTempDestPath = GetAbsoluteConnectionStringPath();
				File.Copy(pFilePath, vTempDestPath, true);
				UpdateEf3Db();
			}
			else
			{
				var vCts = new CancellationTokenSource();
				var vLoadingWindow = new ConverterLoadingWindow { CancellationTokenSource = vCts };
				vLoadingWindow.Show();

				try
				{
					var vCurrentLocalDb = GetEntityConnectionStringConnectionString();
					// The token only stops Task.Run from starting once cancelled; the converter
					// receives the same source and the window so it can report progress and stop
					// itself.
					await Task.Run(() => DatabaseConverterEF3CeToEF3SQL.DoConvert(pFilePath, vCurrentLocalDb, vCts, vLoadingWindow), vCts.Token);
				}
				catch (Exception vEx)
				{
					Common.HandleException(vEx, true);
					Common.ShowExceptionMessageBox(vEx);
				}
				finally
				{
					vLoadingWindow?.Close();
				}
			}
		}

		/// <summary>
		/// The EF2 file is converted into the current database, using the compact or the SQL
		/// converter depending on the configured mode; errors are logged and shown, and the window
		/// is always closed.
		/// </summary>
		public static async Task RestoreEasyFirma2Db(string pFilePath)
		{
			var vCts = new CancellationTokenSource();
			var vLoadingWindow = new ConverterLoadingWindow {CancellationTokenSource = vCts};
			vLoadingWindow.Show();
			var vCeFromConnString = GetCeConnectionStringFromPath(pFilePath);

			try
			{
				if (RunSqlCompact)
				{
					var vDestCeDb = GetAbsoluteConnectionStringPath();
					var vCeConnString = GetCeConnectionStringFromPath(vDestCeDb);
					await Task.Run(() => DatabaseConverterEF2CeToEF3Ce.DoConvert(vCeFromConnString, vCeConnString, vCts, vLoadingWindow), vCts.Token);
				}
				else
				{
					var vCurrentLocalDb = GetEntityConnectionStringConnectionString();
					await Task.Run(() => DatabaseConverterEF2CeToEF3SQL.DoConvert(vCeFromConnString, vCurrentLocalDb, vCts, vLoadingWindow), vCts.Token);
				}
			}
			catch (Exception vEx)
			{
				Common.HandleException(vEx, true);
				Common.ShowExceptionMessageBox(vEx);
			}
			finally
			{
				vLoadingWindow?.Close();
			}
		}
		#endregion

		/// <summary>
		/// Updates the connection in three places in this order: the in-memory configuration
		/// element, the user settings and the exe config file; RefreshSection then makes the next
		/// GetConnectionString read the new value.
		/// </summary>
		public static void SetConnStringSql(string pAth)
		{
			var vSection = "DbDal";

			//get a reference to the connectionStrings section
			var vConSettings = System.Configuration.ConfigurationManager.ConnectionStrings[vSection];
			// Configuration elements loaded at runtime are read-only; clearing this private flag
			// lets the assignment below succeed without reloading the configuration.
			var vIsReadOnly = typeof(System.Configuration.ConfigurationElement).GetField(@"_bReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
			if (vIsReadOnly != null)
				vIsReadOnly.SetValue(vConSettings, false);

			var vPathToUse = GetConnStringSql(pAth);
			vConSettings.ConnectionString = vPathToUse;
			UserSettings.ConnectionString = vPathToUse;
			UserSettings.Save();

			//open the App.config as a Configuration
			var vConfig = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);

			//set the new connection string
			vConfig.ConnectionStrings.ConnectionStrings[vSection].ConnectionString = vConSettings.ConnectionString;

			//save the config file
			vConfig.Save(System.Configuration.ConfigurationSaveMode.Modified, true);
			System.Configuration.ConfigurationManager.RefreshSection("connectionStrings");
			NotifyProperties();
		}

		/// <summary>
		/// Input containing "data source=" or "Data Source=" (only these spellings) is used as a
		/// complete provider string; anything else is treated as an .mdf path, e.g. "C:\db\x.mdf"
		/// gives a provider string of "data
		/// source=(LocalDB)\MSSQLLocalDB;attachdbfilename=C:\db\x.mdf" inside the quotes.
		/// </summary>
		public static string GetConnStringSql(string pLocalSqlPathOrSqlServerData)
		{
			const string vProvConString = "metadata=.\\DAL\\DbDal.csdl|.\\DAL\\DbDal.ssdl|.\\DAL\\DbDal.msl;provider=System.Data.SqlClient;provider connection string=\"";

			string vUsedConString;
			const string vEnd = "\"";
			if (pLocalSqlPathOrSqlServerData.Contains("data source=") || pLocalSqlPathOrSqlServerData.Contains("Data Source="))
				vUsedConString = vProvConString;
			else
				vUsedConString = vProvConString + "data source=(LocalDB)\\MSSQLLocalDB;attachdbfilename=";
			// In AWS mode the relative metadata paths are made absolute under the assembly path,
			// so the model files are found regardless of the current directory.
			if (AppSettings.IsAwsMode)
				vUsedConString = vUsedConString.Replace(@".\DAL", AppSettings.AssemblyPath + @"\DAL");
			return vUsedConString + pLocalSqlPathOrSqlServerData + vEnd;
		}

		/// <summary>
		/// Same three-place update as SetConnStringSql, but the stored value is a compact entity
		/// string built from the given .sdf path.
		/// </summary>
		public static void SetEF3SqlCeConnectionString(string pAth)
		{
			var vConSettings = System.Configuration.ConfigurationManager.ConnectionStrings["DbDal"];
			var vConnString = GetEF3SqlCeConnectionString(pAth);
			var vIsReadOnly = typeof(System.Configuration.ConfigurationElement).GetField(@"_bReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
			if (vIsReadOnly != null)
				vIsReadOnly.SetValue(vConSettings, false);
			vConSettings.ConnectionString = vConnString;

			UserSettings.ConnectionString = vConnString;
			UserSettings.Save();

			//open the App.config as a Configuration
			var vConfig = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);

			//set the new connection string
			vConfig.ConnectionStrings.ConnectionStrings["DbDal"].ConnectionString = vConSettings.ConnectionString;

			//save the config file
			vConfig.Save(System.Configuration.ConfigurationSaveMode.Modified, true);
			System.Configuration.ConfigurationManager.RefreshSection("connectionStrings");
			NotifyProperties();
		}

		/// <summary>
		/// Produces the same entity string shape as GetConnStringSql: a full provider string is
		/// wrapped as is, a bare path is attached through LocalDB.
		/// </summary>
		public static string GetEF3ConnStringSql(string pLocalSqlPathOrSqlServerData)
		{
			const string vProvConString = "metadata=.\\DAL\\DbDal.csdl|.\\DAL\\DbDal.ssdl|.\\DAL\\DbDal.msl;provider=System.Data.SqlClient;provider connection string=\"";

			string vUsedConString;
			const string vEnd = "\"";
			if (pLocalSqlPathOrSqlServerData.Contains("data source=") || pLocalSqlPathOrSqlServerData.Contains("Data Source="))
				vUsedConString = vProvConString;
			else
				vUsedConString = @"metadata=.\DAL\DbDal.csdl|.\DAL\DbDal.ssdl|.\DAL\DbDal.msl;provider=System.Data.SqlClient;provider connection string=""data source=(LocalDB)\MSSQLLocalDB;attachdbfilename=";

			if (AppSettings.IsAwsMode)
				vUsedConString = vUsedConString.Replace(@".\DAL", AppSettings.AssemblyPath + @"\DAL");
			return vUsedConString + pLocalSqlPathOrSqlServerData + vEnd;
		}

		/// <summary>
		/// Starts from a template with embedded model metadata and the SqlCe 4.0 provider, replaces
		/// only its data source with pAth and keeps the template's other keys, e.g. pAth "D:\x.sdf"
		/// keeps the size option and points at that file.
		/// </summary>
		public static string GetEF3SqlCeConnectionString(string pAth)
		{
			var vEfBuilder = new EntityConnectionStringBuilder("metadata=res://*/DAL.DbDal.csdl|res://*/DAL.DbDal.ssdl|res://*/DAL.DbDal.msl;provider=System.Data.SqlServerCe.4.0;provider connection string=\"Data Source =| DataDirectory |\\Database\\SelteFenDatabase.sdf; Max Database Size = 4000\"");
			var vSqlceBuilder = new SqlCeConnectionStringBuilder(vEfBuilder.ProviderConnectionString) {DataSource = pAth};
			vEfBuilder.ProviderConnectionString = vSqlceBuilder.ToString();
			return vEfBuilder.ToString();
		}

		/// <summary>
		/// Stores an already complete entity string unchanged, using the same three-place update
		/// and refresh as the other Set methods.
		/// </summary>
		public static void SetConnectionString(string pFullConnectionString)
		{
			var vConSettings = System.Configuration.ConfigurationManager.ConnectionStrings["DbDal"];
			var vIsReadOnly = typeof(System.Configuration.ConfigurationElement).GetField(@"_bReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
			if (vIsReadOnly != null)
				vIsReadOnly.SetValue(vConSettings, false);
			vConSettings.ConnectionString = pFullConnectionString;

			UserSettings.ConnectionString = pFullConnectionString;
			UserSettings.Save();

			//open the App.config as a Configuration
			var vConfig = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);

			//set the new connection string
			vConfig.ConnectionStrings.ConnectionStrings["DbDal"].ConnectionString = vConSettings.ConnectionString;

			//save the config file
			vConfig.Save(System.Configuration.ConfigurationSaveMode.Modified, true);
			System.Configuration.ConfigurationManager.RefreshSection("connectionStrings");
			NotifyProperties();
		}


		/// <summary>
		/// The Run flags are computed from the configuration and have no setters, so bound views
		/// only update when these events are raised after a change.
		/// </summary>
		private static void NotifyProperties()
		{
			AppSettings.NotifyStaticPropertyChanged("SqlCePath");
			NotifyStaticPropertyChanged(nameof(RunSqlCompact));
			NotifyStaticPropertyChanged(nameof(RunSqlLocalDb));
			NotifyStaticPropertyChanged(nameof(RunSqlServer));
		}

		#region SqlServer

		/// <summary>
		/// Without SQL authentication integrated security is used and the user and password are
		/// ignored. int.Parse throws on an empty or non-numeric timeout.
		/// </summary>
		public static string GetSqlServerConnectionString(string pDatenbankSqlServerUserId, string pDatenbankSqlServerPwd,
			string pDatenbankSqlServerAddress, string pDatenbankSqlServerDbName, bool pSqlServerAuth, string pSqlServerConnTimeout, bool pSqlActiveMultipleResultSet)
		{
			var vSqlConStringBuilder = new SqlConnectionStringBuilder
			{
				DataSource = pDatenbankSqlServerAddress,
				InitialCatalog = pDatenbankSqlServerDbName,
				ConnectTimeout = int.Parse(pSqlServerConnTimeout),
				MultipleActiveResultSets = pSqlActiveMultipleResultSet
			};

			if (!pSqlServerAuth)
				vSqlConStringBuilder.IntegratedSecurity = true;
			else
			{
				vSqlConStringBuilder.UserID = pDatenbankSqlServerUserId;
				vSqlConStringBuilder.Password = pDatenbankSqlServerPwd;
			}

			return vSqlConStringBuilder.ToString();
		}

		/// <summary>
		/// Returns true when the data is incomplete, after showing a warning; address and database
		/// name are always required, user and password only with SQL authentication, since
		/// &amp;&amp; binds tighter than ||.
		/// </summary>
		public static bool CheckSqlServerConnectionData(string pDatenbankSqlServerAddress, string pDatenbankSqlServerDbName, 
			string pDatenbankSqlServerPwd, string pDatenbankSqlServerUserId, bool pSqlServerAuth)
		{
			if (string.IsNullOrWhiteSpace(pDatenbankSqlServerAddress) 
				|| string.IsNullOrWhiteSpace(pDatenbankSqlServerDbName) 
				|| pSqlServerAuth && string.IsNullOrWhiteSpace(pDatenbankSqlServerPwd) 
				|| pSqlServerAuth && string.IsNullOrWhiteSpace(pDatenbankSqlServerUserId))
			{
				MessageBox.ShowWarning(LocalizationSettings.PleaseEnterYourSQLSERVERConnectionData);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Executes the specified sql. Statements seperated by /r/n batches seperated by GO keyword
		/// </summary>
		public static void ExecuteBatchNonQuerySQLCE(string pSql, SqlCeConnection pConn)
		{
			var vSqlBatch = string.Empty;
			var vCmd = new SqlCeCommand(string.Empty, pConn);
			pConn.Open();
			// Lines are collected until a line that is only "GO"; the appended GO flushes the last
			// batch. Example: "A\r\nGO\r\nB" runs "A" and then "B".
			pSql = pSql + "\nGO"; // make sure last batch is executed.
			try
			{
				foreach (var vLine in pSql.Split(new[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (vLine.ToUpperInvariant().Trim() == "GO")
					{
						vCmd.CommandText = vSqlBatch;
						// A batch containing this text ends the run without executing it or any
						// later batch.
						if (vCmd.CommandText.Contains("Script has ended"))
							return;

						vCmd.ExecuteNonQuery();
						vSqlBatch = string.Empty;
					}
					else
						vSqlBatch += vLine + "\n";
				}
			}
			finally
			{
				pConn.Close();
			}
		}

		/// <summary>
		/// Executes the specified sql. Statements seperated by /r/n batches seperated by GO keyword
		/// </summary>
		public static void ExecuteBatchNonQuerySQL(string pSql, SqlConnection pConn)
		{
			var vSqlBatch = string.Empty;
			var vCmd = new SqlCommand(string.Empty, pConn);
			pConn.Open();
			pSql = pSql + "\nGO"; // make sure last batch is executed.
			try
			{
				foreach (var vLine in pSql.Split(new[] { "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (vLine.ToUpperInvariant().Trim() == "GO")
					{
						vCmd.CommandText = vSqlBatch;
						vCmd.ExecuteNonQuery();
						vSqlBatch = string.Empty;
					}
					else
						vSqlBatch += vLine + "\n";
				}
			}
			finally
			{
				pConn.Close();
			}
		}

		/// <summary>
		/// Only CRLF splits commands, so each CRLF line runs as its own command; the first failure
		/// throws and leaves the remaining lines unrun.
		/// </summary>
		public static void RunScriptOnCurrentDatabase(string pScript)
		{
			var vArray = pScript.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
			using (var vDbDal = new DbDal())
			{
				foreach (var vScript in vArray)
					vDbDal.Database.ExecuteSqlCommand(vScript);
			}
		}

		/// <summary>
		/// The embedded script is sent as one command and therefore one batch, unlike
		/// ExecuteBatchNonQuerySQL which splits on GO lines.
		/// </summary>
		public static void CreateNewDatabaseSqlServer(string sqlConnectionString, bool pNeedReload = true, bool pShowMessageBox = true, bool pRunEf3Script = true)
		{
			var vSqlCreateScript = (pRunEf3Script ? Ef3SqlCreateScript : Ef2SqlCreateScript).ReadAllEmbeddedResource();
			using (var vSqlConnection = new SqlConnection(sqlConnectionString))
			{
				vSqlConnection.Open();
				var vSqlCommand = new SqlCommand(vSqlCreateScript, vSqlConnection);
				vSqlCommand.ExecuteNonQuery();
			}

			if (pNeedReload)
				AppData.LoadAllDataAndNotify();

			if (pShowMessageBox)
				MessageBox.ShowInformation(LocalizationSettings.DatabaseCreatedSuccessfully);
		}

		#endregion

		#region SqlCompact

		/// <summary>
		/// Deletes any file at pFilePath, creates an empty compact database and runs the EF3 schema
		/// script from the "Buchungen" marker onward; on failure the connection is closed and the
		/// exception rethrown.
		/// </summary>
		public static void CreateNewDatabaseEf3SqlCe(string pFilePath)
		{
			var vProviderOptions = "DataSource =\"" + pFilePath + "\"  ";

			if (File.Exists(pFilePath))
				File.Delete(pFilePath);

			var vSqlCeEngine = new SqlCeEngine(vProviderOptions);
			vSqlCeEngine.CreateDatabase();
			vSqlCeEngine.Dispose();

			SqlCeConnection vSqlConnection = null;
			try
			{
				var vScriptTxt = Ef3CeCreateScript.ReadAllEmbeddedResource();
				const string vCreateScriptStart = "-- Creating table 'Buchungen'";
				var vIdx = vScriptTxt.IndexOf(vCreateScriptStart, StringComparison.Ordinal);
				var vTxt = vScriptTxt.Substring(vIdx + vCreateScriptStart.Length);
				vSqlConnection = new SqlCeConnection(vProviderOptions);
				ExecuteBatchNonQuerySQLCE(vTxt, vSqlConnection);
			}
			catch (Exception)
			{
				vSqlConnection?.Close();
				throw;
			}
		}

		/// <summary>
		/// Same steps as CreateNewDatabaseEf3SqlCe, but with the EF2 schema script.
		/// </summary>
		public static void CreateNewDatabaseEf2SqlCe(string pFilePath)
		{
			var vProviderOptions = "DataSource =\"" + pFilePath + "\"  ";

			if (File.Exists(pFilePath))
				File.Delete(pFilePath);

			var vSqlCeEngine = new SqlCeEngine(vProviderOptions);
			vSqlCeEngine.CreateDatabase();
			vSqlCeEngine.Dispose();

			SqlCeConnection vSqlConnection = null;
			try
			{
				var vScriptTxt = Ef2CeCreateScript.ReadAllEmbeddedResource();
				const string vCreateScriptStart = "-- Creating table 'Buchungen'";
				var vIdx = vScriptTxt.IndexOf(vCreateScriptStart, StringComparison.Ordinal);
				var vTxt = vScriptTxt.Substring(vIdx + vCreateScriptStart.Length);
				vSqlConnection = new SqlCeConnection(vProviderOptions);
				ExecuteBatchNonQuerySQLCE(vTxt, vSqlConnection);
			}
			catch (Exception)
			{
				vSqlConnection?.Close();
				throw;
			}
		}

		/// <summary>
		/// The connection must already be open; each failing command is reported with its text and
		/// the loop continues with the next one.
		/// </summary>
		public static void RunScripts_SQLCE(SqlCeConnection pSqlConnection, List<string> pCommandList)
		{
			foreach (var vCommand in pCommandList)
			{
				try
				{
					var vCmd = new SqlCeCommand(vCommand, pSqlConnection);
					vCmd.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					Common.HandleException(ex, false, vCommand);
				}
			}
		}
		#endregion


		/// <summary>
		/// Decides only by the file name: the EF2 name is checked first, and a path matching none
		/// of the names is reported as EasyFirma2.
		/// </summary>
		public static EasyFirmaVersion CheckEasyFirmaVersion(string pDbPath)
		{
			var vDbVersion = EasyFirmaVersion.EasyFirma2;
			if (pDbPath.Contains("EasyFirma2Database.sdf"))
				vDbVersion = EasyFirmaVersion.EasyFirma2;
			else if (pDbPath.Contains("SelteFenDatabase.sdf"))
				vDbVersion = EasyFirmaVersion.SelteFen;
			else if (pDbPath.Contains("FakturaPlusDatabase.sdf"))
				vDbVersion = EasyFirmaVersion.EasyFirma1;
			return vDbVersion;
		}

		public enum EasyFirmaVersion
		{
			EasyFirma1,
			EasyFirma2,
			SelteFen
		}

		/// <summary>
		/// Opens the compact file and treats it as an EF3 database only when a table named exactly
		/// "Texte" exists.
		/// </summary>
		public static bool DatabaseIsSelteFen(string pDbPath)
		{
			var vSqlceCeConnString = GetCeConnectionStringFromPath(pDbPath);
			var vTableNames = new List<string>();

			using (var vConnection = new SqlCeConnection(vSqlceCeConnString))
			{
				vConnection.Open();
				vTableNames = DatabaseConverterCommon.TablesInDb(vConnection).ToList();
			}

			if (vTableNames.Contains("Texte"))
				return true;
			return false;
		}

		/// <summary>
		/// Gets all table column names.
		/// </summary>
		/// <param name="pTableName">The p table name.</param>
		/// <returns>HashSet&lt;System.String&gt;.</returns>
		public static HashSet<string> GetTableColumnNames(string pTableName)
		{
			// TOP 0 returns the column schema without reading any rows; the table name is inserted
			// into the query text as given.
			var vFilter = "SELECT TOP 0 * FROM " + pTableName;

			// set distinct retSet so add colnames
			var vRetSet = new HashSet<string>();

			// create new datatable
			var vDt = new DataTable();

			// check which way
			if (RunSqlCompact)
			{
				// open dal context
				using (var vDbDal = new DbDal())
				{
					// create new SqlCeDataAdaptor
					using (var vDa = new SqlCeDataAdapter(vFilter, vDbDal.Database.Connection.ConnectionString))
					{
						// fill datatable
						vDa.Fill(vDt);

						// loop resulting columns
						foreach (DataColumn vDc in vDt.Columns)
							vRetSet.Add(vDc.ColumnName);
					}
				}
			}
			else
			{
				// open dal context
				using (var vDbDal = new DbDal())
				{
					// create new SqlDataAdaptor
					using (var vDa = new SqlDataAdapter(vFilter, vDbDal.Database.Connection.ConnectionString))
					{
						// fill datatable
						vDa.Fill(vDt);

						// loop resulting columns
						foreach (DataColumn vDc in vDt.Columns)
							vRetSet.Add(vDc.ColumnName);
					}
				}
			}

			// return to caller
			return vRetSet;
		}

		/// <summary>
		/// Lists instance names registered under LocalMachine, using the 64-bit registry view on a
		/// 64-bit OS so a 32-bit process still sees them; e.g. instance "SQLEXPRESS" on machine
		/// "PC1" gives "PC1\SQLEXPRESS". Returns an empty list when the key is absent.
		/// </summary>
		public static List<string> GetLocalSQLServers()
		{
			var vSqlServers = new List<string>();

			var vRegView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;

			using (var vKeyBase = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, vRegView))
			{
				using (var vInstKey = vKeyBase.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL", false))
				if (vInstKey != null)
				{
					var vInstNames = vInstKey.GetValueNames();

					foreach (var vInstName in vInstNames)
						vSqlServers.Add(Environment.MachineName + @"\" + vInstName);
				}
			}

			return vSqlServers;
		}


		/// <summary>
		/// The connection must already be open; a database with no user tables, counted as BASE
		/// TABLE entries, is reported as empty.
		/// </summary>
		public static async Task<bool> IsDbEmpty(SqlConnection pSqlConn)
		{
			// https://stackoverflow.com/questions/8358746/check-weather-database-is-empty
			var vCheckTablesQuery = $@"SELECT COUNT(*) from information_schema.tables WHERE table_type = 'BASE TABLE'";

			using (var vCommand = new SqlCommand(vCheckTablesQuery, pSqlConn))
			{
				var vCount = await vCommand.ExecuteScalarAsync();
				var vIsEmpty = vCount == DBNull.Value || vCount.ToInteger() == 0;
				return vIsEmpty;
			}
		}

		/// <summary>
		/// Repairs the database of the current configuration by passing its provider connection
		/// string to RepairAndVerifyCeDb on a worker thread.
		/// </summary>
		public static async Task RepairAndVerifyCeDbAsync()
		{
			await Task.Run(() => RepairAndVerifyCeDb(GetEntityConnectionStringConnectionString()));
		}

		public static async Task RepairAndVerifyCeDbAsync(string pPath)
		{
			var vNewConnectionString = GetCeConnectionStringFromPath(pPath);
			await Task.Run(() => RepairAndVerifyCeDb(vNewConnectionString));
		}

		/// <summary>
		/// Acts only when the configuration is compact, including for the path overload; it
		/// rewrites corrupted rows where possible and then runs an enhanced verification.
		/// </summary>
		public static void RepairAndVerifyCeDb(string pConnectionString)
		{
			if (RunSqlCompact)
			{
				using (var vEngine = new SqlCeEngine(pConnectionString))
				{
					vEngine.Repair(pConnectionString, RepairOption.RecoverCorruptedRows);
					vEngine.Verify(VerifyOption.Enhanced);
				}
			}
		}


		/// <summary>
		/// Example: [3, 7] gives "'3','7'", each id quoted and the trailing comma removed; at least
		/// one id is required, because with none Remove is called with -1 and throws.
		/// </summary>
		public static string GetIdsFormatted(List<int> pPositionIdsToDelete)
		{
			var vIdsFormatted = "";
			foreach (var vId in pPositionIdsToDelete)
				vIdsFormatted = vIdsFormatted + "'" + vId + "',";
			vIdsFormatted = vIdsFormatted.Remove(vIdsFormatted.Length - 1);
			return vIdsFormatted;
		}

		/// <summary>
		/// A static event with a null sender, raised by NotifyStaticPropertyChanged, which WPF
		/// bindings to static properties listen for.
		/// </summary>
		public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

		/// <summary>
		/// Notifies the static property changed.
		/// </summary>
		/// <param name="pPropertyName">Name of the property.</param>
		public static void NotifyStaticPropertyChanged([CallerMemberName] string pPropertyName = null)
		{
			StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(pPropertyName));
		}

		/// <summary>
		/// Compact mode only: creates a fresh EF2-schema database in the work path, deleting any
		/// earlier file there, and converts the given EF1 file into it; other modes only show an
		/// information message.
		/// </summary>
		public static async Task RestoreEasyFirma1Db(string sdfFilePath)
		{
			var vCts = new CancellationTokenSource();
			var vLoadingWindow = new ConverterLoadingWindow { CancellationTokenSource = vCts };
			vLoadingWindow.Show();
			var vCeEf1ConnString = GetCeConnectionStringFromPath(sdfFilePath);

			try
			{
				if (RunSqlCompact)
				{
					var vDeployPath = "".GetWorkPath();
					var vEf2SdfPath = Path.Combine(vDeployPath, "EasyFirma2Database.sdf");

					if (!Directory.Exists(vDeployPath))
						Directory.CreateDirectory(vDeployPath);

					CreateNewDatabaseEf2SqlCe(vEf2SdfPath);

					var vEf2CeConnString = GetCeConnectionStringFromPath(vEf2SdfPath);
					await Task.Run(() => DatabaseConverterEF1CeToEF3Ce.DoConvert(vCeEf1ConnString, vEf2CeConnString, vCts, vLoadingWindow), vCts.Token);
				}
				else
					MessageBox.ShowInformation("EasyFirma 1 Import funktioniert nur mit einer SQL Compact DB, nicht mit SQL.");
			}
			catch (Exception exc)
			{
				Common.HandleException(exc, true);
				Common.ShowExceptionMessageBox(exc);
			}
			finally
			{
				vLoadingWindow?.Close();
			}
		}

		/// <summary>
		/// Connects to master because a database that is offline cannot be connected to, and its
		/// state is changed from outside it; without a user name integrated security is used,
		/// otherwise null arguments become empty strings.
		/// </summary>
		private static string GetMasterConnectionString(string server, string user, string password)
		{
			if (string.IsNullOrEmpty(user))
				return new SqlConnectionStringBuilder { DataSource = server ?? string.Empty, InitialCatalog = "master", IntegratedSecurity = true }.ToString();
			return new SqlConnectionStringBuilder
			{
				DataSource = server ?? string.Empty,
				InitialCatalog = "master",
				UserID = user ?? string.Empty,
				Password = password ?? string.Empty
			}.ToString();
		}

		public static void MakeDbOffline(string server, string dbName, string user, string password)
		{
			var vConnStr = GetMasterConnectionString(server, user, password);
			// Doubling "]" keeps the name inside the bracketed identifier; ROLLBACK IMMEDIATE ends
			// other sessions' open transactions so the switch does not wait for them.
			var vQuery = $"ALTER DATABASE [{dbName?.Replace("]", "]]")}] SET OFFLINE WITH ROLLBACK IMMEDIATE;";

			using (var vConn = new SqlConnection(vConnStr))
			using (var vCmd = new SqlCommand(vQuery, vConn))
			{
				vConn.Open();
				vCmd.ExecuteNonQuery();
			}
		}

		public static void MakeDbOnline(string server, string dbName, string user, string password)
		{
			var vConnStr = GetMasterConnectionString(server, user, password);
			var vQuery = $"ALTER DATABASE [{dbName?.Replace("]", "]]")}] SET ONLINE;";

			using (var vConn = new SqlConnection(vConnStr))
			using (var vCmd = new SqlCommand(vQuery, vConn))
			{
				vConn.Open();
				vCmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Returns the state_desc value, such as ONLINE or OFFLINE, or a fixed text when no row
		/// matches; errors are returned as text prefixed with the error label, so the method never
		/// throws.
		/// </summary>
		public static string GetDatabaseState(string server, string dbName, string user, string password)
		{
			var vConnStr = GetMasterConnectionString(server, user, password);
			var vExec = $@"
                SELECT state_desc 
                FROM sys.databases 
                WHERE name = @DbName;";

			try
			{
				using (var vConn = new SqlConnection(vConnStr))
				{
					vConn.Open();
					using (var vCmd = new SqlCommand(vExec, vConn))
					{
						vCmd.Parameters.AddWithValue("@DbName", dbName);
						var vResult = vCmd.ExecuteScalar();
						return vResult != null ? vResult.ToString() : "Nicht gefunden";
					}
				}
			}
			catch (Exception ex)
			{
				return "Fehler: " + ex.Message;
			}
		}
	}
}
