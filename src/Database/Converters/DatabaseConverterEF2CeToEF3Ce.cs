/*
 * Converts an older SQL Server Compact invoicing database into a freshly created one, one table at
 * a time. Each source table is loaded whole into a DataTable, reshaped in memory, then bulk-copied
 * into the target database. Rich texts from document texts, documents and line items are collected
 * first into one shared text dictionary, so each distinct text is written once to Texte and
 * referenced by an integer ID. GUID primary keys are replaced by sequential integers, and static
 * maps from old GUID to new ID let later tables rewrite their foreign keys. The tables must
 * therefore be copied in dependency order. Progress, percentages and errors go to a shared loading
 * window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Threading;
using DevExpress.XtraRichEdit;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows;
using ErikEJ.SqlCe;

namespace SelteFen.Database.Converters
{
    /// <summary>
    /// All conversion state lives in static fields. The maps are filled while tables are
    /// transformed and emptied only in DoConvert's finally block, so overlapping DoConvert calls
    /// would share them.
    /// </summary>
    public static class DatabaseConverterEF2CeToEF3Ce
    {
        /// <summary>
        /// Maps a customer's source GUID to its new integer ID. MakeKunden fills it, and
        /// MakeProduktKunde and MakeDok read it.
        /// </summary>
        private static Dictionary<Guid, int> KundeIds = new Dictionary<Guid, int>();

        /// <summary>
        /// Maps a document's source GUID to its new ID. MakeDok fills it, and MakeBuch,
        /// MakeUserPassData and MakePositionen read it.
        /// </summary>
        private static Dictionary<Guid, int> DokumentIds = new Dictionary<Guid, int>();

        /// <summary>
        /// Maps a product's source GUID to its new ID. MakeProdukte fills it, and MakeProduktKunde,
        /// MakePositionen and MakeLicenseKeys read it.
        /// </summary>
        private static Dictionary<Guid, int> ProdukteIds = new Dictionary<Guid, int>();

        /// <summary>
        /// Maps a line item's source GUID to its new ID. MakePositionen fills it, and
        /// MakeZeiterfassungen, MakeLicenseKeys and the HiddenInfo rewrite read it.
        /// </summary>
        private static Dictionary<Guid, int> PositionIds = new Dictionary<Guid, int>();

        /// <summary>
        /// Maps the exact text content to its Texte ID. IDs are Count + 1 at insertion, so they run
        /// 1, 2, 3 with no gaps in first-seen order. A repeated text keeps the ID it got the first
        /// time it was seen.
        /// </summary>
        private static Dictionary<string, int> TexteTable = new Dictionary<string, int>();
        /// <summary>
        /// The table currently being read or written. The RowsCopied handler uses it in its
        /// progress message.
        /// </summary>
        private static string _tableName;

        /// <summary>
        /// Runs the whole conversion. It creates the target schema, upgrades the source, collects
        /// the texts, writes Texte, and then copies each table. A failure while writing a single
        /// table is caught and reported further down, so the remaining tables still run. Only
        /// errors outside those handlers, such as a failed connection open, escape to the caller.
        /// </summary>
        public static void DoConvert(string pEF2CeConnString, string pEF3CeConnString, CancellationTokenSource pCts, ConverterLoadingWindow pLoadingWindow)
        {
            SqlCeConnection _ef2SqlceConnection = null;
            SqlCeConnection _ef3SqlceConnection = null;

            // The window is registered before anything else because every ReportProgress call goes
            // through DatabaseConverterCommon.
            DatabaseConverterCommon.SetWindow(pLoadingWindow);
            DatabaseConverterCommon.ResetLoadingValue();

            try
            {
                _ef3SqlceConnection = new SqlCeConnection(pEF3CeConnString);
                // The embedded SQL script creates the target schema in the new database before any
                // bulk copy targets its tables.
                DbHelpers.ExecuteBatchNonQuerySQLCE(Extensions.ReadAllEmbeddedResource(@"DbDal.edmx.sql"), _ef3SqlceConnection);
                _ef3SqlceConnection.Open();

                _ef2SqlceConnection = new SqlCeConnection(pEF2CeConnString);
                _ef2SqlceConnection.Open();

                ReportProgress("Aktualisieren Sie die EasyFirma2-Datenbank!");
                // The source database is upgraded in place first. The transforms below read
                // columns such as KundeFeld7 and KundeFeld8 from it.
                DbHelpers.UpdateEf2Db(_ef2SqlceConnection);
                DatabaseConverterCommon.AddPercentage(6);

                // These three tables are read up front because reading them fills TexteTable.
                // Texte has to be written with every text before documents and line items are
                // copied with their text IDs. Reading DokTexte first gives its texts the lowest
                // IDs, followed by Dokumente and then Positionen.
                DataTable tableDokTexteSqlCe = ReadDataTableAndTexte("DokTexte", _ef2SqlceConnection);
                DataTable tableDokumenteSqlCe = ReadDataTableAndTexte("Dokumente", _ef2SqlceConnection);
                DataTable tablePositionSqlCe = ReadDataTableAndTexte("Positionen", _ef2SqlceConnection);

                // The explicit 6 and 18 points, plus 5 for each of the 14 WriteToServer calls
                // (Texte and 13 tables), add up to 94.
                DatabaseConverterCommon.AddPercentage(18);

                // Texte is written before any table that holds a text ID, using the IDs already
                // fixed in TexteTable.
                InsertTexte(_ef3SqlceConnection, "Texte", pCts);

                // Each inline read runs as the Copy argument is evaluated, just before that table
                // is transformed. The order of these calls is significant because each transform
                // can only look up IDs that earlier tables have already recorded.
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, ReadDataTableAndTexte("Einstellungen", _ef2SqlceConnection), pCts);
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, ReadDataTableAndTexte("Anlagenbuchhaltung", _ef2SqlceConnection), pCts);
                // Kunden and Produkte come before ProduktKunde, which needs both maps. Kunden must
                // also precede Dokumente, which needs KundeIds.
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, ReadDataTableAndTexte("Kunden", _ef2SqlceConnection), pCts);
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, ReadDataTableAndTexte("Produkte", _ef2SqlceConnection), pCts);
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, ReadDataTableAndTexte("ProduktKunde", _ef2SqlceConnection), pCts);
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, tableDokTexteSqlCe, pCts);
                // Dokumente fills DokumentIds, so it has to come before Buchungen, Wiederholungen,
                // UserPassData and Positionen.
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, tableDokumenteSqlCe, pCts);
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, ReadDataTableAndTexte("Buchungen", _ef2SqlceConnection), pCts);
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, ReadDataTableAndTexte("Wiederholungen", _ef2SqlceConnection), pCts);
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, ReadDataTableAndTexte("UserPassData", _ef2SqlceConnection), pCts);
                // Positionen fills PositionIds, which Zeiterfassungen and LicenseKeys read next.
                // It also needs ProdukteIds and DokumentIds from earlier.
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, tablePositionSqlCe, pCts);
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, ReadDataTableAndTexte("Zeiterfassungen", _ef2SqlceConnection), pCts);
                Copy(pEF2CeFrom: _ef2SqlceConnection, pEF3CeTo: _ef3SqlceConnection, ReadDataTableAndTexte("LicenseKeys", _ef2SqlceConnection), pCts);

                // The final message depends on the error count that the exception reports have
                // accumulated in the loading window.
                ReportProgress(pLoadingWindow.NoOfErrors > 0 ? AppSettings.DerImportWurdeMitEinigenFehlernAbgeschlossen : AppSettings.ImportErfolgreich);
            }
            finally
            {
                _ef2SqlceConnection?.Close();
                _ef3SqlceConnection?.Close();

                // The maps are cleared even after a failure. Otherwise a second run would throw on
                // duplicate GUID keys in Add, and text numbering would continue from the old
                // count.
                KundeIds.Clear();
                ProdukteIds.Clear();
                TexteTable.Clear();
                DokumentIds.Clear();
                PositionIds.Clear();
            }
        }

        /// <summary>
        /// Loads a whole source table with SELECT *. For DokTexte, Dokumente and Positionen it also
        /// registers their non-blank texts in TexteTable and drops excluded rows. Every other table
        /// is returned exactly as loaded.
        /// </summary>
        private static DataTable ReadDataTableAndTexte(string pTableName, SqlCeConnection pCeConnection)
        {
            var prefix = AppSettings.Table + ": " + pTableName;
            _tableName = pTableName;
            ReportProgress(AppSettings.Start + ": " + prefix);

            // If the connection is null the returned table stays empty, and the special handling
            // below simply loops over no rows.
            var vResultDt = new DataTable(pTableName);
            if (pCeConnection is not null)
            {
                using var cmd = pCeConnection.CreateCommand();
                cmd.CommandText = "SELECT * FROM " + pTableName;
                using SqlCeDataReader rdr = cmd.ExecuteReader();
                if (rdr is not null)
                {
                    vResultDt.Load(rdr);
                }
            }

            List<DataRow> rowsToDelete;

            // DokTexte rows with DokumentTyp 99 are dropped. They never reach the target and their
            // text is not registered.
            if (pTableName == "DokTexte")
            {
                rowsToDelete = new List<DataRow>();

                foreach (DataRow row in vResultDt.Rows)
                {
                    // Matching rows are only collected here and removed after the loop, because
                    // removing a row from Rows inside the foreach would invalidate the
                    // enumeration.
                    if (row is not null && row["DokumentTyp"].ToInteger() is 99)
                    {
                        rowsToDelete.Add(row);
                        continue;
                    }

                    // The Text value is registered as is, without the blank check that the other
                    // two tables apply.
                    var text = row["Text"].ToString();
                    if (TexteTable.ContainsKey(text) == false)
                    {
                        TexteTable.Add(text, TexteTable.Count + 1);
                    }
                }

                DeleteRowsFromDt(rowsToDelete, vResultDt);
            }
            else if (pTableName == "Dokumente")
            {
                bool haupttextIsNullOrWhitespace;
                bool kopftextIsNullOrWhitespace;
                bool extratextIsNullOrWhitespace;
                bool schlusstextIsNullOrWhitespace;

                // These per-column caches remember the blank check for each distinct string. The
                // same RTF text repeated across many documents is therefore checked only once per
                // column.
                var haupttextIsNullOrWhitespaceDict = new Dictionary<string, bool>();
                var kopftextIsNullOrWhitespaceDict = new Dictionary<string, bool>();
                var extratextIsNullOrWhitespaceDict = new Dictionary<string, bool>();
                var schlusstextIsNullOrWhitespaceDict = new Dictionary<string, bool>();

                // One RichEditControl is created and reused for every TextIsNullOrWhitespace call
                // in this loop, rather than creating one per text.
                using var rtfEdit = new RichEditControl();
                var counter = 1;
                foreach (DataRow row in vResultDt.Rows)
                {
                    ReportProgress(prefix +
                                   $"\r\nOptimierung: {counter++:N0} / {vResultDt.Rows.Count:N0}");

                    var dbDokumenteHaupttext = row["Haupttext"].ToString();
                    var dbDokumenteKopftext = row["Kopftext"].ToString();
                    var dbDokumenteExtratext = row["Extratext"].ToString();
                    var dbDokumenteSchlusstext = row["Schlusstext"].ToString();

                    //Haupttext
                    if (string.IsNullOrWhiteSpace(dbDokumenteHaupttext) == false)
                    {
                        // A plain whitespace string never reaches the rich-text check. For other
                        // strings, the cached result is used when the string has been seen before
                        // in this column.
                        if (haupttextIsNullOrWhitespaceDict.TryGetValue(dbDokumenteHaupttext, out var haupttextOut))
                        {
                            haupttextIsNullOrWhitespace = haupttextOut;
                        }
                        else
                        {
                            haupttextIsNullOrWhitespace = TexteDal.TextIsNullOrWhitespace(dbDokumenteHaupttext, rtfEdit);
                            haupttextIsNullOrWhitespaceDict.Add(dbDokumenteHaupttext, haupttextIsNullOrWhitespace);
                        }

                        // Only texts that the rich-text check finds non-blank are given an ID. A
                        // blank text later gets no text ID, and its ID column stays DBNull.
                        if (haupttextIsNullOrWhitespace == false && TexteTable.ContainsKey(dbDokumenteHaupttext) == false)
                        {
                            TexteTable.Add(dbDokumenteHaupttext, TexteTable.Count + 1);
                        }
                    }

                    //Kopftext
                    if (string.IsNullOrWhiteSpace(dbDokumenteKopftext) == false)
                    {
                        if (kopftextIsNullOrWhitespaceDict.TryGetValue(dbDokumenteKopftext, out var kopftextOut))
                        {
                            kopftextIsNullOrWhitespace = kopftextOut;
                        }
                        else
                        {
                            kopftextIsNullOrWhitespace = TexteDal.TextIsNullOrWhitespace(dbDokumenteKopftext, rtfEdit);
                            kopftextIsNullOrWhitespaceDict.Add(dbDokumenteKopftext, kopftextIsNullOrWhitespace);
                        }

                        if (kopftextIsNullOrWhitespace == false && TexteTable.ContainsKey(dbDokumenteKopftext) == false)
                        {
                            TexteTable.Add(dbDokumenteKopftext, TexteTable.Count + 1);
                        }
                    }

                    //Extratext
                    if (string.IsNullOrWhiteSpace(dbDokumenteExtratext) == false)
                    {
                        if (extratextIsNullOrWhitespaceDict.TryGetValue(dbDokumenteExtratext, out var extratextOut))
                        {
                            extratextIsNullOrWhitespace = extratextOut;
                        }
                        else
                        {
                            extratextIsNullOrWhitespace = TexteDal.TextIsNullOrWhitespace(dbDokumenteExtratext, rtfEdit);
                            extratextIsNullOrWhitespaceDict.Add(dbDokumenteExtratext, extratextIsNullOrWhitespace);
                        }

                        if (extratextIsNullOrWhitespace == false && TexteTable.ContainsKey(dbDokumenteExtratext) == false)
                        {
                            TexteTable.Add(dbDokumenteExtratext, TexteTable.Count + 1);
                        }
                    }

                    //Schlusstext
                    if (string.IsNullOrWhiteSpace(dbDokumenteSchlusstext) == false)
                    {
                        if (schlusstextIsNullOrWhitespaceDict.TryGetValue(dbDokumenteSchlusstext, out var schlusstextOut))
                        {
                            schlusstextIsNullOrWhitespace = schlusstextOut;
                        }
                        else
                        {
                            schlusstextIsNullOrWhitespace = TexteDal.TextIsNullOrWhitespace(dbDokumenteSchlusstext, rtfEdit);
                            schlusstextIsNullOrWhitespaceDict.Add(dbDokumenteSchlusstext, schlusstextIsNullOrWhitespace);
                        }

                        if (schlusstextIsNullOrWhitespace == false && TexteTable.ContainsKey(dbDokumenteSchlusstext) == false)
                        {
                            TexteTable.Add(dbDokumenteSchlusstext, TexteTable.Count + 1);
                        }
                    }
                }
            }
            else if (pTableName == "Positionen")
            {
                // Unlike Dokumente, line-item texts are checked once per row with no cache and no
                // plain-whitespace shortcut.
                using var rtfEdit = new RichEditControl();
                rowsToDelete = new List<DataRow>();

                var counter = 1;
                foreach (DataRow row in vResultDt.Rows)
                {
                    ReportProgress(prefix + $"\r\n {counter++}/{vResultDt.Rows.Count}");

                    // Line items with Status 200 are removed before numbering. They get no new ID,
                    // and any reference to them later finds nothing in PositionIds.
                    if (row is not null && row["Status"].ToInteger() is 200)
                    {
                        rowsToDelete.Add(row);
                        continue;
                    }

                    var positionenRtfText = row["RtfText"].ToString();
                    if (TexteDal.TextIsNullOrWhitespace(positionenRtfText, rtfEdit) == false && TexteTable.ContainsKey(positionenRtfText) == false)
                    {
                        TexteTable.Add(positionenRtfText, TexteTable.Count + 1);
                    }
                }

                // The removal happens here, before MakePositionen assigns IDs, so the new IDs run
                // without gaps over the remaining rows.
                DeleteRowsFromDt(rowsToDelete, vResultDt);
            }

            return vResultDt;
        }

        /// <summary>
        /// Removes the collected rows from the table. AcceptChanges then marks the remaining rows
        /// as Unchanged.
        /// </summary>
        private static void DeleteRowsFromDt(List<DataRow> vRowsToDelete, DataTable vResultDt)
        {
            foreach (DataRow row in vRowsToDelete)
            {
                vResultDt.Rows.Remove(row);
            }

            vResultDt.AcceptChanges();
        }

        /// <summary>
        /// Writes the collected texts into the target Texte table. A cancellation, or any other
        /// exception, is reported under this table's name and not rethrown, so DoConvert goes on
        /// with the next tables.
        /// </summary>
        private static void InsertTexte(SqlCeConnection pSqlConnection, string pTableName, CancellationTokenSource pCts)
        {
            var prefix = AppSettings.Table + ": " + pTableName;

            _tableName = pTableName;

            ReportProgress(AppSettings.Start + ": " + prefix);
            try
            {
                // if cts was set
                pCts?.Token.ThrowIfCancellationRequested();

                // The table is built from TexteTable as it stands at this point. Because of that,
                // all three text-bearing tables must already have been read.
                var vDt = CreateTexteDataTable(TexteTable);

                //EF3
                WriteToServer(null, pSqlConnection, _tableName, vDt, false);
            }
            catch (Exception ex)
            {
                // An OperationCanceledException from the token check lands here too, so cancelling
                // shows up as a reported error rather than ending the run.
                ReportProgressException(ex, pTableName);
            }
        }

        /// <summary>
        /// Turns the text dictionary into a DataTable with ID, LastDateChanged and TextVal columns.
        /// There is one row per entry, with the dictionary value as ID and the text as TextVal.
        /// </summary>
        public static DataTable CreateTexteDataTable(Dictionary<string, int> pTexteTable)
        {
            var dataTable = new DataTable();
            dataTable.Columns.Add("ID", typeof(int));
            dataTable.Columns.Add("LastDateChanged", typeof(DateTime));
            dataTable.Columns.Add("TextVal", typeof(string));

            foreach (var item in pTexteTable)
            {
                // Create a new row
                var dataRow = dataTable.NewRow();
                dataRow["ID"] = item.Value;
                // The timestamp is the local time at the moment each row is built, so rows in one
                // run can differ slightly.
                dataRow["LastDateChanged"] = DateTime.Now;
                dataRow["TextVal"] = item.Key;

                dataTable.Rows.Add(dataRow);
            }

            return dataTable;
        }

        /// <summary>
        /// Transforms one loaded table in place according to its TableName and bulk-copies it to
        /// the table of the same name in the target. Any exception is reported and swallowed. A
        /// table that fails in its transform is not written, and the maps that later tables need
        /// may then be missing entries.
        /// </summary>
        private static void Copy(SqlCeConnection pEF2CeFrom, SqlCeConnection pEF3CeTo, DataTable pDataTable, CancellationTokenSource pCts)
        {
            var tableName = _tableName = pDataTable.TableName;
            try
            {
                // The transform runs before the cancellation check. A cancel requested during a
                // long transform is therefore caught here only after that transform has finished.
                FormatDataTable(pDataTable, pCts);


                // if cts was set
                pCts?.Token.ThrowIfCancellationRequested();

                // The source connection is passed so HandleColumnMappings can read the source
                // schema's column names for this table.
                WriteToServer(pEF2CeFrom, pEF3CeTo, tableName, pDataTable, true);
            }
            catch (Exception ex)
            {
                // Unlike a write failure, a failure here skips WriteToServer, and so it also skips
                // the 5-point progress increment.
                ReportProgressException(ex, tableName);
            }
        }

        /// <summary>
        /// Bulk-copies a prepared DataTable into the target table. It reports start and end, and
        /// adds 5 percent afterwards, even if the write itself failed.
        /// </summary>
        private static void WriteToServer(SqlCeConnection pCeFrom, SqlCeConnection pCeTo, string vTableName, DataTable vDt, bool pNeedHandleColumnMappings = true)
        {
            var prefix = AppSettings.Table + ": " + vTableName;

            ReportProgress(AppSettings.Start + ": " + prefix);

            using (var bulkCopy = new SqlCeBulkCopy(pCeTo))
            {
                // The timeout is in seconds and covers the whole copy of the table.
                bulkCopy.BulkCopyTimeout = 1000;
                // RowsCopied fires after every 100 rows; for example, 350 rows give progress
                // messages at 100, 200 and 300.
                bulkCopy.NotifyAfter = 100;
                bulkCopy.BatchSize = 1000;
                bulkCopy.DestinationTableName = vTableName;
                if (pNeedHandleColumnMappings)
                {
                    // Without explicit mappings the bulk copy works with the DataTable's own
                    // columns. That is what Texte relies on, since its layout comes from
                    // CreateTexteDataTable.
                    HandleColumnMappings(pCeFrom, vTableName, bulkCopy);
                }


                // The handler is attached to this bulk copy instance only, and that instance is
                // disposed at the end of the using block.
                bulkCopy.RowsCopied += OnCeToSqlRowsCopied;


                try
                {
                    // A write failure is reported under the table name. Execution then falls
                    // through to the finished message and the percentage step.
                    bulkCopy.WriteToServer(vDt);
                }
                catch (Exception ex)
                {
                    ReportProgressException(ex, vTableName);
                }
            }

            // The finished message appears whether or not the write succeeded.
            ReportProgress(AppSettings.Beendet + ": " + prefix + "\n");
            IncreasePercentageWithDefinedAbove();
        }

        /// <summary>
        /// Adds 5 to the loading value without exceeding 100. For example, at 97 the sum would be
        /// 102, so the value is set to 100 instead.
        /// </summary>
        private static void IncreasePercentageWithDefinedAbove()
        {
            if (DatabaseConverterCommon.LoadingValue + 5 > 100)
            {
                DatabaseConverterCommon.LoadingValue = 100;
            }
            else
            {
                DatabaseConverterCommon.AddPercentage(5);
            }
        }

        /// <summary>
        /// Chooses the transform from the DataTable's TableName. Tables not listed, such as
        /// Wiederholungen's siblings outside this list, pass through unchanged. Most transforms
        /// follow one pattern: add an int column, fill it, remove the GUID column, then rename the
        /// new column to the old name. The target then sees the same column names, but holding
        /// integers.
        /// </summary>
        private static void FormatDataTable(DataTable vDt, CancellationTokenSource pCancellationTokenSource)
        {
            var vTn = vDt.TableName;

            // These first two checks are independent ifs, while the rest form an else-if chain.
            // The result is the same because each name matches only one branch.
            if (vTn == "Einstellungen")
            {
                MakeEinstellungen(vDt);
            }

            if (vTn == "Anlagenbuchhaltung")
            {
                MakeAnlagenBuch(vDt);
            }

            // Each branch is handed the maps it fills or reads. This is why FormatDataTable must
            // see the tables in the order DoConvert copies them.
            if (vTn == "Kunden")
            {
                MakeKunden(vDt, KundeIds);
            }
            else if (vTn == "Produkte")
            {
                MakeProdukte(vDt, ProdukteIds);
            }
            else if (vTn == "ProduktKunde")
            {
                MakeProduktKunde(vDt, ProdukteIds, KundeIds);
            }
            else if (vTn == "DokTexte")
            {
                MakeDokTexte(vDt, TexteTable);
            }
            else if (vTn == "Dokumente")
            {
                MakeDok(vDt, TexteTable, KundeIds, DokumentIds, pCancellationTokenSource);
            }
            else if (vTn == "Buchungen" || vTn == "Wiederholungen")
            {
                MakeBuch(vDt, DokumentIds);
            }
            else if (vTn == "UserPassData")
            {
                MakeUserPassData(vDt, DokumentIds);
            }
            else if (vTn == "Positionen")
            {
                MakePositionen(vDt, DokumentIds, ProdukteIds, PositionIds, TexteTable);
            }
            else if (vTn == "Zeiterfassungen")
            {
                MakeZeiterfassungen(vDt, PositionIds);
            }
            else if (vTn == "LicenseKeys")
            {
                MakeLicenseKeys(vDt, PositionIds, ProdukteIds);
            }
        }

        /// <summary>
        /// Replaces ID with the sequence 1..n in row order. Nothing refers to these IDs, so no map
        /// is recorded.
        /// </summary>
        private static void MakeEinstellungen(DataTable pDt)
        {
            var newID = "NewID";
            pDt.Columns.Add(newID, typeof(int));//new

            var id = "ID";

            var counter = 1;
            foreach (DataRow row in pDt.Rows)
            {
                row[newID] = counter++;
            }

            pDt.Columns.Remove(id);
            pDt.Columns[newID].ColumnName = id;
        }

        /// <summary>
        /// Numbers customers 1..n and records each GUID in the map. It also moves Feld8 into the
        /// new DSGVO column and Feld7 into UstBefreiungText, then clears both old fields.
        /// </summary>
        private static void MakeKunden(DataTable pDt, Dictionary<Guid, int> pKundeIds)
        {
            var newID = "NewID";
            pDt.Columns.Add(newID, typeof(int));//new

            var id = "ID";
            var feld8 = "Feld8";

            var dsgvoColName = "DSGVO";
            pDt.Columns.Add(dsgvoColName, typeof(string));//new

            var feld7 = "Feld7";
            var ustBefreiungTextColName = "UstBefreiungText";
            pDt.Columns.Add(ustBefreiungTextColName, typeof(string));//new

            var counter = 1;
            foreach (DataRow row in pDt.Rows)
            {
                row[newID] = counter;

                // Guid.Parse throws on an ID that is not a GUID, and Add throws on a duplicate
                // GUID. Either way Copy reports the table and Kunden is not written.
                var kundeId = Guid.Parse(row[id].ToString());
                pKundeIds.Add(kundeId, counter++);

                // A DBNull value converts to an empty string through ToString, so a missing Feld8
                // is treated as blank and leaves DSGVO empty.
                var dsgvoText = row[feld8].ToString();
                if (string.IsNullOrWhiteSpace(dsgvoText))
                {
                    row[dsgvoColName] = null;
                }
                else
                {
                    row[dsgvoColName] = dsgvoText;
                }
                // The old field is cleared after its value has been moved, so the text ends up
                // only in the new column.
                row[feld8] = null;

                var feld7Text = row[feld7].ToString();
                if (string.IsNullOrWhiteSpace(feld7Text))
                {
                    row[ustBefreiungTextColName] = null;
                }
                else
                {
                    row[ustBefreiungTextColName] = feld7Text;
                }
                row[feld7] = null;
            }

            pDt.Columns.Remove(id);
            pDt.Columns[newID].ColumnName = id;
        }

        /// <summary>
        /// The source key column here is spelled Id. A new int column ID receives 1..n, and Id is
        /// then dropped. HandleColumnMappings maps ID explicitly and skips the source's Id.
        /// </summary>
        private static void MakeAnlagenBuch(DataTable pDt)
        {
            var newID = "ID";
            pDt.Columns.Add(newID, typeof(int));//new

            var id = "Id";
            var counter = 1;
            foreach (DataRow row in pDt.Rows)
            {
                row[newID] = counter++;
            }

            pDt.Columns.Remove(id);
        }

        /// <summary>
        /// Numbers license keys and rewrites PositionID and ProduktID to their new integer IDs. For
        /// this to work, Positionen and Produkte must already have been transformed.
        /// </summary>
        private static void MakeLicenseKeys(DataTable pDt, Dictionary<Guid, int> pPositionIds, Dictionary<Guid, int> pProdukteIds)
        {
            var newID = "NewID";
            pDt.Columns.Add(newID, typeof(int));//new

            var id = "ID";

            var positionID = "PositionID";
            var newPositionID = "NewPositionID";
            pDt.Columns.Add(newPositionID, typeof(int));//new

            var produktID = "ProduktID";
            var newProduktID = "NewProduktID";
            pDt.Columns.Add(newProduktID, typeof(int));//new

            var counter = 1;
            // A DBNull reference becomes an empty string, and TryParse then fails. A missing,
            // non-GUID or unknown reference therefore leaves the new column DBNull rather than
            // throwing.
            foreach (DataRow row in pDt.Rows)
            {
                row[newID] = counter++;

                //Position
                if (Guid.TryParse(row[positionID]?.ToString(), out var lpositionId) && pPositionIds.TryGetValue(lpositionId, out var newLpositionId))
                {
                    row[newPositionID] = newLpositionId;
                }

                //ProduktID
                if (Guid.TryParse(row[produktID]?.ToString(), out var lProduktId) && pProdukteIds.TryGetValue(lProduktId, out var newLProduktId))
                {
                    row[newProduktID] = newLProduktId;
                }
            }

            pDt.Columns.Remove(id);
            pDt.Columns[newID].ColumnName = id;

            pDt.Columns.Remove(produktID);
            pDt.Columns[newProduktID].ColumnName = produktID;

            pDt.Columns.Remove(positionID);
            pDt.Columns[newPositionID].ColumnName = positionID;
        }

        /// <summary>
        /// Numbers time records and rewrites PositionID through PositionIds. An unresolved
        /// reference stays DBNull, in the same way as in MakeLicenseKeys.
        /// </summary>
        private static void MakeZeiterfassungen(DataTable pDt, Dictionary<Guid, int> pPositionIds)
        {
            var newID = "NewID";
            pDt.Columns.Add(newID, typeof(int));//new

            var id = "ID";

            var positionID = "PositionID";
            var newPositionID = "NewPositionID";
            pDt.Columns.Add(newPositionID, typeof(int));//new

            var counter = 1;
            foreach (DataRow row in pDt.Rows)
            {
                row[newID] = counter++;

                //Position
                if (Guid.TryParse(row[positionID]?.ToString(), out var lpositionId) && pPositionIds.TryGetValue(lpositionId, out var newLpositionId))
                {
                    row[newPositionID] = newLpositionId;
                }
            }

            pDt.Columns.Remove(id);
            pDt.Columns[newID].ColumnName = id;

            pDt.Columns.Remove(positionID);
            pDt.Columns[newPositionID].ColumnName = positionID;
        }

        /// <summary>
        /// Numbers line items 1..n, records them in PositionIds, rewrites DokumentID and ProduktID,
        /// and swaps RtfText for RtfTextID. It then rewrites HiddenInfo values that point at
        /// another line item by GUID.
        /// </summary>
        private static void MakePositionen(DataTable pDt, Dictionary<Guid, int> pDokumentIds, Dictionary<Guid, int> pProdukteIds, Dictionary<Guid, int> pPositionIds, Dictionary<string, int> pTexteTable)
        {
            var newID = "NewID";
            pDt.Columns.Add(newID, typeof(int));//new

            var id = "ID";

            var dokumentID = "DokumentID";
            var newDokumentID = "NewDokumentID";
            pDt.Columns.Add(newDokumentID, typeof(int));//new

            var produktID = "ProduktID";
            var newProduktID = "NewProduktID";
            pDt.Columns.Add(newProduktID, typeof(int));//new

            var rtTextCol = "RtfText";
            var rtTextIDCol = "RtfTextID";
            pDt.Columns.Add(rtTextIDCol, typeof(int));//new

            var counter = 1;

            var deleteList = new List<DataRow>();
            foreach (DataRow row in pDt.Rows)
            {
                row[newID] = counter;
                // Positions are recorded while numbering, and the HiddenInfo pass runs only after
                // the loop. A reference to a row further down can therefore still be resolved.
                var origID = Guid.Parse(row[id].ToString());
                pPositionIds.Add(origID, counter++);

                //Dokument
                if (Guid.TryParse(row[dokumentID]?.ToString(), out var lDokumentID) && pDokumentIds.TryGetValue(lDokumentID, out var newLDokumentID))
                {
                    row[newDokumentID] = newLDokumentID;
                }

                //ProduktID
                if (Guid.TryParse(row[produktID]?.ToString(), out var lProduktId) && pProdukteIds.TryGetValue(lProduktId, out var newLProduktId))
                {
                    row[newProduktID] = newLProduktId;
                }

                //Texteintrag
                var rtfText = row[rtTextCol].ToString();
                // Texts judged blank while reading were never put in TexteTable, so their
                // RtfTextID stays DBNull.
                if (string.IsNullOrWhiteSpace(rtfText) == false && pTexteTable.TryGetValue(rtfText, out var textId))
                {
                    row[rtTextIDCol] = textId;
                }

                //STückpreiswiese
                if (row["HiddenInfo"].ToString().StartsWith("#STPARID_"))
                {
                    // Rows collected in deleteList are not removed. The list only marks rows whose
                    // HiddenInfo must be rewritten once every position has its new ID.
                    deleteList.Add(row);
                }
            }

            // Columns are swapped before the HiddenInfo pass. That pass touches only HiddenInfo,
            // so the order does not matter for it.
            pDt.Columns.Remove(id);
            pDt.Columns[newID].ColumnName = id;

            pDt.Columns.Remove(dokumentID);
            pDt.Columns[newDokumentID].ColumnName = dokumentID;

            pDt.Columns.Remove(produktID);
            pDt.Columns[newProduktID].ColumnName = produktID;

            // Only RtfText is dropped here. Its replacement RtfTextID keeps its own name, and
            // HandleColumnMappings adds it explicitly.
            pDt.Columns.Remove(rtTextCol);

            foreach (var dataRow in deleteList)
            {
                var pName = dataRow["HiddenInfo"].ToString();
                // Removing the prefix and a closing "#" should leave just the GUID. Guid.Parse
                // throws otherwise, and Copy then reports the whole table as failed.
                var posId = Guid.Parse(pName.Replace("#STPARID_", string.Empty).TrimEnd('#'));
                if (pPositionIds.TryGetValue(posId, out var positionId))
                {
                    // The GUID text is replaced by the new integer. For example, if that GUID maps
                    // to 7, the value becomes "#STPARID_7".
                    var setInfo = pName.Replace(posId.ToString(), positionId.ToString());
                    dataRow["HiddenInfo"] = setInfo;
                }
            }

            // AcceptChanges commits the edits so every row is Unchanged before the bulk copy.
            pDt.AcceptChanges();
        }

        /// <summary>
        /// Numbers user password rows and rewrites DokumentID through DokumentIds. The source key
        /// column may be named Id or ID, and both end up as ID.
        /// </summary>
        private static void MakeUserPassData(DataTable pDt, Dictionary<Guid, int> pDokumentIds)
        {
            var id = "ID";
            // The comparison with Id is case-sensitive. When it finds nothing, the default ID is
            // used.
            foreach (var item in pDt.Columns)
            {
                if (((DataColumn)item).ColumnName == "Id")
                {
                    id = "Id";
                    break;
                }
            }

            var newID = "NewID";
            pDt.Columns.Add(newID, typeof(int));//new

            var dokumentID = "DokumentID";
            var newDokumentID = "NewDokumentID";
            pDt.Columns.Add(newDokumentID, typeof(int));//new

            var counter = 1;
            foreach (DataRow row in pDt.Rows)
            {
                row[newID] = counter++;

                //Dokument
                if (Guid.TryParse(row[dokumentID]?.ToString(), out var lDokumentID) && pDokumentIds.TryGetValue(lDokumentID, out var newLDokumentID))
                {
                    row[newDokumentID] = newLDokumentID;
                }
            }

            pDt.Columns.Remove(id);
            // The new column is always named ID here, whichever spelling the source used.
            // HandleColumnMappings renames the source's Id to match.
            pDt.Columns[newID].ColumnName = "ID";

            pDt.Columns.Remove(dokumentID);
            pDt.Columns[newDokumentID].ColumnName = dokumentID;
        }

        /// <summary>
        /// Used for both Buchungen and Wiederholungen. It numbers the rows and turns the GUID in
        /// Dokument_ID into an integer in a new DokumentID column.
        /// </summary>
        private static void MakeBuch(DataTable pDt, Dictionary<Guid, int> pDokumentIds)
        {
            var newID = "NewID";
            pDt.Columns.Add(newID, typeof(int));//new

            var id = "ID";

            // Source and target use different column names, so the new column keeps its name and
            // Dokument_ID is simply dropped. HandleColumnMappings maps DokumentID explicitly and
            // skips Dokument_ID.
            var dokumentID = "Dokument_ID";
            var newDokumentID = "DokumentID";
            pDt.Columns.Add(newDokumentID, typeof(int));//new

            var counter = 1;
            foreach (DataRow row in pDt.Rows)
            {
                row[newID] = counter++;

                //Dokument
                if (Guid.TryParse(row[dokumentID]?.ToString(), out var lDokumentID) && pDokumentIds.TryGetValue(lDokumentID, out var newLDokumentID))
                {
                    row[newDokumentID] = newLDokumentID;
                }
            }

            pDt.Columns.Remove(id);
            pDt.Columns[newID].ColumnName = id;

            // Dokument_ID is removed without a rename, leaving DokumentID as the only document
            // reference.
            pDt.Columns.Remove(dokumentID);
        }

        /// <summary>
        /// Numbers documents and records them in DokumentIds. It also resolves the four text
        /// columns to Texte IDs, rewrites KundeID, and copies UstCode into UstBefreiungText when
        /// that column exists. The original text columns remain in the DataTable, and
        /// HandleColumnMappings leaves them out of the copy.
        /// </summary>
        private static void MakeDok(DataTable pDt, Dictionary<string, int> pTexteTable, Dictionary<Guid, int> pKundeIds, Dictionary<Guid, int> pDokumentIds, CancellationTokenSource pCancellationTokenSource)
        {
            var id = "ID";

            var newID = "NewID";
            var newKundeID = "NewKundeID";

            var haupttextID = "HaupttextID";
            var kopftextID = "KopftextID";
            var extratextID = "ExtratextID";
            var schlusstextID = "SchlusstextID";

            var kundeID = "KundeID";

            var ustBefreiungText = "UstBefreiungText";

            var name = "UstCode";
            var dsgvoName = "KundeFeld8";
            var ustBefreiungTextName = "KundeFeld7";

            pDt.Columns.Add(newID, typeof(int));//new
            pDt.Columns.Add(newKundeID, typeof(int));//new
            pDt.Columns.Add(kopftextID, typeof(int));//new
            pDt.Columns.Add(haupttextID, typeof(int));//new
            pDt.Columns.Add(extratextID, typeof(int));//new
            pDt.Columns.Add(schlusstextID, typeof(int));//new
            pDt.Columns.Add(ustBefreiungText, typeof(string));//new

            var counter = 1;
            foreach (DataRow row in pDt.Rows)
            {
                ReportProgress($"Datenbanktabelle: {pDt.TableName}\r\nOptimierung: {counter:N0}/{pDt.Rows.Count:N0}");

                // The token is read from the source on every row, so a cancel stops the loop at
                // the next document. Copy then reports it and does not write Dokumente.
                var token = pCancellationTokenSource?.Token ?? CancellationToken.None;
                token.ThrowIfCancellationRequested();

                var dbDokumenteHaupttext = row["Haupttext"].ToString();
                var dbDokumenteKopftext = row["Kopftext"].ToString();
                var dbDokumenteExtratext = row["Extratext"].ToString();
                var dbDokumenteSchlusstext = row["Schlusstext"].ToString();

                // Lookups use the exact string that ReadDataTableAndTexte registered. A text
                // judged blank there has no entry, so its ID column stays DBNull.
                if (string.IsNullOrWhiteSpace(dbDokumenteHaupttext) == false && pTexteTable.TryGetValue(dbDokumenteHaupttext, out var htTexId))
                {
                    row[haupttextID] = htTexId;
                }

                if (string.IsNullOrWhiteSpace(dbDokumenteKopftext) == false && pTexteTable.TryGetValue(dbDokumenteKopftext, out var ktTexId))
                {
                    row[kopftextID] = ktTexId;
                }

                if (string.IsNullOrWhiteSpace(dbDokumenteExtratext) == false && pTexteTable.TryGetValue(dbDokumenteExtratext, out var etTexId))
                {
                    row[extratextID] = etTexId;
                }

                if (string.IsNullOrWhiteSpace(dbDokumenteSchlusstext) == false && pTexteTable.TryGetValue(dbDokumenteSchlusstext, out var stTexId))
                {
                    row[schlusstextID] = stTexId;
                }

                //KundenID
                if (Guid.TryParse(row[kundeID]?.ToString(), out var kundeId) && pKundeIds.TryGetValue(kundeId, out var newLKundeId))
                {
                    row[newKundeID] = newLKundeId;
                }

                //UstBefreiungText
                var ustbefreiungssatz = "";
                // UstCode is optional in the source. When it is missing, UstBefreiungText is left
                // empty.
                if (pDt.Columns.IndexOf(name) !=-1)
                {
                    ustbefreiungssatz = row[name].ToString();
                }
                if (string.IsNullOrWhiteSpace(ustbefreiungssatz))
                {
                    row[ustBefreiungText] = null;
                }
                else
                {
                    row[ustBefreiungText] = ustbefreiungssatz;
                }

                // These two columns are assigned without an existence check, so the source
                // Dokumente table must have them. Otherwise the row assignment throws and the
                // table is reported as failed.
                row[dsgvoName] = null;
                row[ustBefreiungTextName] = null;

                // The document's new ID is recorded only at the end of its row. A row that throws
                // earlier gets no entry in DokumentIds.
                var orig = Guid.Parse(row[id].ToString());
                pDokumentIds.Add(orig, counter);
                row[newID] = counter++;
            }

            pDt.Columns.Remove(id);
            pDt.Columns[newID].ColumnName = id;
            pDt.Columns.Remove(kundeID);
            pDt.Columns[newKundeID].ColumnName = kundeID;
            // UstCode is dropped only if it was present. It is also excluded in
            // HandleColumnMappings.
            if (pDt.Columns.IndexOf(name) != -1)
            {
                pDt.Columns.Remove(name);
            }
        }

        /// <summary>
        /// Numbers document texts and sets RtfTextID from TexteTable. The Text column stays in the
        /// DataTable but is not mapped to the target.
        /// </summary>
        private static void MakeDokTexte(DataTable pDt, Dictionary<string, int> pTexteTable)
        {
            var id = "ID";
            var newID = "NewID";
            var rtfTextID = "RtfTextID";

            pDt.Columns.Add(newID, typeof(int));//new
            pDt.Columns.Add(rtfTextID, typeof(int));//new

            var counter = 1;
            foreach (DataRow row in pDt.Rows)
            {
                var text = row["Text"].ToString();

                // Every DokTexte text was registered while reading, so this lookup always finds
                // its ID.
                if (pTexteTable.TryGetValue(text, out var texId))
                {
                    row[rtfTextID] = texId;
                }

                row[newID] = counter++;
            }

            pDt.Columns.Remove(id);
            pDt.Columns[newID].ColumnName = id;
            pDt.AcceptChanges();
        }

        /// <summary>
        /// Rewrites both keys of the product–supplier link to new integers. This link table gets no
        /// ID of its own.
        /// </summary>
        private static void MakeProduktKunde(DataTable pDt, Dictionary<Guid, int> pProdukteIds, Dictionary<Guid, int> pKundeIds)
        {
            var newProdID = "NewProdID";
            var newKundeID = "NewKundeID";

            pDt.Columns.Add(newProdID, typeof(int));//new
            pDt.Columns.Add(newKundeID, typeof(int));//new

            var lieferantenID = "Lieferanten_ID";
            var produkteID = "Produkte_ID";

            foreach (DataRow row in pDt.Rows)
            {
                // Guid.Parse throws when either key is empty or not a GUID, which causes Copy to
                // report the whole table.
                var prodId = Guid.Parse(row[produkteID].ToString());
                var kundId = Guid.Parse(row[lieferantenID].ToString());

                // Both keys are set only when both lookups succeed. If either product or customer
                // is unknown, both columns stay DBNull.
                if (pProdukteIds.TryGetValue(prodId, out var newProdId) && pKundeIds.TryGetValue(kundId, out var newKundId))
                {
                    row[newProdID] = newProdId;
                    row[newKundeID] = newKundId;
                }
            }

            pDt.Columns.Remove(lieferantenID);
            pDt.Columns.Remove(produkteID);

            pDt.Columns[newProdID].ColumnName = produkteID;
            pDt.Columns[newKundeID].ColumnName = lieferantenID;
        }

        /// <summary>
        /// Numbers products 1..n and records them in ProdukteIds. A duplicate or unparsable GUID
        /// throws, the same way as for customers.
        /// </summary>
        private static void MakeProdukte(DataTable vDt, Dictionary<Guid, int> pIdsDict)
        {
            var newID = "NewID";
            vDt.Columns.Add(newID, typeof(int));//new

            var id = "ID";

            var counter = 1;
            foreach (DataRow row in vDt.Rows)
            {
                row[newID] = counter;

                var oID = Guid.Parse(row[id].ToString());
                pIdsDict.Add(oID, counter++);
            }

            vDt.Columns.Remove(id);
            vDt.Columns[newID].ColumnName = id;
        }

        /// <summary>
        /// Builds the column mappings for one table. It starts from the source database's column
        /// names and adds explicit mappings for columns that exist only in the transformed
        /// DataTable. It then skips source columns that were replaced, and corrects name spelling
        /// where the target differs.
        /// </summary>
        private static void HandleColumnMappings(SqlCeConnection pCeFrom, string pTableName, SqlCeBulkCopy pBulkCopy)
        {
            var sql = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.Columns WHERE (TABLE_NAME = @tableName)";
            var cmd = pCeFrom.CreateCommand();
            cmd.CommandText = sql;
            cmd.Parameters.AddWithValue("@tableName", pTableName);
            // The schema reader is opened first. The explicit mappings below do not depend on it.
            var r = cmd.ExecuteReader();

            // The columns mapped explicitly here are ones the source schema does not list, because
            // the transforms added them.
            if (pTableName == "Anlagenbuchhaltung")
            {
                var id = "ID";
                pBulkCopy.ColumnMappings.Add(new SqlCeBulkCopyColumnMapping(id, id));
            }

            if (pTableName == "DokTexte")
            {
                var id = "RtfTextID";
                pBulkCopy.ColumnMappings.Add(new SqlCeBulkCopyColumnMapping(id, id));
            }

            if (pTableName == "Dokumente")
            {
                var haupttextID = "HaupttextID";
                pBulkCopy.ColumnMappings.Add(new SqlCeBulkCopyColumnMapping(haupttextID, haupttextID));

                var kopftextID = "KopftextID";
                pBulkCopy.ColumnMappings.Add(new SqlCeBulkCopyColumnMapping(kopftextID, kopftextID));

                var extratextID = "ExtratextID";
                pBulkCopy.ColumnMappings.Add(new SqlCeBulkCopyColumnMapping(extratextID, extratextID));

                var schlusstextID = "SchlusstextID";
                pBulkCopy.ColumnMappings.Add(new SqlCeBulkCopyColumnMapping(schlusstextID, schlusstextID));

                var ustBefreiungText = "UstBefreiungText";
                pBulkCopy.ColumnMappings.Add(new SqlCeBulkCopyColumnMapping(ustBefreiungText, ustBefreiungText));
            }

            if (pTableName == "Buchungen" || pTableName == "Wiederholungen")
            {
                var dokumentId = "DokumentID";
                pBulkCopy.ColumnMappings.Add(new SqlCeBulkCopyColumnMapping(dokumentId, dokumentId));
            }

            if (pTableName == "Positionen")
            {
                var rtfTextID = "RtfTextID";
                pBulkCopy.ColumnMappings.Add(new SqlCeBulkCopyColumnMapping(rtfTextID, rtfTextID));
            }

            if (pTableName == "Kunden")
            {
                var dsgvo = "DSGVO";
                pBulkCopy.ColumnMappings.Add(new SqlCeBulkCopyColumnMapping(dsgvo, dsgvo));

                var ustBefreiungText = "UstBefreiungText";
                pBulkCopy.ColumnMappings.Add(new SqlCeBulkCopyColumnMapping(ustBefreiungText, ustBefreiungText));
            }

            // By default each source column maps to the same name. The checks below remove the
            // columns whose values were replaced or are not carried over.
            while (r.Read())
            {
                var hasMapping = true;
                var columName = r.GetString(0);

                if (pTableName == "Anlagenbuchhaltung" && columName == "Id")
                {
                    hasMapping = false;
                }

                if (pTableName == "Produkte" && columName == "RtfText")
                {
                    hasMapping = false;
                }

                if (pTableName == "DokTexte")
                {
                    if (columName == "Text" || columName == "Status")
                    {
                        hasMapping = false;
                    }
                }

                if (pTableName == "Dokumente")
                {
                    if (columName == "Haupttext" || columName == "Kopftext" || columName == "Extratext" || columName == "Schlusstext" || columName == "UstCode")
                    {
                        hasMapping = false;
                    }
                }

                if (pTableName == "Buchungen" || pTableName == "Wiederholungen")
                {
                    if (columName == "Dokument_ID")
                    {
                        hasMapping = false;
                    }
                }

                // Both spellings of the time-record column end up as ZeiterfassungID and are then
                // skipped.
                if (pTableName == "Positionen")
                {
                    if (columName == "zeiterfassungid")
                    {
                        columName = "ZeiterfassungID";
                    }

                    if (columName == "RtfText" || columName == "ZeiterfassungID")
                    {
                        hasMapping = false;
                    }
                }

                // This matches the rename in MakeUserPassData, which always names the new key
                // column ID.
                if (pTableName == "UserPassData" && columName == "Id")
                {
                    columName = "ID";
                }

                if (pTableName == "LicenseKeys")
                {
                    if (columName == "id")
                    {
                        columName = "ID";
                    }

                    if (columName == "produktid")
                    {
                        columName = "ProduktID";
                    }

                    if (columName == "positionid")
                    {
                        columName = "PositionID";
                    }
                }

                var source = columName;
                var target = columName;

                // Only the target name changes here, so the value is read from the DataTable under
                // the source spelling. For example, ZFZahlungTyp is written to the target column
                // ZfZahlungTyp.
                switch (columName)
                {
                    case "nettoabschlagtext1":
                        target = "NettoAbSchlagText1";
                        break;
                    case "nettoabschlagbetrag":
                        target = "NettoAbschlagBetrag";
                        break;
                    case "ZFZahlungTyp":
                        target = "ZfZahlungTyp";
                        break;
                    case "licensekey":
                        target = "LicenseKey";
                        break;
                }

                var mapping = new SqlCeBulkCopyColumnMapping(source, target);

                // A mapping is created for every column, but only those still marked as mapped are
                // added.
                if (hasMapping)
                {
                    pBulkCopy.ColumnMappings.Add(mapping);
                }
            }

            r.Close();
            cmd.Dispose();
        }

        /// <summary>
        /// Forwards a status text and an optional percentage to the shared loading window.
        /// </summary>
        public static void ReportProgress(string pFormat, decimal? pPercentage = null)
        {
            DatabaseConverterCommon.UpdateStatusAndPercentage(pFormat, pPercentage);
        }

        /// <summary>
        /// Forwards an exception and the name of the table where it occurred to the shared error
        /// reporting, which also updates the window's error count.
        /// </summary>
        public static void ReportProgressException(Exception ex = null, string callingPlace = null)
        {
            DatabaseConverterCommon.ReportProgressExceptionSelteFen(ex, callingPlace);
        }

        /// <summary>
        /// Fires every NotifyAfter rows. It formats the row count as argument 0 and the current
        /// table name as argument 1 into the localized message.
        /// </summary>
        private static void OnCeToSqlRowsCopied(object pSender, SqlCeRowsCopiedEventArgs pE)
        {
            ReportProgress(string.Format(AppSettings.Table1RNCopied0RecordsSoFar.ToStringWithNewLine(), pE.RowsCopied, _tableName));
        }
    }
}
