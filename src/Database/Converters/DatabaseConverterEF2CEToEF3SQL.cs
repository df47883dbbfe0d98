/*
 * Copies every table of the old SQL Server Compact database into a newly created SQL Server
 * database and replaces GUID keys with consecutive integer IDs. DoConvert opens both connections
 * and calls Copy once per table in a fixed order. Copy loads the whole table into a DataTable and
 * passes it to a table-specific Make method, which renumbers the rows and rewrites their links.
 * Copy then bulk-inserts the result, using column mappings built from the source schema. The
 * static dictionaries carry the GUID-to-integer maps and the collected texts from one table to the
 * next, so a table that holds links must be copied after the table it points to. InsertTexte
 * writes the collected texts last, and DoConvert clears every map when it ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using DevExpress.XtraRichEdit;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.Windows;
// ReSharper disable AssignNullToNotNullAttribute

namespace SelteFen.Database.Converters;

/// <summary>
/// All state is static and is shared by every Make method during one DoConvert call, so two
/// conversions running at once would share the same maps.
/// </summary>
public static class DatabaseConverterEF2CeToEF3SQL
{
    #region  Fields
  
    /// <summary>
    /// Maps each customer's old GUID to its new integer ID. MakeKunden fills it, and
    /// MakeProduktKunde and MakeDok read it. Add throws on a GUID that is already present, which is
    /// why DoConvert clears the map at the end.
    /// </summary>
    private static Dictionary<Guid, int> KundeIds = new();
    /// <summary>
    /// Maps old document GUIDs to new IDs. MakeDok fills it, and the rewrites of Buchungen,
    /// Wiederholungen, UserPassData and Positionen read it.
    /// </summary>
    private static Dictionary<Guid, int> DokumentIds = new();
    /// <summary>
    /// MakeProdukte fills this map, and MakeProduktKunde, MakePositionen and MakeLicenseKeys read
    /// it.
    /// </summary>
    private static Dictionary<Guid, int> ProdukteIds = new();
    /// <summary>
    /// MakePositionen fills this map for the rows it keeps. MakeZeiterfassungen, MakeLicenseKeys
    /// and the STPARID rewrite read it. Positions with Status 200 never get an entry, so rows that
    /// link to them keep an empty link.
    /// </summary>
    private static Dictionary<Guid, int> PositionIds = new();
    /// <summary>
    /// Maps each distinct text to its ID in the Texte table, with IDs handed out consecutively from
    /// 1. MakeDokTexte starts at 1, and MakeDok and MakePositionen continue at Count + 1. This
    /// works because every entry took the next number, so Count equals the highest ID. Example: 3
    /// distinct DokTexte texts get 1 to 3, and the first new Dokumente text gets 4.
    /// </summary>
    private static Dictionary<string, int> TexteTable = new();
    
    /// <summary>
    /// Holds the table being copied. Copy and InsertTexte set it at their start, because the
    /// SqlRowsCopied handler receives no table name and reads it from here.
    /// </summary>
    private static string _tableName;

    /// <summary>
    /// This step is added to the progress value after each finished table.
    /// IncreasePercentageWithDefinedAbove caps the total at 100.
    /// </summary>
    private static decimal LoadingIncreaseValue = 6.66666m;

    #endregion
   
    #region Methods

    /// <summary>
    /// Runs the whole conversion. There is no catch here, so a failure while opening a connection,
    /// updating the old database or creating the new one reaches the caller after the finally
    /// block. An error inside a single table is caught in Copy and reported, and the following
    /// tables still run.
    /// </summary>
    public static void DoConvert(string pEF2CeConnString, string pEF3SqlConnString, System.Threading.CancellationTokenSource pCts, ConverterLoadingWindow pLoadingWindow)
    {
        SqlCeConnection ef2CeConnection = null;
        SqlConnection ef3SqlConnection = null;
        // Every progress report goes through DatabaseConverterCommon, so the window must be
        // registered and the value reset before the first report.
        DatabaseConverterCommon.SetWindow(pLoadingWindow);
        DatabaseConverterCommon.ResetLoadingValue();

        try
        {
            ef2CeConnection = new SqlCeConnection(pEF2CeConnString);
            ef2CeConnection.Open();

            ReportProgress("Aktualisieren Sie die EasyFirma2-Datenbank!"); //Aktualisierung den Ef2Ce Datenbank (erstellt alle zusätzlichen ents
            // Runs before any table is read, so every Copy below reads the old database as updated
            // here.
            SelteFen.Konfig.DbHelpers.UpdateEf2Db(ef2CeConnection);
            IncreasePercentageWithDefinedAbove();

            // The target database has to exist before the connection on the next lines opens. The
            // bulk copies write into the tables created here.
            DbHelpers.CreateNewDatabaseSqlServer(pEF3SqlConnString, false, false, true); //Neue Datenbank wird erstellt
            
            ef3SqlConnection = new SqlConnection(pEF3SqlConnString);
            ef3SqlConnection.Open();
            
            //die Daten werden von der CE tabelle auf die SQL Tabellen übertragen
            Copy(ef2CeConnection, ef3SqlConnection, "Einstellungen",                                                        pCts);
            Copy(ef2CeConnection, ef3SqlConnection, "Anlagenbuchhaltung",                                                    pCts);
            // The order of these calls is required. Kunden and Produkte fill their maps before
            // ProduktKunde reads them. DokTexte seeds TexteTable before Dokumente and Positionen
            // extend it. Dokumente fills DokumentIds before Buchungen, Wiederholungen,
            // UserPassData and Positionen use it. Positionen fills PositionIds before
            // Zeiterfassungen and LicenseKeys use it. A table moved earlier would find its map
            // empty and keep empty links.
            Copy(ef2CeConnection, ef3SqlConnection, "Kunden",         pCts);
            Copy(ef2CeConnection, ef3SqlConnection, "Produkte",                                                              pCts);
            Copy(ef2CeConnection, ef3SqlConnection, "ProduktKunde",                                                          pCts);
            Copy(ef2CeConnection, ef3SqlConnection, "DokTexte",                                                              pCts);
            Copy(ef2CeConnection, ef3SqlConnection, "Dokumente",                                                             pCts);
            Copy(ef2CeConnection, ef3SqlConnection, "Buchungen",                                                             pCts);
            Copy(ef2CeConnection, ef3SqlConnection, "Wiederholungen",                                                        pCts);
            Copy(ef2CeConnection, ef3SqlConnection, "UserPassData",                                                             pCts);
            Copy(ef2CeConnection, ef3SqlConnection, "Positionen",                                                            pCts);
            Copy(ef2CeConnection, ef3SqlConnection, "Zeiterfassungen",                                                       pCts);
            Copy(ef2CeConnection, ef3SqlConnection, "LicenseKeys",                                                           pCts);
            // Runs last because TexteTable is complete only after DokTexte, Dokumente and
            // Positionen have added their texts.
            InsertTexte(ef3SqlConnection,                "Texte",                                                               pCts);

            // Reached only when no exception escaped the steps above. Table errors were already
            // caught in Copy, so the final message depends on the window's error count.
            ReportProgress(pLoadingWindow.NoOfErrors > 0 ? AppSettings.DerImportWurdeMitEinigenFehlernAbgeschlossen : AppSettings.ImportErfolgreich);
        }
        finally
        {
            //Clean up
            if (ef2CeConnection != null)
            {
                ef2CeConnection.Close();
            }
            
            if (ef3SqlConnection != null)
            {
                ef3SqlConnection.Close();
            }

            // The maps are static and are cleared even after a failure. Otherwise a second run
            // would hit duplicate keys in Dictionary.Add and pick up IDs from the previous run.
            KundeIds.Clear();
            ProdukteIds.Clear();
            TexteTable.Clear();
            DokumentIds.Clear();
            PositionIds.Clear();
        }
    }

    /// <summary>
    /// las tabellen werden einzeln übertragen
    /// </summary>
    /// <param name="pSqlConnection"></param>
    /// <param name="pTableName"></param>
    /// <param name="pCts"></param>
    static void InsertTexte(SqlConnection pSqlConnection, string pTableName, System.Threading.CancellationTokenSource pCts)
    {
        var tab = $"{AppSettings.Table}: {pTableName}";
        _tableName = pTableName;
        ReportProgress($"{AppSettings.Start}: {tab}");
        
        try
        {
            pCts?.Token.ThrowIfCancellationRequested();
            // The rows are built from the collected text map. This runs only after every table
            // that adds texts has been processed.
            var texteDataTable = DatabaseConverterEF2CeToEF3Ce.CreateTexteDataTable(TexteTable);
            
            // KeepIdentity keeps the IDs from the DataTable instead of letting the server generate
            // new ones. RtfTextID, HaupttextID and the other text links written earlier therefore
            // point at the right rows. No column mappings are set, so SqlBulkCopy matches columns
            // by position, and the built DataTable must have the same column order as the Texte
            // table.
            using (var sqlBulkCopy = new SqlBulkCopy(pSqlConnection, SqlBulkCopyOptions.KeepIdentity, null))
            {
                // The timeout is in seconds. NotifyAfter raises SqlRowsCopied after every 100
                // rows, which drives OnCeToSqlRowsCopied.
                sqlBulkCopy.BulkCopyTimeout = 1000;
                sqlBulkCopy.NotifyAfter = 100; //Event kommt nach X-tem Datensatz (fehlerfreier Fluss)
                sqlBulkCopy.BatchSize = 1000;   // Das Batch-Size beschränkt die Anzahl der Datensätze,
                                                // welche gleichzeitig in die Datenbank geschrieben werden.
                sqlBulkCopy.DestinationTableName = pTableName;
                sqlBulkCopy.SqlRowsCopied += OnCeToSqlRowsCopied;
                try
                {
                    sqlBulkCopy.WriteToServer(texteDataTable);
                }
                catch (Exception ex)
                {
                    // A failed write is reported but not rethrown, so the finished message and the
                    // progress step below still run.
                    ReportProgressException(ex, pTableName);
                }
            }

            ReportProgress($"{AppSettings.Beendet}: {tab}\n");
            IncreasePercentageWithDefinedAbove();
        }
        catch (Exception ex)
        {
            // Reached when cancellation was requested or building the DataTable failed. In that
            // case progress does not advance.
            ReportProgressException(ex, pTableName);
        }
    }

    /// <summary>
    /// Für Zwischenschritt
    /// </summary>
    private static void IncreasePercentageWithDefinedAbove()
    {
        // Example: at 96 the step would give 102.66666, so the value is set to 100. Below that,
        // AddPercentage adds the full step.
        if (DatabaseConverterCommon.LoadingValue + LoadingIncreaseValue > 100)
        {
            DatabaseConverterCommon.LoadingValue = 100;
        }
        else
        {
            DatabaseConverterCommon.AddPercentage(LoadingIncreaseValue);
        }
    }

    /// <summary>
    /// Die Daten werden aus der Einmal-Tabelle entnommen und werden in die SQL Version grpeted.
    /// </summary>
    /// <param name="pCe"></param>
    /// <param name="pSql"></param>
    /// <param name="pTableName"></param>
    /// <param name="pCts"></param>
    private static void Copy(SqlCeConnection pCe, SqlConnection pSql, string pTableName, System.Threading.CancellationTokenSource pCts)
    {
        // Copies one table: read it, let its Make method reshape it, then bulk-insert it. Both the
        // read and the reshaping happen before the cancellation check.
        var tab = $"{AppSettings.Table}: {pTableName}";
        _tableName = pTableName;
        ReportProgress($"{AppSettings.Start}: {tab}");
        
        try
        {
            //Einmal Tabelle wird aufgebaut
            using SqlCeCommand command = pCe.CreateCommand();
            //Der Befehl definiert, welche Tabelle von der einmal DB in die SQL DB aufgenommen wird.
            command.CommandText = $"SELECT * FROM {pTableName}";
            // dt.Load reads the entire table into memory. The Make methods then rewrite this
            // DataTable in place, adding int columns and giving them the old column names.
            using SqlCeDataReader reader = command.ExecuteReader();
            var dt = new DataTable();
            dt.Load(reader);
            
            // Einstellungen and Anlagenbuchhaltung are only renumbered and are tested outside the
            // else-if chain. A table name without a branch is copied unchanged.
            if (pTableName == "Einstellungen"){MakeEinstellungen(dt);}
            if (pTableName == "Anlagenbuchhaltung") { MakeAnlagenBuch( dt); }
            
            if (pTableName == "Kunden")
            {
                MakeKunden(dt, KundeIds);
            }
            else if (pTableName == "Produkte")
            {
                MakeProdukte(dt, ProdukteIds);
            }
            else if (pTableName == "ProduktKunde")
            {
                MakeProduktKunde(dt, ProdukteIds, KundeIds);
            }
            else if (pTableName == "DokTexte")
            {
                MakeDokTexte(dt, TexteTable);
            }
            else if (pTableName == "Dokumente")
            {
                MakeDok(dt, TexteTable, KundeIds, DokumentIds, pCts);
            }
            else if (pTableName == "Buchungen" || pTableName == "Wiederholungen")
            {
                MakeBuch(dt, DokumentIds);
            }
            else if (pTableName == "UserPassData")
            {
                MakeUserPassData(dt, DokumentIds);
            }
            else if (pTableName == "Positionen")
            {
                MakePositionen(dt, DokumentIds, ProdukteIds, PositionIds, TexteTable);
            }
            else if (pTableName == "Zeiterfassungen")
            {
                MakeZeiterfassungen(dt, PositionIds);
            }
            else if (pTableName == "LicenseKeys")
            {
                MakeLicenseKeys(dt, PositionIds, ProdukteIds);
            }

            // Cancellation is checked only here, after the table was read and reshaped, and once
            // per row inside MakeDok. The exception reaches the outer catch below and is reported.
            // DoConvert then moves on to the next table, which reaches the same check.
            pCts?.Token.ThrowIfCancellationRequested();

            //Übertragung der daten in die SQL-Tabellen
            using (var sqlBulkCopy = new SqlBulkCopy(pSql, SqlBulkCopyOptions.KeepIdentity, null))
            {
                sqlBulkCopy.BulkCopyTimeout = 1000;
                sqlBulkCopy.NotifyAfter = 100; //Event kommt nach X-tem Datensatz (fehlerfreier Fluss)
                sqlBulkCopy.BatchSize = 1000;   // Das Batch-Size beschränkt die Anzahl der Datensätze,
                                                // welche gleichzeitig in die Datenbank geschrieben werden.
                sqlBulkCopy.DestinationTableName = pTableName;
                // Must run before WriteToServer. Once any mapping exists, SqlBulkCopy writes only
                // the mapped columns, so every column added by a Make method needs its own
                // mapping.
                HandleColumnMappings(pCe, pTableName, sqlBulkCopy);
                sqlBulkCopy.SqlRowsCopied += OnCeToSqlRowsCopied;
                try
                {
                    sqlBulkCopy.WriteToServer(dt);
                }
                catch (Exception ex)
                {
                    // A failed write is reported without rethrowing, so the table still gets its
                    // finished message and progress step.
                    ReportProgressException(ex, pTableName);
                }
                finally
                {
                    // The reader is closed even when the write fails. dt.Load has already read all
                    // of its rows.
                    reader.Close(); //Einmaltabelle wird wieder geschlossen
                }
            }

            ReportProgress($"{AppSettings.Beendet}: {tab}\n");
            IncreasePercentageWithDefinedAbove();
        }
        catch (Exception ex)
        {
            // Catches any failure while reading or in a Make method. Examples are a
            // FormatException from Guid.Parse on an empty or malformed ID, or an ArgumentException
            // from a duplicate key. Nothing of this table is written and progress does not
            // advance.
            ReportProgressException(ex,pTableName);
        }
    }
    
    /// <summary>
    /// Renumbers the settings rows 1, 2, 3 and so on in read order, replacing the old ID column. No
    /// map is kept because no later table in this conversion looks these IDs up.
    /// </summary>
    static void MakeEinstellungen(DataTable pDt)
    {
        var newIdColumnName = "NewID";
        pDt.Columns.Add(newIdColumnName, typeof(int));
        var oldIdColumnName = "ID";

        var rowCount = 1;
        foreach (DataRow dr in pDt.Rows)
        {
            dr[newIdColumnName] = rowCount++;
        }

        // The old column must be removed before the rename, since two columns cannot both be
        // called ID.
        pDt.Columns.Remove(oldIdColumnName);

        pDt.Columns[newIdColumnName].ColumnName = oldIdColumnName;
    }

    /// <summary>
    /// Untermethode Kunden
    /// Id-Platzhalter werden erstellt.
    /// Die Einmaltabelle wird übertragen und nach EF3Sql kopiert und ihre ids angepasst
    /// Anschließend werden die dazugehörigen Id-Platzhalter entfernt
    /// </summary>
    private static void MakeKunden(DataTable pDt, Dictionary<Guid, int> pKundeIds)
    {
        //ID Platzhalter werden erstellt
        var newIdColumnName = "NewID";
        // The new ID column is filled alongside the old one and takes its name only at the end.
        // This keeps the old GUID readable during the loop.
        pDt.Columns.Add(newIdColumnName, typeof(int));
        var oldIdColumnName = "ID";

        var feld8Name = "Feld8"; //Für DSGVO Nachricht
        var dsgvoName = "DSGVO"; //Für DSGVO Nachricht
        // DSGVO and UstBefreiungText do not exist in the old schema, so HandleColumnMappings maps
        // them explicitly.
        pDt.Columns.Add(dsgvoName, typeof(string)); //Add KundeDSGVO columns
        
        var feld7Name = "Feld7"; //Für Ust Nachricht
        var ustBefNachricht = "UstBefreiungText"; //Für Ust Nachricht
        pDt.Columns.Add(ustBefNachricht, typeof(string)); //Add Ust-Befreiungs columns
            
        // Die Nummer wird festgelegt, um sagen zu können, welche Nummer in welche ID gely muss
        var rowCount = 1;
        foreach (DataRow dr in pDt.Rows)
        {
            dr[newIdColumnName] = rowCount;
            var guid = Guid.Parse(dr[oldIdColumnName].ToString());
            // Example: the third row read gets ID 3, and its GUID maps to 3. Guid.Parse throws on
            // an empty or malformed ID, and Add throws on a duplicate GUID; either aborts the
            // whole Kunden table in Copy.
            pKundeIds.Add(guid, rowCount++);

            // Feld8's text moves into DSGVO, and blank or whitespace-only text is left empty.
            // Feld8 is then cleared so its content is not written a second time under the old
            // name.
            var dsgvoNachricht = dr[feld8Name].ToString();
            if (string.IsNullOrWhiteSpace(dsgvoNachricht))
            {
                dr[dsgvoName] = null;
            }
            else
            {
                dr[dsgvoName] = dsgvoNachricht;
            }
            dr[feld8Name] = null;
            
            // Feld7's text moves into UstBefreiungText in the same way, and Feld7 is then cleared.
            var ustBefreiungNachricht = dr[feld7Name].ToString();
            if (string.IsNullOrWhiteSpace(ustBefreiungNachricht))
            {
                dr[ustBefNachricht] = null;
            }
            else
            {
                dr[ustBefNachricht] = ustBefreiungNachricht;
            }
            dr[feld7Name] = null;
        }
        pDt.Columns.Remove(oldIdColumnName); //Alle Id-Platzhalter werden wieder entfernt

        // From here on, ID holds the integer, and the bulk-copy mapping by the old name picks it
        // up.
        pDt.Columns[newIdColumnName].ColumnName = oldIdColumnName;
    }

    /// <summary>
    /// Numbers the asset rows 1, 2, 3 and so on in read order. The old key is spelled Id and the
    /// new one ID. HandleColumnMappings skips Id and maps ID explicitly.
    /// </summary>
    static void MakeAnlagenBuch(DataTable pDt)
    {
        var idColName = "ID";
        pDt.Columns.Add(idColName, typeof(int));
        var deleteIdColInNew = "Id";

        var rowCount = 1;
        foreach (DataRow dr in pDt.Rows)
        {
            dr[idColName] = rowCount++;
        }

        //Einträge werden gelöscht
        pDt.Columns.Remove(deleteIdColInNew);
    }

    /// <summary>
    /// Renumbers license keys and turns their PositionID and ProduktID GUIDs into the new integer
    /// IDs. A link whose GUID is missing, malformed or not in its map stays empty instead of
    /// failing the table. For example, a key on a Status 200 position gets no PositionID.
    /// </summary>
    static void MakeLicenseKeys(DataTable pDt, Dictionary<Guid, int> pPositionIds, Dictionary<Guid, int> pProdukteIds)
    {
        //ID Platzhalter werden erstellt
        var newIdColumnName = "NewID";
        pDt.Columns.Add(newIdColumnName, typeof(int));
        var oldIdColumnName = "ID";

        var oldPositionIdColumn = "PositionID"; //Großes D auf keinen Fall ändern!
        var newPositionIdColumn = "NewPositionID"; //Großes D auf keinen Fall ändern!
        pDt.Columns.Add(newPositionIdColumn, typeof(int));

        var oldProduktIdColumn = "ProduktID"; //Großes D auf keinen Fall ändern!
        var newProduktIdColumn = "NewProduktID"; //Großes D auf keinen Fall ändern!
        pDt.Columns.Add(newProduktIdColumn, typeof(int));


        var rowCount = 1;
        foreach (DataRow dr in pDt.Rows)
        {
            dr[newIdColumnName] = rowCount++;

            // ToString on a DBNull value gives an empty string, which TryParse rejects, so an
            // empty link stays empty.
            if (Guid.TryParse(dr[oldPositionIdColumn]?.ToString(), out var posGuid))
            {
                if (pPositionIds.TryGetValue(posGuid, out var newPosID))
                {
                    dr[newPositionIdColumn] = newPosID;
                }
            }

            if (Guid.TryParse(dr[oldProduktIdColumn]?.ToString(), out var produktGuid))
            {
                if (pProdukteIds.TryGetValue(produktGuid, out var newProduktId))
                {
                    dr[newProduktIdColumn] = newProduktId;
                }
            }
        }

        //Einträge werden gelöscht
        pDt.Columns.Remove(oldIdColumnName);
        // Each GUID column is removed and its int replacement takes the old name. This is the
        // spelling that HandleColumnMappings produces for LicenseKeys.
        pDt.Columns[newIdColumnName].ColumnName = oldIdColumnName;

        pDt.Columns.Remove(oldProduktIdColumn);
        pDt.Columns[newProduktIdColumn].ColumnName = oldProduktIdColumn;

        pDt.Columns.Remove(oldPositionIdColumn);
        pDt.Columns[newPositionIdColumn].ColumnName = oldPositionIdColumn;
    }

    /// <summary>
    /// Die ids werden auf die neuen sqlIDs angepasst, Zeiterfassungen innerhalb der Positionen werden gelöscht
    /// </summary>
    /// <param name="pDt"></param>
    /// <param name="pPositionIds"></param>
    static void MakeZeiterfassungen(DataTable pDt, Dictionary<Guid, int> pPositionIds)
    {
        //ID Platzhalter werden erstellt
        var newIdColumnName = "NewID";
        // Renumbers time entries and replaces the PositionID GUID with the new position ID. An
        // entry whose position was dropped for Status 200, or is unknown, keeps an empty link.
        pDt.Columns.Add(newIdColumnName, typeof(int));
        var oldIdColumnName = "ID";

        var oldPositionIdColumn = "PositionID"; //Großes D auf keinen Fall ändern!
        var newPositionIdColumn = "NewPositionID"; //Großes D auf keinen Fall ändern!
        pDt.Columns.Add(newPositionIdColumn, typeof(int));
        
        var rowCount = 1;
        foreach (DataRow dr in pDt.Rows)
        {
            dr[newIdColumnName] = rowCount++;
            
            if (Guid.TryParse(dr[oldPositionIdColumn]?.ToString(), out var posGuid))
            {
                if (pPositionIds.TryGetValue(posGuid, out var newPosID))
                {
                    dr[newPositionIdColumn] = newPosID;
                }
            }
        }

        //Einträge werden gelöscht
        pDt.Columns.Remove(oldIdColumnName);
        // Both old columns are removed before either rename, so the new columns can take the freed
        // names.
        pDt.Columns.Remove(oldPositionIdColumn);

        pDt.Columns[newIdColumnName].ColumnName = oldIdColumnName;
        pDt.Columns[newPositionIdColumn].ColumnName = oldPositionIdColumn;
    }

    /// <summary>
    /// Die ids werden auf die neuen sqlIDs angepasst, Bei Positionen mit Status 200 (= bereits aktivierte Zeiterfassungen) wird die Positionenad gelöscht Texte werden verlinkt
    /// </summary>
    /// <param name="pDt"></param>
    /// <param name="pDokumentIds"></param>
    static void MakePositionen(DataTable pDt, Dictionary<Guid, int> pDokumentIds, Dictionary<Guid, int> pProdukteIds, Dictionary<Guid, int> pPositionIds, Dictionary<string, int> pTexteTable)
    {
        //ID Platzhalter werden erstellt
        var newIdColumnName = "NewID";
        // Renumbers positions, links them to the new document and product IDs, and moves their
        // RtfText into TexteTable. It also rewrites references from one position to another inside
        // HiddenInfo.
        pDt.Columns.Add(newIdColumnName, typeof(int));
        var oldIdColumnName = "ID";

        var oldDokumentIdColumn = "DokumentID";     //Großes D auf keinen Fall ändern!
        var newDokumentIdColumn = "NewDokumentID";  //Großes D auf keinen Fall ändern!
        pDt.Columns.Add(newDokumentIdColumn, typeof(int));
        
        var oldProduktIdColumn = "ProduktID";     //Großes D auf keinen Fall ändern!
        var newProduktIdColumn = "NewProduktID";  //Großes D auf keinen Fall ändern!
        pDt.Columns.Add(newProduktIdColumn, typeof(int));

        //Rtf-Text Id-Platzhalter werden erstellt
        var rtfTextName = "RtfText"; //Großes T auf keinen Fall ändern!
        var rtfTextIdName = "RtfTextID"; //Großes T auf keinen Fall ändern!
        pDt.Columns.Add(rtfTextIdName, typeof(int));

        // Reads the same static map that DoConvert passes in as pTexteTable. Numbering continues
        // after the DokTexte and Dokumente texts already collected.
        var texteTableMaxRowCountOnCreate = TexteTable.Count;
        var texteTableRowCount = texteTableMaxRowCountOnCreate + 1;
        
        var rowCount = 1;
        var parList = new List<DataRow>();
        var deleteList  = new List<DataRow>();
        foreach (DataRow dr in pDt.Rows)
        {
            //Datenbank: Zeiterfassungen - Status 200 = Abgerechnet
            if (dr["Status"].ToInteger() == 200)
            {
                // Status 200 rows are collected and removed after the loop, because rows cannot be
                // removed from the collection being enumerated. They get no ID and no PositionIds
                // entry, and rowCount advances only for kept rows. Example: statuses 100, 200, 100
                // give IDs 1, none, 2.
                deleteList.Add(dr);
            }
            else
            {
                //ID
                dr[newIdColumnName] = rowCount;
                var guid = Guid.Parse(dr[oldIdColumnName].ToString());
                // Guid.Parse throws on an empty or malformed ID, and Add throws on a duplicate
                // GUID; either aborts the table.
                pPositionIds.Add(guid, rowCount++);

                //DokumentId
                if (Guid.TryParse(dr[oldDokumentIdColumn]?.ToString(), out var dokGuid))
                {
                    if (pDokumentIds.TryGetValue(dokGuid, out var newDokID))
                    {
                        dr[newDokumentIdColumn] = newDokID;
                    }
                }

                //ProduktId
                if (Guid.TryParse(dr[oldProduktIdColumn]?.ToString(), out var produktGuid))
                {
                    if (pProdukteIds.TryGetValue(produktGuid, out var newProduktId))
                    {
                        dr[newProduktIdColumn] = newProduktId;
                    }
                }

                //RtfText-ID wird für die Zuordnung der ID auf den alten freien Text genutzt
                string dbtext = dr[rtfTextName].ToString();
                // Text judged empty gets no RtfTextID. Identical texts share one ID, including
                // texts already collected from DokTexte or Dokumente.
                if (!TexteDal.TextIsNullOrWhitespace(dbtext, null))
                {
                    if (pTexteTable.TryGetValue(dbtext, out var texteId))
                    {
                        dr[rtfTextIdName] = texteId;
                    }
                    else
                    {
                        pTexteTable.Add(dbtext, texteTableRowCount);
                        dr[rtfTextIdName] = texteTableRowCount;
                        texteTableRowCount++;
                    }
                }

                //Parameter-ID referenz auf dich selbst
                var hiddenInfo = dr["HiddenInfo"].ToString(); //#STPARID_8344f3fb-e98a-4ee5-80c0-54f37a111ab9#

                // Rows that reference another position are only collected here. The referenced
                // position may come later in the table, and PositionIds is complete only after
                // this loop.
                if(hiddenInfo.StartsWith("#STPARID_"))
                {
                    parList.Add(dr);
                }
            }
        }

        pDt.Columns.Remove(oldIdColumnName);
        pDt.Columns[newIdColumnName].ColumnName = oldIdColumnName;

        pDt.Columns.Remove(oldDokumentIdColumn);
        pDt.Columns[newDokumentIdColumn].ColumnName = oldDokumentIdColumn;

        pDt.Columns.Remove(oldProduktIdColumn);
        pDt.Columns[newProduktIdColumn].ColumnName = oldProduktIdColumn;

        // The text itself is no longer written. It is reached through RtfTextID in the Texte
        // table.
        pDt.Columns.Remove(rtfTextName); //Alter freier Text wird entfernt

        foreach (var dr in deleteList)
        {
            pDt.Rows.Remove(dr);
        }

        foreach (var dr in parList)
        {
            var hiddenInfo = dr["HiddenInfo"].ToString(); //#STPARID_8344f3fb-e98a-4ee5-80c0-54f37a111ab9#
            //STPARID soll über das Select statement hinaus bestehen bleiben, daher wird die guid direkt in der Datenbank angepasst
            Guid pStPar = Guid.Parse(hiddenInfo.Replace("#STPARID_", string.Empty).TrimEnd('#')); 

            // When the referenced position is unknown, for example because it was dropped for
            // Status 200, HiddenInfo keeps the GUID.
            if (pPositionIds.TryGetValue(pStPar, out var positionInt))
            {
                // Swaps the GUID for the new integer ID and keeps the marker, so the reference
                // still works after the old keys are gone.
                string infoText = hiddenInfo.Replace(pStPar.ToString(), positionInt.ToString()); //#STPARID_432#
                dr["HiddenInfo"] = infoText;
            }
        }
        
        // Commits the edits and removals, so the DataTable holds only the rows to be written.
        pDt.AcceptChanges();
    }

    /// <summary>
    /// Da der Habtschlüssel anders genutzt wird, muss eine neue Id erstellt werden. Ebenso die Dokumenten-ID
    /// </summary>
    /// <param name="pDt"></param>
    /// <param name="pDokumentIds"></param>
    static void MakeUserPassData(DataTable pDt, Dictionary<Guid, int> pDokumentIds)
    {
        // The old key column can be spelled Id or ID. This loop picks the spelling that is present
        // so the right column gets removed.
        var deleteIdColInOld = "ID";
        foreach (var col in pDt.Columns)
        {
            if (((DataColumn)col).ColumnName == "Id")
            {
                deleteIdColInOld = "Id";
                break;
            }
        }
        //ID Platzhalter werden erstellt
        var newIdColumnName = "NewID";
        pDt.Columns.Add(newIdColumnName, typeof(int));

        var oldDokumentIdColumn = "DokumentID"; //Großes D auf keinen Fall ändern!
        var newDokumentIdColumn = "NewDokumentID"; //Großes D auf keinen Fall ändern!
        pDt.Columns.Add(newDokumentIdColumn, typeof(int));

        var rowCount = 1;
        foreach (DataRow dr in pDt.Rows)
        {
            // Rows are numbered 1, 2, 3 and so on in read order. No map is kept for these IDs.
            dr[newIdColumnName] = rowCount++;

            if (Guid.TryParse(dr[oldDokumentIdColumn]?.ToString(), out var dokGuid))
            {
                if (pDokumentIds.TryGetValue(dokGuid, out var newDokID))
                {
                    dr[newDokumentIdColumn] = newDokID;
                }
            }
        }

        //Einträge werden gelöscht
        pDt.Columns.Remove(deleteIdColInOld);
        // The new key is always named ID. HandleColumnMappings renames an old Id source to ID to
        // match.
        pDt.Columns[newIdColumnName].ColumnName = "ID";

        pDt.Columns.Remove(oldDokumentIdColumn);
        pDt.Columns[newDokumentIdColumn].ColumnName = oldDokumentIdColumn;

    }

    /// <summary>
    /// Links der IDs werden angepasst
    /// </summary>
    /// <param name="pDt"></param>
    /// <param name="pDokumentIds"></param>
    static void MakeBuch(DataTable pDt, Dictionary<Guid, int> pDokumentIds)
    {
        //ID Platzhalter werden erstellt
        var newIdColumnName = "NewID";
        // Serves both Buchungen and Wiederholungen, which share this layout. IDs are numbered in
        // read order, and the document link is converted.
        pDt.Columns.Add(newIdColumnName, typeof(int));
        var oldIdColumnName = "ID";

        // Dokument_ID holds the old GUID link. The integer goes into a new DokumentID column,
        // which HandleColumnMappings maps explicitly while skipping Dokument_ID.
        var oldDokumentIdColumn      = "Dokument_ID";  //Der Unterstrich zwischen Document und ID ist absolut notwendig
        var newDokumentIdColumn      = "DokumentID"; //Mit Unterstrich ist die alte Verlinkung, daher wird sie auch so benannt (Die neue wird immer einfach erstellt)
        pDt.Columns.Add(newDokumentIdColumn, typeof(int));

        var rowCount = 1;
        foreach (DataRow dr in pDt.Rows)
        {
            dr[newIdColumnName] = rowCount++;

            if (Guid.TryParse(dr[oldDokumentIdColumn]?.ToString(), out var dokGuid))
            {
                if (pDokumentIds.TryGetValue(dokGuid, out var newDokID))
                {
                    dr[newDokumentIdColumn] = newDokID;
                }
            }
        }

        //Einträge werden gelöscht
        pDt.Columns.Remove(oldIdColumnName);
        pDt.Columns[newIdColumnName].ColumnName = oldIdColumnName;

        // Only the GUID column is dropped. DokumentID already has its final name, so no rename is
        // needed.
        pDt.Columns.Remove(oldDokumentIdColumn);
    }

    /// <summary>
    /// IDs werden angepasst und an die Textetableinträge angepasst
    /// </summary>
    /// <param name="pDt"></param>
    /// <param name="pTexteTable"></param>
    /// <param name="pKundeIds"></param>
    /// <param name="pDokumentIds"></param>
    static void MakeDok(DataTable pDt, Dictionary<string, int> pTexteTable, Dictionary<Guid, int> pKundeIds, Dictionary<Guid, int> pDokumentIds, System.Threading.CancellationTokenSource pCancellationTokenSource)
    {
        #region //ID Platzhalter werden erstellt
        // Renumbers documents, converts their customer link, and turns the four inline texts into
        // IDs in TexteTable. The text columns stay in the DataTable, but HandleColumnMappings
        // leaves them out, so only the ID columns reach the new database.
        var oldIdColumnName = "ID";
        var newIdColumnName = "NewID";
        pDt.Columns.Add(newIdColumnName, typeof(int));

        var newKundeIdColumnName = "NewKundeID";
        pDt.Columns.Add(newKundeIdColumnName, typeof(int));


        //UST BEFREIUNG INTEGRIERT
        /// <summary>
        /// Single-Field für den Ust-Befreiungs-Text
        /// Dokumenten-Spezifisch. Im Kunden integriert, norml egal. Muss aber auch hier abgefilles werden.
        /// </summary>
        var ustBefreiungTextName = "UstBefreiungText"; //Für Dokumenten-Spezifische UStBefUmber
        // A per-document field, filled from UstCode when the old table has that column.
        pDt.Columns.Add(ustBefreiungTextName, typeof(string));
        var ustCodeName = "UstCode"; //Für Dokumenten-Spezifische UStBefUmber
        #endregion

        #region //Rtf-Text Id-Platzhalter werden erstellt
        // Each text ID column stays empty when its text is blank or judged empty.
        var newHaupttextIdColumnName = "HaupttextID"; //Großes T auf keinen Fall ändern!
        pDt.Columns.Add(newHaupttextIdColumnName, typeof(int));

        var newKopftextIdColumnName = "KopftextID"; //Großes T auf keinen Fall ändern!
        pDt.Columns.Add(newKopftextIdColumnName, typeof(int));

        var newExtratextIdColumnName = "ExtratextID"; //Großes T auf keinen Fall ändern!
        pDt.Columns.Add(newExtratextIdColumnName, typeof(int));

        var newSchlusstextIdColumnName = "SchlusstextID"; //Großes T auf keinen Fall ändern!
        pDt.Columns.Add(newSchlusstextIdColumnName, typeof(int));
        #endregion

        #region //Kunden, Texte und OP-Plätze
        var oldKundenIdColumnName = "KundeID"; //Kunden
        var kundeFeld8ColName = "KundeFeld8"; //DSGVO
        var kundeFeld7ColName = "KundeFeld7"; //Ust-Befreiung
        #endregion

        var rowCount = 1;

        // Continues after the IDs that MakeDokTexte handed out. Example: with 3 entries in the
        // map, the first new document text gets 4.
        var texteTableMaxRowCountOnCreate = TexteTable.Count;
        var texteTableRowCount = texteTableMaxRowCountOnCreate + 1;

        //Existieren in der DB bereits Einträge, werden diese im Folgenden ignoriert und nicht in die neue DB übernommen:
        //Text könnte doppelt enthalten sein? oder leer? zu prüfungszwecken
        var existsInDokTexteDict = new Dictionary<string, bool>();
        var existsInDokTexteDictKopftext = new Dictionary<string, bool>();
        var existsInDokTexteDictExtratext = new Dictionary<string, bool>();
        var existsInDokTexteDictSchlusstext = new Dictionary<string, bool>();

        // One RichEditControl is created for the whole loop and passed to every
        // TexteDal.TextIsNullOrWhitespace call below.
        using var document = new RichEditControl();

        int count = 1;
        foreach (DataRow dr in pDt.Rows)
        {
            // Checked once per row, so a large document table can stop partway. The exception
            // reaches the catch in Copy, and no part of this table is written.
            pCancellationTokenSource?.Token.ThrowIfCancellationRequested();
            ReportProgress($"Datenbanktabelle: {pDt.TableName}\r\nOptimierung: {count++:N0}/{pDt.Rows.Count:N0}");

            #region //Haupttext
            var haupttextDbText = dr["Haupttext"].ToString();

            // Strings that are blank as plain text are skipped without the RichEditControl check.
            if (!string.IsNullOrWhiteSpace(haupttextDbText))
            {
                // A text already in TexteTable reuses that ID, whether it came from DokTexte, an
                // earlier document or another of the four columns. Identical texts are stored only
                // once.
                if (pTexteTable.TryGetValue(haupttextDbText, out var texteId))
                {
                    dr[newHaupttextIdColumnName] = texteId;
                }
                else if(existsInDokTexteDict.TryGetValue(haupttextDbText, out var haupttextStatus))
                {
                    //true = leer   false = etwas gefüllt
                }
                else
                {
                    var haupttextBool = TexteDal.TextIsNullOrWhitespace(haupttextDbText, document);
                    existsInDokTexteDict.Add(haupttextDbText, haupttextBool);

                    if (!haupttextBool)
                    {
                        pTexteTable.Add(haupttextDbText, texteTableRowCount);
                        dr[newHaupttextIdColumnName] = texteTableRowCount;
                        texteTableRowCount++;
                    }
                }
            }
            #endregion

            #region //Kopftext
            var kopftextDbText = dr["Kopftext"].ToString();

            if (!string.IsNullOrWhiteSpace(kopftextDbText))
            {
                if (pTexteTable.TryGetValue(kopftextDbText, out var texteId2))
                {
                    dr[newKopftextIdColumnName] = texteId2;
                }
                else if (existsInDokTexteDictKopftext.TryGetValue(kopftextDbText, out var kopftextStatus))
                {
                    //true = leer   false = etwas gefüllt
                }
                else
                {
                    var kopftextBool = TexteDal.TextIsNullOrWhitespace(kopftextDbText, document);
                    existsInDokTexteDictKopftext.Add(kopftextDbText, kopftextBool);

                    if (!kopftextBool)
                    {
                        pTexteTable.Add(kopftextDbText, texteTableRowCount);
                        dr[newKopftextIdColumnName] = texteTableRowCount;
                        texteTableRowCount++;
                    }
                }
            }
            #endregion

            #region //Extratext
            var extratextDbText = dr["Extratext"].ToString();

            if (!string.IsNullOrWhiteSpace(extratextDbText))
            {
                if (pTexteTable.TryGetValue(extratextDbText, out var texteId3))
                {
                    dr[newExtratextIdColumnName] = texteId3;
                }
                else if (existsInDokTexteDictExtratext.TryGetValue(extratextDbText, out var extratextStatus))
                {
                    //true = leer   false = etwas gefüllt
                }
                else
                {
                    var extratextBool = TexteDal.TextIsNullOrWhitespace(extratextDbText, document);
                    existsInDokTexteDictExtratext.Add(extratextDbText, extratextBool);

                    if (!extratextBool)
                    {
                        pTexteTable.Add(extratextDbText, texteTableRowCount);
                        dr[newExtratextIdColumnName] = texteTableRowCount;
                        texteTableRowCount++;
                    }
                }
            }
            #endregion

            #region //Schlusstext
            var schlusstextDbText = dr["Schlusstext"].ToString();

            if (!string.IsNullOrWhiteSpace(schlusstextDbText))
            {
                if (pTexteTable.TryGetValue(schlusstextDbText, out var texteId4))
                {
                    dr[newSchlusstextIdColumnName] = texteId4;
                }
                else if (existsInDokTexteDictSchlusstext.TryGetValue(schlusstextDbText, out var schlusstextStatus))
                {
                    //true = leer   false = etwas gefüllt
                }
                else
                {
                    var schlusstextBool = TexteDal.TextIsNullOrWhitespace(schlusstextDbText, document);
                    existsInDokTexteDictSchlusstext.Add(schlusstextDbText, schlusstextBool);

                    if (!schlusstextBool)
                    {
                        pTexteTable.Add(schlusstextDbText, texteTableRowCount);
                        dr[newSchlusstextIdColumnName] = texteTableRowCount;
                        texteTableRowCount++;
                    }
                }
            }
            #endregion


            // An unknown or malformed KundeID leaves the new customer link empty.
            if (Guid.TryParse(dr[oldKundenIdColumnName]?.ToString(), out var kundeGuid))
            {
                if (pKundeIds.TryGetValue(kundeGuid, out var newKundeID))
                {
                    dr[newKundeIdColumnName] = newKundeID;
                }
            }

            var ustBefTxt = (string) null;
            // When the old table has no UstCode column, IndexOf returns -1 and the document gets
            // an empty UstBefreiungText.
            if (pDt.Columns.IndexOf(ustCodeName) != -1)
            {
                ustBefTxt = dr[ustCodeName].ToString();
            }
            if (string.IsNullOrWhiteSpace(ustBefTxt))
            {
                dr[ustBefreiungTextName] = null;
            }
            else
            {
                dr[ustBefreiungTextName] = ustBefTxt; //Aus Kunden wird die Befreiung übertrag, um sie auf den Dokumenten noch verfügbar zu machen
            }

            /// Die alten Felder Feld7 und Feld8 in der Kundentabelle genutzt
            dr[kundeFeld8ColName] = null;

            dr[kundeFeld7ColName] = null; //Dadurch wird verhindert, dass sie bei der Übertragung zufällig genutzt werden können und es zu Fehlern kommt

            // The GUID is mapped before the ID is set, and both use the same rowCount, so document
            // n gets ID n. Guid.Parse or a duplicate GUID throws and aborts the table.
            var guid = Guid.Parse(dr[oldIdColumnName].ToString());
            pDokumentIds.Add(guid, rowCount);
            dr[newIdColumnName] = rowCount++;
        }

        pDt.Columns.Remove(oldIdColumnName);
        pDt.Columns[newIdColumnName].ColumnName = oldIdColumnName;

        // KundeID now holds the integer customer ID under its old name.
        pDt.Columns.Remove(oldKundenIdColumnName);
        pDt.Columns[newKundeIdColumnName].ColumnName = oldKundenIdColumnName;

        // UstCode is removed only if it exists. Its value now lives in UstBefreiungText, and
        // HandleColumnMappings skips it.
        if (pDt.Columns.IndexOf(ustCodeName) != -1)
        {
            pDt.Columns.Remove(ustCodeName);
        }
    }

    /// <summary>
    /// Die ID-Platzhalter werden übertragen, ebenso die Id-Platzhalter (z.Bsp Fliesstext-Id)
    /// </summary>
    static void MakeDokTexte(DataTable pDt, Dictionary<string, int> pTexteTable)
    {
        //ID Platzhalter werden erstellt
        var idColumnName = "ID";
        var newIdColumnName = "NewID";
        // Renumbers document texts, drops rows of type 99, and gives each distinct Text an ID in
        // TexteTable that is written as RtfTextID.
        pDt.Columns.Add(newIdColumnName, typeof(int));

        var rtfTextIdColumnName = "RtfTextID";
        pDt.Columns.Add(rtfTextIdColumnName, typeof(int));

        var rowCount = 1;
        // Texte numbering starts at 1 here. This relies on the map being empty when DokTexte is
        // processed, since no earlier table adds texts.
        var texteTableRowCount = 1;
        List<DataRow> deleteList = new List<DataRow>();
        foreach (DataRow dr in pDt.Rows)
        {
            var dokTyp = dr["DokumentTyp"].ToInteger();
            // Type 99 rows are removed after the loop and get no ID. rowCount advances only for
            // kept rows, so the IDs stay consecutive.
            if (dokTyp == 99)
            {
                deleteList.Add(dr);
            }
            else
            {
                //RtfText-ID wird für die Zuordnung der ID auf den alten freien Text genutzt
                string ddtext = dr["Text"].ToString();   
                // Unlike in MakeDok, every text gets an ID here, blank ones included. Duplicate
                // texts share one ID.
                if (pTexteTable.TryGetValue(ddtext, out var dokTexteId))
                {
                    dr[rtfTextIdColumnName] = dokTexteId;
                }
                else
                {
                    pTexteTable.Add(ddtext, texteTableRowCount);
                    dr[rtfTextIdColumnName] = texteTableRowCount;
                    texteTableRowCount++;
                }

                dr[newIdColumnName] = rowCount++;
            }
        }

        //Einträge werden gelöscht
        pDt.Columns.Remove(idColumnName);
        pDt.Columns[newIdColumnName].ColumnName = idColumnName;

        foreach (var dr in deleteList)
        {
            pDt.Rows.Remove(dr);
        }

        // Commits the removals and edits, so only the kept rows are written.
        pDt.AcceptChanges();
    }

    /// <summary>
    /// Einzelne IDs + Links werden angepasst
    /// </summary>
    /// <param name="pDt"></param>
    /// <param name="pProdukteIdsDict"></param>
    /// <param name="pKundeIdsDict"></param>
    static void MakeProduktKunde(DataTable pDt, Dictionary<Guid, int> pProdukteIdsDict, Dictionary<Guid, int> pKundeIdDict)
    {
        // Replaces both GUID links of the product-supplier table with integer IDs, where
        // Lieferanten_ID points at the customer map. Both columns go through Guid.Parse, so an
        // empty or malformed link aborts the table. If either GUID is missing from its map, both
        // new columns stay empty for that row.
        var deleteIdColInNew  = "NewProdID";
        var deleteIdColInNew2 = "NewKundeID";
        pDt.Columns.Add(deleteIdColInNew, typeof(int));
        pDt.Columns.Add(deleteIdColInNew2, typeof(int));


        var lieferantenId = "Lieferanten_ID"; //Leitet zu Kunden-ID
        var produkteId    = "Produkte_ID"; //Leitet zu Produkte-ID
        foreach (DataRow dr in pDt.Rows)
        {
            var produkteGuid = Guid.Parse(dr[produkteId].ToString());
            var lieferantenGuid = Guid.Parse(dr[lieferantenId].ToString());

            if(pProdukteIdsDict.TryGetValue(produkteGuid,out var newProdID) && pKundeIdDict.TryGetValue(lieferantenGuid,out var newKundeID))
            {
                dr[deleteIdColInNew]  = newProdID;
                dr[deleteIdColInNew2] = newKundeID;
            }
        }

        //Einträge werden gelöscht
        pDt.Columns.Remove(lieferantenId);
        pDt.Columns.Remove(produkteId);

        //Spalten werden umbenannt
        pDt.Columns[deleteIdColInNew].ColumnName = produkteId;
        // The integer columns take the old names, so the mapping by name writes them to
        // Produkte_ID and Lieferanten_ID.
        pDt.Columns[deleteIdColInNew2].ColumnName = lieferantenId;
    }

    /// <summary>
    /// Links für Ids +Id wird angepasst
    /// </summary>
    /// <param name="vDt"></param>
    /// <param name="pIdsDict"></param>
    static void MakeProdukte(DataTable vDt, Dictionary<Guid, int> pIdsDict)
    {
        //ID Platzhalter werden erstellt
        var newIdColumnName = "NewID";
        // Numbers the products 1, 2, 3 and so on in read order and records each old GUID in the
        // map. Duplicate or malformed GUIDs throw and abort the table.
        vDt.Columns.Add(newIdColumnName, typeof(int));
        var oldIdColumnName = "ID";

        //Zählschleife, um einfache Fortlaufende zahlen zu verwenden
        var rowCount = 1;
        foreach (DataRow dr in vDt.Rows)
        {
            dr[newIdColumnName] = rowCount;
            var guid = Guid.Parse(dr[oldIdColumnName].ToString());
            // Example: the fifth product read gets ID 5, and later links to its GUID resolve to 5.
            pIdsDict.Add(guid, rowCount++);
        }

        //Einträge werden gelöscht
        vDt.Columns.Remove(oldIdColumnName);

        vDt.Columns[newIdColumnName].ColumnName = oldIdColumnName;
    }

    /// <summary>
    /// Builds the bulk-copy mapping from the old table's column list. Columns that the Make methods
    /// added are mapped first by name, because they are not in that list. Old columns replaced by
    /// IDs are skipped, and the rest are mapped by name with a few spellings adjusted to match.
    /// Because mappings now exist, SqlBulkCopy writes only these columns.
    /// </summary>
    static void HandleColumnMappings(SqlCeConnection pCe, string pTableName, SqlBulkCopy pBulkCopy)
    {
        string tableColumnsQuery = $"SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.Columns WHERE (TABLE_NAME = '{pTableName}')";

        var columnsTableCommand = pCe.CreateCommand();
        columnsTableCommand.CommandText = tableColumnsQuery;
        // The reader opens first but is read only after the explicit mappings have been added.
        var columnsReader = columnsTableCommand.ExecuteReader();

        if (pTableName == "Anlagenbuchhaltung")
        {
            var idCol = "ID";
            pBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(idCol, idCol));
        }

        if(pTableName == "DokTexte")
        {
            var rtfTextIdColName = "RtfTextID";
            pBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(rtfTextIdColName, rtfTextIdColName));
        }

        if (pTableName == "Dokumente")
        {
            var hauptText = "HaupttextID";
            pBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(hauptText, hauptText));

            var kopfText = "KopftextID";
            pBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(kopfText, kopfText));
            
            var extraText = "ExtratextID";
            pBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(extraText, extraText));
            
            var schlussText = "SchlusstextID";
            pBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(schlussText, schlussText));
            
            var ustBefNachr = "UstBefreiungText";
            pBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(ustBefNachr, ustBefNachr));
        }

        if (pTableName == "Buchungen" || pTableName == "Wiederholungen")
        {
            var dokId = "DokumentID";
            pBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dokId, dokId));
        }

        if (pTableName == "Positionen")
        {
            var rtfTextIdColName = "RtfTextID";
            pBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(rtfTextIdColName, rtfTextIdColName));
        }

        if (pTableName == "Kunden")
        {
            var dsgvoNachr = "DSGVO";
            pBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dsgvoNachr, dsgvoNachr));
            
            var ustBefNachr = "UstBefreiungText";
            pBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(ustBefNachr, ustBefNachr));
        }

        while (columnsReader.Read())
        {
            var getCols = true;
            
            var column = columnsReader.GetString(0);
            
            // Anlagenbuchhaltung's old Id column no longer exists in the DataTable. Its
            // replacement ID was mapped above.
            if (pTableName == "Anlagenbuchhaltung" && column == "Id")
            {
                getCols = false;
            }

            // Produkte's RtfText is not written to the new database.
            if (pTableName == "Produkte" && column == "RtfText")
            {
                getCols = false;
            }

            // The text and status of DokTexte are not written. The text now lives in Texte and is
            // reached through RtfTextID.
            if (pTableName == "DokTexte")
            {
                if(column == "Text" || column == "Status")
                {
                    getCols = false;
                }
            }
            
            if (pTableName == "Dokumente")
            {
                // These document columns are not written. Their content was moved into the text
                // IDs and UstBefreiungText.
                if (column == "Haupttext" || column == "Kopftext" || column == "Extratext" || column == "Schlusstext" || column == "UstCode")
                {
                    getCols = false;
                }
            }

            if(pTableName == "Buchungen" || pTableName == "Wiederholungen")
            {
                // The GUID link is replaced by the integer DokumentID, which was mapped above.
                if(column == "Dokument_ID")
                {
                    getCols = false;
                }
            }
            
            if (pTableName == "Positionen")
            {
                // The lowercase spelling is normalized first, so a single check excludes both
                // spellings. RtfText and ZeiterfassungID are not written.
                if(column == "zeiterfassungid")
                {
                    column = "ZeiterfassungID";
                }

                if (column == "RtfText" || column == "ZeiterfassungID")
                {
                    getCols = false;
                }
            }

            // The DataTable's key is named ID after MakeUserPassData, so an old Id source is
            // renamed to match it.
            if(pTableName == "UserPassData" && column == "Id")
            {
                column = "ID";
            }

            if (pTableName == "LicenseKeys")
            {
                // Lowercase names from the old schema are changed to the spelling that
                // MakeLicenseKeys gave its columns.
                if (column == "id")
                {
                    column = "ID";
                }
                if (column == "produktid")
                {
                    column = "ProduktID";
                }
                if (column == "positionid")
                {
                    column = "PositionID";
                }
            }

            // source names the DataTable column and result names the destination column. The cases
            // below change only letter case and apply to any table that has such a column.
            var source = column;
            var result = column;

            if (column == "nettoabschlagtext1")
            {
                result = "NettoAbSchlagText1";
            }
            else if (column == "nettoabschlagbetrag")
            {
                result = "NettoAbschlagBetrag";
            }
            else if (column == "ZFZahlungTyp")
            {
                result = "ZfZahlungTyp";
            }
            else if (column == "licensekey")
            {
                result = "LicenseKey";
            }

            // A mapping is created for every column but added only when the checks above did not
            // exclude it.
            var mapping = new SqlBulkCopyColumnMapping(source, result);

            if (getCols)
            {
                pBulkCopy.ColumnMappings.Add(mapping);
            }
       
        }

        // The schema reader and its command are released before the bulk copy starts writing.
        columnsReader.Close();
        columnsTableCommand.Dispose();
    }

    /// <summary>
    /// Every status line goes through DatabaseConverterCommon. No call in this class passes a
    /// percentage, so progress moves only through the increase steps.
    /// </summary>
    public static void ReportProgress(string pFormat, decimal? pPercentage = null)
    {
        DatabaseConverterCommon.UpdateStatusAndPercentage(pFormat, pPercentage);
    }
    
    public static void ReportProgressException(Exception ex = null, string callingPlace = null)
    {
        DatabaseConverterCommon.ReportProgressExceptionSelteFen(ex,callingPlace);
    }

    private static void OnCeToSqlRowsCopied(object pSender, SqlRowsCopiedEventArgs pE)
    {
        // Runs every 100 rows during WriteToServer. RowsCopied counts the rows copied so far for
        // the current table, and _tableName supplies the name that the event lacks.
        ReportProgress(string.Format(Helpers.ToStringWithNewLine(AppSettings.Table1RNCopied0RecordsSoFar), pE.RowsCopied, _tableName));
    }
    
    #endregion
}
