/*
 * Copies every table of the oldest database into an already prepared newer database through bulk
 * copies, then rebuilds the settings table and applies follow-up updates on the target. DoConvert
 * opens both connections and runs CopyEf1CeToEf2Ce table by table. Only if no cancellation was
 * requested does it then run MapEf1EinstellungenTable, which turns the single wide settings row of
 * the source into one name/value row per column, renames and converts tax settings, merges expense
 * accounts gathered from bookings and inverts two flag columns. All progress and errors go through
 * DatabaseConverterCommon, whose shared LoadingValue and ConverterLoadingWindow are set at the
 * start of each run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Threading;
using SelteFen.AppDataSettings.Localization;
using SelteFen.Database;
using SelteFen.Konfig;
using SelteFen.Windows;
using ErikEJ.SqlCe;
using Einstellungen = SelteFen.AppDataSettings.AppSettings;
using Kunden = SelteFen.DAL.Kunde;
using Produkte = SelteFen.DAL.Produkt;

namespace SelteFen.Database.Converters
{
    public static class DatabaseConverterEF1CeToEF2Ce
    {
        /// <summary>
        /// Every exception is caught and reported here rather than rethrown, so a caller carries on
        /// after a failed conversion.
        /// </summary>
        public static void DoConvert(string pConnStringEf1CeDb, string pConnStringEf2CeDb,CancellationTokenSource pCts, ConverterLoadingWindow pLoadingWindow)
        {
            SqlCeConnection vSqlceEf1Connection = null;
            SqlCeConnection vSqlCeEf2Connection = null;
            try
            {
                // Resets the shared progress counter, because each copied table adds 10 to it;
                // nine tables therefore end at 90.
                DatabaseConverterCommon.LoadingValue = 0;
                DatabaseConverterCommon.ConverterLoadingWindow = pLoadingWindow;

                //Open EasyFirma 1.8 CE and EasyFirma2 CE
                vSqlceEf1Connection = new SqlCeConnection(pConnStringEf1CeDb);
                vSqlceEf1Connection.Open();
                vSqlCeEf2Connection = new SqlCeConnection(pConnStringEf2CeDb);
                vSqlCeEf2Connection.Open();

                // Once cancelled, each remaining table is still read but its write is skipped and
                // reported as an exception. Cancellation therefore only decides here whether the
                // settings mapping runs.
                CopyEf1CeToEf2Ce(vSqlceEf1Connection, vSqlCeEf2Connection, pCts);
                if (!pCts.IsCancellationRequested)
                {
                    MapEf1EinstellungenTable(vSqlceEf1Connection, vSqlCeEf2Connection);
                }
                else
                {
                    string vMeldungAbgebrochen = AppSettings.ImportAbgebrochen;
                    // Reports with percentage 0, so the progress bar drops back when the run was
                    // aborted.
                    ReportProgress(vMeldungAbgebrochen, 0);
                }
            }
            catch (Exception e)
            {
                ReportProgressException(e,$"Exception: source: {pConnStringEf1CeDb} target: {pConnStringEf2CeDb}");
            }
            finally
            {
                // The null-conditional close covers a constructor or Open that failed before the
                // variable was assigned.
                vSqlceEf1Connection?.Close();
                vSqlCeEf2Connection?.Close();
            }
        }

        /// <summary>
        /// The copy step has already bulk-copied the source Einstellungen2 table into the target
        /// Einstellungen; this method adds further name/value rows to it and then edits them in
        /// place with UPDATE statements, so it must run after the copy.
        /// </summary>
        private static void MapEf1EinstellungenTable(SqlCeConnection sqlceEf1Connection, SqlCeConnection sqlCeEf2Connection)
        {
            DataTable vEinstellungenTableEf1 = new DataTable();
            using (SqlCeCommand vEf1CeCommand = new SqlCeCommand(
                       "SELECT * FROM Einstellungen", sqlceEf1Connection))
            {
                using (SqlCeDataReader vEf1DataReader = vEf1CeCommand.ExecuteReader())
                {
                    vEinstellungenTableEf1.Load(vEf1DataReader);
                }
            }

            // Only the first row is used. An empty source settings table throws here, DoConvert
            // reports it, and nothing below runs.
            DataRow vEinstellungenEf1 = vEinstellungenTableEf1.Rows[0];
            
            DataTable vEinstellungenToEf2 = new DataTable();
            // These columns are added without a type, so they are string columns and the Guid,
            // timestamp and values are held as text until written.
            vEinstellungenToEf2.Columns.Add("ID");
            vEinstellungenToEf2.Columns.Add("LastDateChanged");
            vEinstellungenToEf2.Columns.Add("Name");
            vEinstellungenToEf2.Columns.Add("Value");

            foreach (DataColumn vOldColumn in vEinstellungenTableEf1.Columns)
            {
                // The source key carries no setting; each new row gets a fresh Guid instead.
                if (vOldColumn.ColumnName == "ID")
                {
                    continue;
                }

                DataRow vNewRow = vEinstellungenToEf2.NewRow();
                string vNewName = vOldColumn.ColumnName;
                object vValueToSave = vEinstellungenEf1[vOldColumn.ColumnName];

                // Renaming must come first, because ReplaceValueIfNeed compares the new name;
                // StandardMwst, for example, is only matched as StandardUst.
                vNewName = ReplaceNameIfChanged(vNewName);
                vValueToSave = ReplaceValueIfNeed(vNewName, vValueToSave, vEinstellungenEf1);

                vNewRow["ID"] = Guid.NewGuid();
                vNewRow["Name"] = vNewName;
                vNewRow["LastDateChanged"] = DateTime.Now;
                // A Logo stored as bytes becomes Base64 text; any other Logo value, including
                // DBNull, passes through unchanged.
                if (vOldColumn.ColumnName == "Logo")
                    vNewRow["Value"] = vValueToSave is byte[] vLogo ? Convert.ToBase64String(vLogo) : vValueToSave;
                else
                    vNewRow["Value"] = vValueToSave;
                vEinstellungenToEf2.Rows.Add(vNewRow);
            }

            //Neue Einträge die nur bei der neuen easyFirmw3 Datenbank existieren
            DataRow vNewRowMandKontakt = vEinstellungenToEf2.NewRow();
            vNewRowMandKontakt["ID"] = Guid.NewGuid();
            vNewRowMandKontakt["Name"] = nameof(Einstellungen.MandantKontakt);
            vNewRowMandKontakt["LastDateChanged"] = DateTime.Now;
            vNewRowMandKontakt["Value"] = string.Empty;
            vEinstellungenToEf2.Rows.Add(vNewRowMandKontakt);
            DataRow vNewRowMandWeb = vEinstellungenToEf2.NewRow();
            vNewRowMandWeb["ID"] = Guid.NewGuid();
            vNewRowMandWeb["Name"] = nameof(Einstellungen.MandantKontoInhaber);
            vNewRowMandWeb["LastDateChanged"] = DateTime.Now;
            vNewRowMandWeb["Value"] = string.Empty;
            vEinstellungenToEf2.Rows.Add(vNewRowMandWeb);

            using (SqlCeBulkCopy vBulkCopy = new SqlCeBulkCopy(sqlCeEf2Connection))
            {
                //Setting the BulkCopy properties
                vBulkCopy.BulkCopyTimeout = 1000;
                vBulkCopy.NotifyAfter = 100;
                vBulkCopy.BatchSize = 1000;
                vBulkCopy.DestinationTableName = "Einstellungen";

                try
                {
                    // A failed write is reported, but the UPDATE statements below still run
                    // against whatever rows exist.
                    vBulkCopy.WriteToServer(vEinstellungenToEf2);
                }
                catch (Exception e)
                {
                    ReportProgressException(e, "Einstellungen");
                }
            }

            // Renames settings that begin with USt to Ust, leaving UStBefreiungText names
            // untouched.
            using (SqlCeCommand vSqlCeCommand = new SqlCeCommand("UPDATE Einstellungen SET Name=REPLACE(Name, 'USt', 'Ust') WHERE Name LIKE('USt%') and Name NOT LIKE ('UStBefreiungText%');", sqlCeEf2Connection))
            {
                // ExecuteNonQuery returns the affected row count, which is zero when nothing
                // matches, so this check never flags a missing setting.
                if (vSqlCeCommand.ExecuteNonQuery() < 0)
                {
                    ReportProgress($"Error inserting data into Database!:{vSqlCeCommand}");
                }
            }

            // Value is cast to NVARCHAR(100) so that REPLACE can work on it; a stored rate of 0,2
            // becomes 0.2.
            using (SqlCeCommand vSqlCeCommand = new SqlCeCommand("UPDATE Einstellungen SET Value=REPLACE(CAST(Value as NVARCHAR(100)), ',', '.') WHERE (Name LIKE('Ust%') OR Name LIKE('StandardUst%')) and Name NOT LIKE ('UStBefreiungText%');", sqlCeEf2Connection))
            {
                if (vSqlCeCommand.ExecuteNonQuery() < 0)
                {
                    ReportProgress($"Error inserting data into Database!:{vSqlCeCommand}");
                }
            }

            // Each rename touches only rows with exactly the old name and does nothing when that
            // name is absent.
            ChangeNameUpdateQuery("BestellungVorlage", "BestellungVorlagePfad", sqlCeEf2Connection);
            ChangeNameUpdateQuery("BriefVorlage", "BriefVorlagePfad", sqlCeEf2Connection);
            ChangeNameUpdateQuery("MahnungVorlage", "MahnungVorlagePfad", sqlCeEf2Connection);
            ChangeNameUpdateQuery("BetreffKunden", "BetreffKunde", sqlCeEf2Connection);
            ChangeNameUpdateQuery("BetreffProdukte", "BetreffProdukt", sqlCeEf2Connection);
            ChangeNameUpdateQuery("BetreffVertraege", "VertragsBetreff", sqlCeEf2Connection);
            ChangeNameUpdateQuery("Kundentext", "Kundetext", sqlCeEf2Connection);

            // Collects each distinct account of source bookings whose Typ is 3 or 6, sorted by the
            // account text.
            DataTable vKontenTable = new DataTable();
            //Konten aus der Buchungen Tabelle
            using (SqlCeCommand vEf1CeCommand = new SqlCeCommand(
                       $"SELECT DISTINCT Konto FROM Buchungen WHERE Typ IN (3,6) ORDER BY Konto", sqlceEf1Connection))
            {
                using (SqlCeDataReader vEf1DataReader = vEf1CeCommand.ExecuteReader())
                {
                    vKontenTable.Load(vEf1DataReader);
                }
            }
            string vKontenString = Helpers.FillWithValuesFromListSemicolon(vKontenTable.AsEnumerable().Select(x => x.Field<string>(0)).ToList());
            string allKontenToSave=null;

            // Reads the KontenplanAusgaben value already present in the target; it stays null when
            // no such row exists.
            using (SqlCeCommand vEf1CeCommand = new SqlCeCommand(
                       $"SELECT Value FROM Einstellungen WHERE Name='{nameof(Einstellungen.KontenplanAusgaben)}';", sqlCeEf2Connection))
            {
                object vresultKontenString = vEf1CeCommand.ExecuteScalar();
                if (vresultKontenString != null)
                {
                    allKontenToSave = vresultKontenString.ToString();
                }
            }
            // A separator is appended so the two lists join, unless the stored list is blank or
            // ends with a semicolon; a stored A becomes A; before the booking accounts follow.
            if (!String.IsNullOrWhiteSpace(allKontenToSave) && !allKontenToSave.EndsWith(";"))
            {
                allKontenToSave = $"{allKontenToSave};";
            }

            allKontenToSave = $"{allKontenToSave}{vKontenString}";

            //Alle doppelten Einträge löschen
            string vNewKontenString = Helpers.FillWithValuesFromListSemicolon(Helpers.GetListValuesFromString(allKontenToSave).Distinct().OrderBy(Helpers.GetKontoNummer).ToList());
            //update query
            using (SqlCeCommand vSqlCeCommand = new SqlCeCommand($"UPDATE Einstellungen SET Value=@Value WHERE Name='{nameof(Einstellungen.KontenplanAusgaben)}';", sqlCeEf2Connection))
            {
                vSqlCeCommand.Parameters.Add("@Value", SqlDbType.NText).Value = vNewKontenString;
                if (vSqlCeCommand.ExecuteNonQuery() < 0)
                {
                    ReportProgress($"Error inserting data into Database!:{vSqlCeCommand}");
                }
            }

            // KeineUSt received the source VerrechneMwst values through the column mapping, so
            // every non-null bit is inverted. Running this method twice on the same target would
            // flip the values back.
            using (SqlCeCommand vSqlCeCommand = new SqlCeCommand($"UPDATE [{nameof(Kunden)}] SET {nameof(Kunden.KeineUSt)} = ~{nameof(Kunden.KeineUSt)} WHERE[{nameof(Kunden.KeineUSt)}] is NOT null", sqlCeEf2Connection))
            {
                vSqlCeCommand.ExecuteNonQuery();
            }
            // Gesperrt received the source Verfügbar values the same way and is inverted for the
            // same reason; nulls stay null.
            using (SqlCeCommand vSqlCeCommand = new SqlCeCommand($" UPDATE[{nameof(Produkte)}] SET [{nameof(Produkte.Gesperrt)}] = ~[{nameof(Produkte.Gesperrt)}] WHERE[{nameof(Produkte.Gesperrt)}] IS NOT null;", sqlCeEf2Connection))
            {
                vSqlCeCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Renames one setting through parameters, so the names are never spliced into the SQL
        /// text.
        /// </summary>
        private static void ChangeNameUpdateQuery(string pFrom, string pTo, SqlCeConnection pSqlCeConnection)
        {
            using (SqlCeCommand vSqlCeCommand =
                   new SqlCeCommand("UPDATE Einstellungen SET Name=@To WHERE Name=@From;", pSqlCeConnection))
            {
                vSqlCeCommand.Parameters.AddWithValue("@To", pTo);
                vSqlCeCommand.Parameters.AddWithValue("@From", pFrom);
                if (vSqlCeCommand.ExecuteNonQuery() < 0)
                {
                    ReportProgress($"Error inserting data into Database!:{vSqlCeCommand}");
                }
            }
        }

        /// <summary>
        /// The source StandardUst holds an index 0 to 2 choosing one of the Mwst1 to Mwst3 columns
        /// of the same row. For example, index 1 is replaced by the Mwst2 value. Any other integer
        /// is kept as it is, and any non-integer, including DBNull, becomes 0.2. A VerrechneUst
        /// that is null or DBNull becomes true.
        /// </summary>
        private static object ReplaceValueIfNeed(string name, object value, DataRow dataRow)
        {
            object vValue = value;
            if (name == nameof(Einstellungen.StandardUst))
            {
                //if ifThere is a vvalue
                if (value is Int32)
                {
                    int vIndex = (Int32)value;
                    if (vIndex == 0)
                    {
                        vValue = dataRow["Mwst1"];
                    }
                    else if (vIndex == 1)
                    {
                        vValue = dataRow["Mwst2"];
                    }
                    else if (vIndex == 2)
                    {
                        vValue = dataRow["Mwst3"];
                    }
                }
                else
                {
                    vValue = 0.2m;      
                }
            }
            else if (name == nameof(Einstellungen.VerrechneUst) && (vValue == null || vValue == DBNull.Value))
            {
                vValue = true;
            }

            return vValue;
        }

        /// <summary>
        /// Exact matches are renamed first. The substring replacements then apply to every name, so
        /// KundenFeld1 becomes KundeFeld1.
        /// </summary>
        private static string ReplaceNameIfChanged(string name)
        {
            string vName = name;
            switch (vName)
            {
                case "Mwst1":
                    vName = "Ust1";
                    break;
                case "Mwst2":
                    vName = "Ust2";
                    break;
                case "Mwst3":
                    vName = "Ust3";
                    break;
                case "StandardMwst":
                    vName = "StandardUst";
                    break;
                case "VerrechneMwst":
                    vName = "VerrechneUst";
                    break;
            }

            vName = vName.Replace("DokumenteFeld", "DokumentFeld");
            vName = vName.Replace("DokumenteZahl", "DokumentZahl");
            vName = vName.Replace("KundenFeld", "KundeFeld");
            vName = vName.Replace("KundenZahl", "KundeZahl");
            vName = vName.Replace("ProdukteFeld", "ProduktFeld");
            vName = vName.Replace("ProdukteZahl", "ProduktZahl");
            return vName;
        }

        /// <summary>
        /// An exception from a single table is caught inside CopyCeToEasyFirma2TableData. Only the
        /// progress report before its try can reach this catch, and that stops the remaining
        /// tables.
        /// </summary>
        private static void CopyEf1CeToEf2Ce(SqlCeConnection pCeEf1Conn, SqlCeConnection pCeEf2Conn,CancellationTokenSource pCts)
        {
            try
            {
                // The source settings table Einstellungen2 goes into the target Einstellungen; all
                // other tables keep their names.
                CopyCeToEasyFirma2TableData(pCeEf1Conn, pCeEf2Conn, "Einstellungen2", "Einstellungen", pCts);
                CopyCeToEasyFirma2TableData(pCeEf1Conn, pCeEf2Conn, "Produkte", "Produkte", pCts);
                CopyCeToEasyFirma2TableData(pCeEf1Conn, pCeEf2Conn, "DokTexte", "DokTexte", pCts);
                CopyCeToEasyFirma2TableData(pCeEf1Conn, pCeEf2Conn, "Kunden", "Kunden", pCts);
                CopyCeToEasyFirma2TableData(pCeEf1Conn, pCeEf2Conn, "Dokumente", "Dokumente", pCts);
                CopyCeToEasyFirma2TableData(pCeEf1Conn, pCeEf2Conn, "Buchungen", "Buchungen", pCts);
                CopyCeToEasyFirma2TableData(pCeEf1Conn, pCeEf2Conn, "Positionen", "Positionen", pCts);
                CopyCeToEasyFirma2TableData(pCeEf1Conn, pCeEf2Conn, "ProduktKunde", "ProduktKunde", pCts);
                CopyCeToEasyFirma2TableData(pCeEf1Conn, pCeEf2Conn, "Wiederholungen", "Wiederholungen", pCts);
            }
            catch (Exception ex)
            {
                ReportProgressException(ex);
            }
        }

        /// <summary>
        /// Loads the whole source table into memory, adds the IstLohn column where needed, checks
        /// for cancellation, and bulk copies with column mappings built from the source schema.
        /// </summary>
        private static void CopyCeToEasyFirma2TableData(SqlCeConnection pCe, SqlCeConnection pSql, string pTableName, string pNewTableName, CancellationTokenSource pCts)
        {
            string vProcessMessageStart = $"{AppSettings.Table}: {pTableName}";
            ReportProgress($"{AppSettings.Start}: {vProcessMessageStart}");
            try
            {
                DataTable produktDataTable = new DataTable();
                using (SqlCeCommand vCommand = pCe.CreateCommand())
                {
                    vCommand.CommandText = $"SELECT * FROM {pTableName}";

                    using (SqlCeDataReader vDataReader = vCommand.ExecuteReader())
                    {
                        produktDataTable.Load(vDataReader);
                        AddIstLohnColumnToDataTable(pNewTableName, produktDataTable);
                    }
                }
                
                // This is the cancellation checkpoint, between reading and writing. The exception
                // lands in the outer catch, so the table is skipped without adding progress.
                pCts.Token.ThrowIfCancellationRequested();

                using (SqlCeBulkCopy vBulkCopy = new SqlCeBulkCopy(pSql))
                {
                    vBulkCopy.BulkCopyTimeout = 100;
                    // NotifyAfter of 1 raises RowsCopied after every row, so the status text
                    // updates per row.
                    vBulkCopy.NotifyAfter = 1;
                    vBulkCopy.BatchSize = 100;
                    vBulkCopy.DestinationTableName = pNewTableName;

                    HandleColumnMappingsEasyFirma2(pCe, pTableName, vBulkCopy);
                    vBulkCopy.RowsCopied += OnCeToEasyFirmaRowsCopied;

                    try
                    {
                        vBulkCopy.WriteToServer(produktDataTable);
                    }
                    catch (Exception e)
                    {
                        // A failed write is reported, yet the table still counts as finished and
                        // adds 10 below.
                        ReportProgressException(e);
                    }
                }

                // The += yields the new total; the third table, for instance, reports 30.
                ReportProgress($"\n{AppSettings.Beendet}: {vProcessMessageStart}", DatabaseConverterCommon.LoadingValue += 10);
                
            }
            catch (Exception ex)
            {
                ReportProgressException(ex);
            }
        }

        /// <summary>
        /// Gives every row of Produkte and Positionen an IstLohn value of false.
        /// HandleColumnMappingsEasyFirma2 adds the matching mapping, and both test the same table
        /// names because these tables keep their names.
        /// </summary>
        public static void AddIstLohnColumnToDataTable(string pNewTableName, DataTable produktDataTable)
        {
            string column = "IstLohn"; 
                

            if (pNewTableName == "Produkte" || pNewTableName == "Positionen")
            {
                DataColumn newColumn = new DataColumn(column, typeof(bool));
                newColumn.DefaultValue = false; // Standardwert ist false, wenn nichts anderes angegeben wird
                produktDataTable.Columns.Add(newColumn);
            }
        }

        private static void OnCeToEasyFirmaRowsCopied(object pSender, SqlCeRowsCopiedEventArgs pE)
        {
            ReportProgress(string.Format(AppSettings.DatensätzeImportiert,
                pE.RowsCopied));
        }

        
        
        public static void ReportProgress(string pFormat, decimal? pPercentage = null)
        {
            DatabaseConverterCommon.UpdateStatusAndPercentage(pFormat, pPercentage);
        }

        /// <summary>
        /// Builds one mapping per source column listed in INFORMATION_SCHEMA. Excluded columns get
        /// no mapping, and renamed ones map to their new target names.
        /// </summary>
        private static void HandleColumnMappingsEasyFirma2(SqlCeConnection pCe, string pTableName, SqlCeBulkCopy pBulkCopy)
        {
            string vGetColumns = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.Columns WHERE (TABLE_NAME = @TableName)";
            SqlCeCommand vGetColumnsCommand = pCe.CreateCommand();
            vGetColumnsCommand.CommandText = vGetColumns;
            vGetColumnsCommand.Parameters.AddWithValue("@TableName", pTableName);
            SqlCeDataReader vGetColumnDataReader = vGetColumnsCommand.ExecuteReader();
            while (vGetColumnDataReader.Read())
            {
                string vOldColumnName = vGetColumnDataReader.GetString(0);
                string vNewColumnName = vOldColumnName;
                bool vDoNotHaveIdentifier = DoMappingEasyFirma1ExistingColumns(vOldColumnName, ref vNewColumnName);

                if (!vDoNotHaveIdentifier)
                {
                    SqlCeBulkCopyColumnMapping vColumnMapping = new SqlCeBulkCopyColumnMapping(vOldColumnName, vNewColumnName);
                    pBulkCopy.ColumnMappings.Add(vColumnMapping);
                }
            }

            // IstLohn exists only in the in-memory table, not in the source schema, so its mapping
            // is added explicitly.
            if (pTableName == "Produkte" || pTableName == "Positionen")
            {
                SqlCeBulkCopyColumnMapping vColumnMappingIstLohn = new SqlCeBulkCopyColumnMapping("IstLohn", "IstLohn");
                pBulkCopy.ColumnMappings.Add(vColumnMappingIstLohn);
            }
            vGetColumnDataReader.Close();
            vGetColumnsCommand.Dispose();
        }

        /// <summary>
        /// Returns true for columns that must not be copied. Otherwise it returns false and,
        /// through the ref parameter, renames Verfügbar to Gesperrt and VerrechneMwst to KeineUSt;
        /// other names stay as passed in.
        /// </summary>
        public static bool DoMappingEasyFirma1ExistingColumns(string vColumnName, ref string vNewColumnName)
        {
            if (vColumnName == "SortOrder" ||
                vColumnName == "ZuAbSchlagUSt1" ||
                vColumnName == "ZuAbSchlagUSt2" ||
                vColumnName == "Fee")
            {
                return true;
            }

            if (vColumnName == "Verfügbar")
            {
                vNewColumnName = "Gesperrt";
            }

            if (vColumnName == "VerrechneMwst")
            {
                vNewColumnName = "KeineUSt";
            }

            return false;
        }

        public static void ReportProgressException(Exception ex,string callingPlace = null)
        {
            DatabaseConverterCommon.ReportProgressExceptionSelteFen(ex,callingPlace);
        }

        /// <summary>
        /// Treats the third column of each row in the Tables schema collection as the table name.
        /// </summary>
        public static IList<string> TablesInDb(SqlCeConnection pSqlConnection)
        {
            List<string> vVerfuegbareTabellen = new List<string>();
            foreach (DataRow row in pSqlConnection.GetSchema("Tables").Rows)
            {
                string vTabelle = (string)row[2];
                vVerfuegbareTabellen.Add(vTabelle);
            }
            return vVerfuegbareTabellen;
        }
    }
}
