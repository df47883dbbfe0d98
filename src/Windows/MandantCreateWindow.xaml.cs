/*
 * Dialog for naming a new tenant or, in change mode, only entering a new SQL Server connection for
 * an existing one. The constructor decides from its two flags which groups are visible. OK runs
 * the checks in order (name pattern, duplicate name, connection test, duplicate connection string)
 * and stops at the first that fails; each check shows its own message. On success the public
 * fields hold the results and DialogResult is true, so the caller reads CompanyName,
 * SelectedSqlConnection and the server fields only after ShowDialog returns true.
 */
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using SelteFen.Konfig;
using SelteFen.UserControls.Localization;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace SelteFen.Windows {
    /// <summary>
    /// Interaction logic for MandantCreateWindow.xaml
    /// </summary>
    public partial class MandantCreateWindow {

        public string CompanyName => NameTB.Text;

        /// <summary>
        /// Companies that already exist, supplied by the caller and used only for the duplicate
        /// name and connection checks.
        /// </summary>
        private List<CompanyFileEntry> _existingCompanies;
        public bool IsSql;

        //for sql
        public string ServerAddress;
        public string DbName;
        public string UserId;
        public string Pass;
        public string SelectedSqlConnection;
        /// <summary>
        /// Set by the constructor. When true, the name group is hidden and both name checks are
        /// skipped.
        /// </summary>
        private bool _changeSqlConnection;

        /// <param name="pChangeSqlConnection">if you use it for the modify of the connection of an already existing company than put this param true</param>
        public MandantCreateWindow(List<CompanyFileEntry> pCompanies, bool pIsSql = false, bool pChangeSqlConnection = false) {
            InitializeComponent();
            _existingCompanies = pCompanies;

            IsSql = pIsSql;
            // The SQL group is collapsed in XAML and shown only for SQL tenants. Without it, OK
            // closes right after the name checks.
            if (IsSql) {
                LcSql.Visibility = Visibility.Visible;
            }

            if (pChangeSqlConnection) {
                LgMandantName.Visibility = Visibility.Collapsed;
                this.Title = AppDataSettings.Localization.AppSettings.ChangeSQLConnectionStringOfTheTenant;
                _changeSqlConnection = true;
            }
        }


        private void BtnOkClick(object pSender, RoutedEventArgs e) {

            // In change mode the name box is hidden, so neither the pattern check nor the
            // duplicate check applies.
            if (_changeSqlConnection || IsMandantNameRightForRegex(CompanyName)) {
                //This is out of the API funcs because we need to warn the user for the mandant name already exists only with a warning and not with an error!
                if (!_changeSqlConnection && CheckCompanyNameAlreadyExists(_existingCompanies, CompanyName)) {
                    return;
                }

                if (IsSql) {
                    var currentServerAddress = TEServerAddress.Text;
                    var currentDbName = TEDbName.Text;
                    var currentPass = TEPass.Text;
                    var currentUserId = TEUserId.Text;

                    //check the connection
                    if (DbHelpers.CheckSqlServerConnectionData(currentServerAddress, currentDbName, currentPass, currentUserId, rBSqlServerAuth.IsChecked.GetValueOrDefault(false))) {
                        return;
                    }

                    //get the current sql connection string
                    SelectedSqlConnection = DbHelpers.GetSqlServerConnectionString(currentUserId, 
                        currentPass, 
                        currentServerAddress, 
                        currentDbName, 
                        rBSqlServerAuth.IsChecked.GetValueOrDefault(false), 
                        AppDataSettings.UserSettings.SqlServerConnTimeout,
                        AppDataSettings.UserSettings.SqlActiveMultipleResultSet);

                    //check if the sqlconnection string (path) or a db path (above) already used
                    if (CheckIfDbPathOrConnectionStringAlreadyUsed(_existingCompanies, SelectedSqlConnection)) {
                        return;
                    }

                    //set the results
                    ServerAddress = TEServerAddress.Text;
                    DbName = TEDbName.Text;
                    UserId = TEUserId.Text;
                    Pass = TEPass.Text;
                }

                DialogResult = true;
                Close();
            } 
            
        }

        /// <summary>
        /// Shows an information message and returns true when any entry has exactly this name. The
        /// comparison is case-sensitive.
        /// </summary>
        public static bool CheckCompanyNameAlreadyExists(List<CompanyFileEntry> companyFileEntries, string pCompanyName) {
            if (companyFileEntries.Any(x => x.Name == pCompanyName)) {
                MessageBox.ShowInformation(AppDataSettings.Localization.AppSettings.DieserMandantennameExistiertBereits, "");
                return true;
            }
            return false;
        }

        public static bool CheckIfDbPathOrConnectionStringAlreadyUsed(List<CompanyFileEntry> pExistingCompanies, string pConnectionString) {
            if (pExistingCompanies.Any(pX => pX.DbPathOrSqlConnection == pConnectionString)) {
                MessageBox.ShowError(AppDataSettings.Localization.AppSettings.DieseSQLDatenbankWirdBereits.ToStringWithNewLine(), "");
                return true;
            }

            return false;
        }

        public static bool IsMandantNameRightForRegex(string pCompanyName) {
            //^: Bedeutet, dass es sich um den Start des Teststrings handelt.
            //[a-zA-Z]: Eckige Klammern bedeuten, es muss eines der Zeichen aus dem Bereich sein. In unserem Beispiel a-z für alle Kleinbuchstaben; A-Z für alle Großbuchstaben.
            //$: Bedeutet, dass es sich um das Ende des Teststrings handelt.
            if (!Regex.IsMatch(pCompanyName, @"^[a-zA-Z0-9-äöüÄÖÜßáéíóúüűő]+$", RegexOptions.IgnoreCase)) {
                MessageBox.ShowWarning(AppDataSettings.Localization.AppSettings.DerNameDarfNurBuchstabenZahlenUndZeichenEnthalten, "", "", false, MessageBoxOptions.None, false);
                return false;
            }

            return true;
        }

        private void BtnAbbruchClick(object sender, RoutedEventArgs e) {
            // Closing without setting DialogResult makes ShowDialog return false, so the caller
            // discards the input.
            this.Close();
        }

        private void ImportSqlServerCredentials(object sender, RoutedEventArgs e) {
            try {
                var lDlg = new OpenFileDialog { Title = SettingsUserControlResource.BitteWählenSieEineZugangsdatenDatei, Filter = @"Txt |*.txt" };

                if (lDlg.ShowDialog().GetValueOrDefault(false)) {
                    if (File.Exists(lDlg.FileName)) {
                        // The file must list server, database, user and password on its first four
                        // lines, in that order. A shorter file throws, and the catch below reports
                        // it.
                        string[] lLines = File.ReadAllLines(lDlg.FileName);
                        TEServerAddress.Text = lLines[0];
                        TEDbName.Text = lLines[1];
                        TEUserId.Text = lLines[2];
                        TEPass.Text = lLines[3];
                    } else {
                        MessageBox.ShowInformation(SettingsUserControlResource.DieZugangsdatenDateiExistiertNicht, "");
                    }
                }
            } catch (Exception lException) {
                Common.HandleException(lException);
                Common.ShowExceptionMessageBox(lException);
            }
        }

        private void BtnSearchLocalServer(object sender, RoutedEventArgs e) {
            try {
                var lWin = new SQLLocalListWindow();
                // The address is replaced only when the picker is confirmed.
                if (lWin.ShowDialog() == true) {
                    TEServerAddress.Text = lWin.SelectedSqlConnection;
                }
            } catch (Exception lException) {
                Common.HandleException(lException);
                Common.ShowExceptionMessageBox(lException);
            }
        }
    }
}
