/*
 * Holds static state shared by the database conversion steps: the progress window and a running
 * percentage. It also holds table name constants and a helper that lists the tables of a SQL
 * Server Compact database. SetWindow must be called before the progress methods, which do nothing
 * until then or after a null window is set. ResetLoadingValue starts a new run at 0 before
 * percentages are added.
 */
namespace SelteFen.Database.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlServerCe;
    using System.Windows;
    using SelteFen.Windows;


    public static class DatabaseConverterCommon
    {
        #region Class Members and Destructors
        public const string Anlagenbuchhaltung = "Anlagenbuchhaltung";
        public const string DokTexte = "DokTexte";
        public const string Dokumente = "Dokumente";
        public const string Positionen = "Positionen";
        public const string Kunden = "Kunden";
        public const string Produkte = "Produkte";
        public const string Einstellungen = "Einstellungen";
        public const string ProduktKunde = "ProduktKunde";
        public const string Texte = "Texte";
        public const string Buchungen = "Buchungen";
        public const string Wiederholungen = "Wiederholungen";
        public const string UserPassData = "UserPassData";
        public const string Zeiterfassungen = "Zeiterfassungen";
        public const string LicenseKeys = "LicenseKeys";
        /// <summary>
        /// Unlike the names around it, this is a message text, not a table name.
        /// </summary>
        public const string RunningUpdateScriptsOnEasyfirma2Datenbank = "Aktualisieren Sie die EasyFirma2-Datenbank!";
        public const string Anhaenge = "Anhaenge";
        public static ConverterLoadingWindow ConverterLoadingWindow;
        /// <summary>
        /// Running total shown in the window; AddPercentage adds to it and ResetLoadingValue sets
        /// it back to 0.
        /// </summary>
        public static decimal LoadingValue;
        #endregion

        #region Methods
        public static void ResetLoadingValue()
        {
            LoadingValue = 0;
        }

        public static void SetWindow( ConverterLoadingWindow pLoadingWindow)
        {
            ConverterLoadingWindow = pLoadingWindow;

        }

        public static void AddPercentage( decimal pPercentage )
        {
            // Because of ?. the addition is also skipped when no window is set, so LoadingValue
            // only grows while a window exists. Starting from 0, adding 10 and then 15 shows 10
            // and then 25.
            ConverterLoadingWindow?.UpdatePerc(LoadingValue += pPercentage);
        }

        /// <summary>
        /// Unlike AddPercentage, this passes the percentage on as given and leaves LoadingValue
        /// untouched; a null percentage is passed on as null.
        /// </summary>
        public static void UpdateStatusAndPercentage( string pFormat, decimal? pPercentage = null )
        {
            ConverterLoadingWindow?.UpdateStatusAndPerc(pFormat, pPercentage);
        }

        public static void ReportProgressExceptionSelteFen( Exception pException, string pCallingPlace )
        {
            // Only the exception message is kept, prefixed with the calling place and a colon, as
            // in "Kunden:Timeout"; the stack trace is not passed on.
            ConverterLoadingWindow?.AppendToExceptions(pCallingPlace + ":" + pException.Message);
        }
        #endregion

        #region Static Methods

        public static IList<string> TablesInDb( SqlCeConnection pSqlConnection )
        {
            List<string> taTablesInDb = new List<string>();
            // The third column of each row in the Tables schema is taken as the table name; the
            // list may be empty but is never null.
            foreach (DataRow row in pSqlConnection.GetSchema("Tables").Rows)
            {
                string tableName = (string)row[2];
                taTablesInDb.Add(tableName);
            }
            return taTablesInDb;
        }
        #endregion
    }
}
