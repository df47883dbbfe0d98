/*
 * Loads a set of Datanorm catalog files when the page opens, sorts the parsed records by kind into
 * per-page lists, applies price records to the main records, and shows the counts and the main
 * records. Pressing start runs a BackgroundWorker that first builds a DataTable of new products
 * from the Neuanlage records, joined with their second main record, goods group, dimension and
 * text records. It bulk-inserts that table and advances the stored product number, then updates
 * existing products matched by Artikelnummer from the Änderung records. Progress and messages
 * travel from the worker as ImportExportStatus objects to the UI handler, which fills the progress
 * bar and prepends lines to the output box. The lists are written only by InitPage and read by the
 * worker, so parsing must finish before an import starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Datanorm;
using SelteFen.Datanorm.Enum;
using SelteFen.Datanorm.Satz;
using SelteFen.Import.Localization;
using SelteFen.Konfig;
using ErikEJ.SqlCe;


namespace SelteFen.Import
{
    /// <summary>
    /// Interaktionslogik für DatanormImportPage.xaml
    /// </summary>
    public partial class DatanormImportPage
    {
        private enum ProduktPriceImportType
        {
            Brutto,
            Netto,
            Standard,
            Einkaufspreis
        }

        /// <summary>
        /// Wizard settings; InitPage acts only on the Datanorm source and its FilePath. The field
        /// stays null when the constructor gets null, and InitPage then parses nothing.
        /// </summary>
        private readonly WizardParameters _parameters;


        /// <summary>
        /// The worker events are hooked here once. The field initializer of _worker has already run
        /// when this body executes, and repeated imports reuse the same worker and handlers.
        /// </summary>
        public DatanormImportPage(WizardParameters pParameters)
        {
            Title = SelteFen.Import.Localization.ImportPagesResource.ImportWizard;
            InitializeComponent();
            if (pParameters != null) _parameters = pParameters;
            _worker.DoWork += WorkerOnDoWork;
            _worker.ProgressChanged += WorkerOnProgressChanged;
            _worker.RunWorkerCompleted += WorkerOnRunWorkerCompleted;
        }

        /// <summary>
        /// Cancellation is cooperative: CancelAsync only sets CancellationPending, and the import
        /// loops check it before each record.
        /// </summary>
        readonly BackgroundWorker _worker = new BackgroundWorker
        {
            WorkerReportsProgress = true,
            WorkerSupportsCancellation = true
        };

        /// <summary>
        /// Number of joined new-product rows. It is set before the insert loop and serves as the
        /// total for the bulk-copy progress callbacks, whose event arguments carry only the rows
        /// copied so far.
        /// </summary>
        private int _anzahlNeuanlage;

        /// <summary>
        /// Record lists filled by InitPage and read on the worker thread. The main records are
        /// split by Verarbeitung into new, changed and deleted.
        /// </summary>
        List<DataNormHauptSatz1> _neuanlageSätze = new List<DataNormHauptSatz1>();
        List<DataNormWarengruppeSatz> _warenGruppe = new List<DataNormWarengruppeSatz>();
        List<DataNormHauptSatz1> _änderungsSätze = new List<DataNormHauptSatz1>();
        List<DataNormHauptSatz1> _löschungSätze = new List<DataNormHauptSatz1>();
        List<DataNormHauptSatz2> _hauptsätze2 = new List<DataNormHauptSatz2>();
        List<DataNormPreisSatz> _preisSatz = new List<DataNormPreisSatz>();
        private List<DataNormTextSatz> _textSatz = new List<DataNormTextSatz>();
        List<DataNormDimensionsSatz> _dimensionsSätze = new List<DataNormDimensionsSatz>();

        /// <summary>
        /// Runs on a thread-pool thread, inserting before updating. Each phase catches its own
        /// exceptions, so a failed insert still lets the update run. A cancel inside the insert
        /// leaves CancellationPending set, so the update stops at its first record, but only after
        /// it has built its join.
        /// </summary>
        private void WorkerOnDoWork(object? pSender, DoWorkEventArgs pE)
        {
            try
            {
                // The value passed to RunWorkerAsync in BtnStartImportClick.
                var vPriceImportType = (ProduktPriceImportType)pE.Argument;

                InsertNeuanlage(pE, vPriceImportType);
                UpdateÄnderungen(pE);

                // Both counts are set to 0, so this message passes the null check in
                // WorkerOnProgressChanged and also rewrites the counter line.
                _worker.ReportProgress(0,
                    new ImportExportStatus
                    {
                        Aktueller = 0,
                        Anzahl = 0,
                        Text = ImportPagesResource.DatenWerdenNeuGeladen
                    });
            }
            catch (Exception vException)
            {
                // Exceptions end here, so the completion handler gets no Error from this method.
                Common.HandleException(vException);
            }
        }


        /// <summary>
        /// Builds one DataTable row per joined new record, then writes the whole table in one bulk
        /// insert. The product number setting is saved only after that insert returns, so a cancel
        /// or an exception leaves the stored counter unchanged.
        /// </summary>
        private void InsertNeuanlage(DoWorkEventArgs pE,
            ProduktPriceImportType pPriceImportType)
        {
            try
            {
                _worker.ReportProgress(0,
                    new ImportExportStatus
                    {
                        Text = ImportPagesResource.ImportNeuanlageGestartet
                    });

                var table = MakeDataTable();

                var importDatum = DateTime.Now;

                // Reloads the settings first, then takes Produktnummer as the first number to hand
                // out.
                AppData.ReloadEinstellungen();
                int nummerStartWert = AppSettings.Produktnummer;

                var vDataNormJoined = JoinAllDatanorm();

                // Text records for new entries, grouped by Langtextnummer and passed to the
                // dimension text builder for every row.
                var textSatzDict = _textSatz
                    .Where(x => x.Verarbeitung == DataNormVerarbeitung.Neuanlage)
                    .GroupBy(x => x.Langtextnummer)
                    .ToDictionary(x => x.Key, y => y.ToList());

                // The joined list can hold more rows than there are new records: an article with
                // two matching second main records yields two rows and so two products.
                _anzahlNeuanlage = vDataNormJoined.Count;

                for (int i = 0; i
                     < vDataNormJoined.Count; i++)
                {
                    // Checked before every record. Until the bulk insert below, nothing has been
                    // written to the database.
                    if (_worker.CancellationPending)
                    {
                        pE.Cancel = true;
                        return;
                    }

                    var item = vDataNormJoined[i];
                    var datarow = table.NewRow();
                    // Post-increment: with Produktnummer 5000 and three rows, the rows get 5000,
                    // 5001 and 5002, and the variable ends at 5003, which is saved later as the
                    // next number.
                    datarow["Nummer"] = nummerStartWert++;

                    datarow["Artikelnummer"] = item.HauptSatz1.ArtikelNummer;
                    datarow["Gesperrt"] = false;
                    // Always joins the two lines with a space, even when the second short text
                    // line is empty.
                    datarow["Name"] = item.HauptSatz1.Kurztextzeile1 + " " + item.HauptSatz1.Kurztextzeile2;
                    datarow["Einheit"] = item.HauptSatz1.Mengeneinheit;

                    // Turns a price quoted per 10, 100 or 1000 units into a per-unit price. Any
                    // other price unit keeps divisor 1. Example: 1200 per 100 becomes 12.
                    var divisor = 1;
                    if (item.HauptSatz1.Preiseinheit == DataNormMengenEinheit.Per10)
                        divisor = 10;
                    else if (item.HauptSatz1.Preiseinheit == DataNormMengenEinheit.Per100)
                        divisor = 100;
                    else if (item.HauptSatz1.Preiseinheit == DataNormMengenEinheit.Per1000)
                        divisor = 1000;

                    // The divided values are written back onto HauptSatz1 itself, not only into
                    // the row.
                    item.HauptSatz1.Preis = item.HauptSatz1.Preis / divisor;
                    item.HauptSatz1.Einkaufspreis = item.HauptSatz1.Einkaufspreis / divisor;

                    datarow["Einkaufspreis"] = item.HauptSatz1.Einkaufspreis;
                    datarow["Nettopreis"] = item.HauptSatz1.Preis;

                    // Without a matching goods group the Kategorie cell stays DBNull.
                    if (item.WarengruppeSatz != null)
                        datarow["Kategorie"] =
                            DataNormWarengruppeSatz.MakeKategorieTextFromWarengruppe(item.WarengruppeSatz);

                    // All rows of one run share one timestamp. Registerdatum keeps only its date
                    // part, while LastDateChanged keeps the time as well.
                    datarow["Registerdatum"] = importDatum.Date;
                    datarow["Ust"] = AppSettings.StandardUst;
                    datarow["Barcode"] = item.HauptSatz2?.EAN!;
                    datarow["ASIN"] = item.HauptSatz2?.Matchcode!;
                    // The description starts with the dimension text; long texts are appended to
                    // it below.
                    datarow["Beschreibung"] =
                        DataNormDimensionsSatz.MakeDimensionTextFromDimensionAndDimText(item.DimensionsSatze,
                            textSatzDict);
                    // TextSatze holds every text record with a matching Langtextnummer, of any
                    // Verarbeitung. They are split here into new lines and change lines, each
                    // sorted by Zeilennummer.
                    if (item.TextSatze.Any())
                    {
                        var einfügenTextSatz = new List<TextSatzHelper>();
                        var ergänzungsTextSatz = new List<TextSatzHelper>();

                        einfügenTextSatz.AddRange(item.TextSatze.Where(x =>
                                x.Verarbeitung == DataNormVerarbeitung.Neuanlage)
                            .SelectMany(DataNormTextSatz.MakeTextSatzHelperObject)
                            .OrderBy(x => x.Zeilennummer));

                        ergänzungsTextSatz.AddRange(item.TextSatze
                            .Where(x => x.Verarbeitung == DataNormVerarbeitung.Änderung)
                            .SelectMany(DataNormTextSatz.MakeTextSatzHelperObject)
                            .OrderBy(x => x.Zeilennummer));

                        string bearbeiteteBeschreibung;

                        // A line break is added only when there is dimension text. A DBNull cell
                        // reads as null through "as string" and so counts as empty.
                        if (!string.IsNullOrWhiteSpace(datarow["Beschreibung"] as string))
                        {
                            datarow["Beschreibung"] += Environment.NewLine;
                        }

                        // When change lines exist they replace the new lines entirely. With three
                        // Neuanlage lines and one Änderung line, only the Änderung line is merged
                        // into the description.
                        bearbeiteteBeschreibung = DataNormTextSatz.MakeDataNormMergeTexte(einfügenTextSatz);
                        if (ergänzungsTextSatz.Any())
                        {
                            bearbeiteteBeschreibung = DataNormTextSatz.MakeDataNormMergeTexte(ergänzungsTextSatz);
                        }

                        // This is object-plus-string concatenation. A DBNull cell contributes
                        // nothing, since DBNull converts to an empty string, so the result is just
                        // the merged text.
                        datarow["Beschreibung"] += bearbeiteteBeschreibung;
                    }

                    datarow["Gesperrt"] = false;
                    // IstLohn is the only column that rejects DBNull, so it must be set on every
                    // row before Rows.Add.
                    datarow["IstLohn"] = false;
                    datarow["LastDateChanged"] = importDatum;
                    table.Rows.Add(datarow);

                    var vImportExportStatus = new ImportExportStatus
                    {
                        Aktueller = i + 1,
                        Anzahl = _anzahlNeuanlage
                    };

                    // Reports only every thousandth record, at i = 0, 1000, 2000 and so on. With
                    // 2500 rows the counter shows 1, 1001 and 2001 before the bulk-copy callbacks
                    // take over. The percentage argument is not read by WorkerOnProgressChanged,
                    // which computes the bar from the counts.
                    if (i % 1000 == 0)
                    {
                        _worker.ReportProgress(10, vImportExportStatus);
                        // Briefly yields the worker thread after each report.
                        Thread.Sleep(1);
                    }
                }

                // A cancel requested during the last records is caught here, before any database
                // write.
                if (_worker.CancellationPending)
                {
                    pE.Cancel = true;
                    return;
                }

                // Hands the worker and both row-copied callbacks to ProduktDal. Which callback
                // fires depends on the database that ProduktDal writes to.
                ProduktDal.BulkInsertProdukte(table, _worker, OnSqlToCeRowsCopied, OnSqlRowsCopied);

                var vImportExportStatusFinish = new ImportExportStatus
                {
                    Aktueller = _anzahlNeuanlage,
                    Anzahl = _anzahlNeuanlage
                };

                _worker.ReportProgress(100, vImportExportStatusFinish);
                Thread.Sleep(1);

                // Stored only after the bulk insert returned without an exception, so the next
                // import continues after the last number used.
                AppSettings.Produktnummer = nummerStartWert;
                AppSettings.Save(null, true);
                _worker.ReportProgress(100,
                    new ImportExportStatus
                    {
                        Text = ImportPagesResource.ImportNeuanlageBeendet
                    });
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
        }

        /// <summary>
        /// Builds the joined records from the new records by default, or from the change records
        /// when called with false. Each step is an in-memory left outer join over the parsed lists,
        /// so main records without partners keep null or empty values instead of being dropped.
        /// </summary>
        private List<DataNormJoined> JoinAllDatanorm(bool pNeedNeuanlageSätze = true)
        {
            var groupByHauptsatze2L = new List<DataNormHauptSatz1HauptSatz2>();
            if (pNeedNeuanlageSätze)
            {
                // GroupJoin plus SelectMany over DefaultIfEmpty gives one output per matching
                // second main record by ArtikelNummer. An article with no match gets one output
                // with HauptSatz2 null.
                groupByHauptsatze2L = _neuanlageSätze.GroupJoin(_hauptsätze2, vX => vX.ArtikelNummer,
                        vY => vY.ArtikelNummer,
                        (vX, vGg) => new { vX, vGg }
                    )
                    .SelectMany(a => a.vGg.DefaultIfEmpty(), (a, vG) => new DataNormHauptSatz1HauptSatz2
                    {
                        HauptSatz1 = a.vX,
                        HauptSatz2 = vG
                    }).ToList();
            }
            else
            {
                groupByHauptsatze2L = _änderungsSätze.GroupJoin(_hauptsätze2, vX => vX.ArtikelNummer,
                        vY => vY.ArtikelNummer,
                        (vX, vGg) => new { vX, vGg }
                    )
                    .SelectMany(a => a.vGg.DefaultIfEmpty(), (a, vG) => new DataNormHauptSatz1HauptSatz2
                    {
                        HauptSatz1 = a.vX,
                        HauptSatz2 = vG
                    }).ToList();
            }


            // Matches goods groups on the pair of main group and group. The group comes from the
            // second main record, so when that record is missing only goods group records with a
            // null Warengruppe can match. Anonymous types compare by property values.
            var vLeftJoin = groupByHauptsatze2L.GroupJoin(_warenGruppe,
                    vX => new
                    {
                        Hauptwarengruppe = vX.HauptSatz1.Hauptwarengruppe,
                        Warengruppe = vX.HauptSatz2?.Warengruppe
                    },
                    vZ => new
                    {
                        Hauptwarengruppe = vZ.Hauptwarengruppe,
                        Warengruppe = vZ.Warengruppe
                    },
                    (vX, vMerge2) => new
                    {
                        satz1 = vX.HauptSatz1,
                        satz2 = vX.HauptSatz2,
                        warengruppe = vMerge2
                    }
                )
                .SelectMany(a => a.warengruppe.DefaultIfEmpty(), (a, vXx) => new
                {
                    satz1 = a.satz1,
                    satz2 = a.satz2,
                    warengruppe = a.warengruppe.FirstOrDefault()
                }).ToList();

            // All dimension records of an article are gathered into one list without flattening,
            // so this step keeps one row per input.
            var vLeftJoin2 = vLeftJoin.GroupJoin(_dimensionsSätze,
                    vX => vX.satz1.ArtikelNummer,
                    vDim => vDim.ArtikelNummer,
                    (vX, vMerge) => new
                    {
                        satz1 = vX.satz1,
                        satz2 = vX.satz2,
                        warengruppe = vX.warengruppe,
                        dimensionen = vMerge
                    }
                ).ToList();

            // Texts are matched by the record's LangtextbausteinNummer, not by article number, so
            // several articles can share one text. All Verarbeitung kinds are kept here; callers
            // filter them.
            var vLeftJoin3 = vLeftJoin2.GroupJoin(_textSatz,
                vX => vX.satz1.LangtextbausteinNummer,
                vText => vText.Langtextnummer,
                (vX, vTextSatze) => new DataNormJoined
                {
                    HauptSatz1 = vX.satz1,
                    HauptSatz2 = vX.satz2,
                    WarengruppeSatz = vX.warengruppe,
                    DimensionsSatze = vX.dimensionen.ToList(),
                    TextSatze = vTextSatze.ToList()
                }
            ).ToList();
            return vLeftJoin3;
        }

        /// <summary>
        /// Bulk-copy progress on the SQL CE path: RowsCopied is shown against the joined row count.
        /// </summary>
        private void OnSqlToCeRowsCopied(object pSender, SqlCeRowsCopiedEventArgs pE)
        {
            _worker.ReportProgress(50,
                new ImportExportStatus
                {
                    Anzahl = _anzahlNeuanlage,
                    Aktueller = pE.RowsCopied
                });
        }

        /// <summary>
        /// The same progress report on the SqlClient path, through SqlBulkCopy.
        /// </summary>
        private void OnSqlRowsCopied(object pSender, SqlRowsCopiedEventArgs pE)
        {
            _worker.ReportProgress(50,
                new ImportExportStatus
                {
                    Anzahl = _anzahlNeuanlage,
                    Aktueller = pE.RowsCopied
                });
        }

        /// <summary>
        /// Applies change records to products that already exist. Only change records whose
        /// ArtikelNummer equals an existing product's Artikelnummer take part; the inner join
        /// leaves the rest out. Each matched product takes its name, unit, prices, category and
        /// description from the record and is saved through ProduktDal.Update.
        /// </summary>
        private void UpdateÄnderungen(DoWorkEventArgs pE)
        {
            var vProgressMax = 100;
            try
            {
                Common.DbgTimerStart("Start UpdateÄnderungen");
                _worker.ReportProgress(0,
                    new ImportExportStatus
                    {
                        Text = ImportPagesResource.ImportÄnderungenGestartet
                    });

                var vDatanorms = JoinAllDatanorm(false);
                // Inner join against all products from ProduktDataAccess.GetAll. Because the
                // insert phase runs first, this product list is read after the new rows have been
                // written. Two products that share an Artikelnummer both appear and are both
                // updated.
                var vProduktJoin = (from vDataNormJoined in vDatanorms
                    join vProd in ProduktDataAccess.GetAll() on vDataNormJoined.HauptSatz1.ArtikelNummer equals
                        vProd.Artikelnummer
                    select new
                    {
                        Satz = vDataNormJoined.HauptSatz1,
                        Prod = vProd,
                        Warengruppe = vDataNormJoined.WarengruppeSatz,
                        Textsatz = vDataNormJoined.TextSatze?.Where(x => x.Verarbeitung == DataNormVerarbeitung.Änderung),
                        Dimensionen = vDataNormJoined.DimensionsSatze
                    }).ToList();

                var vDatanormCount = vProduktJoin.Count;

                // Change texts by Langtextnummer, handed to the dimension text builder.
                var textSatzDict = _textSatz
                    .Where(x => x.Verarbeitung == DataNormVerarbeitung.Änderung)
                    .GroupBy(x => x.Langtextnummer)
                    .ToDictionary(x => x.Key, y => y.ToList());

                for (int i = 0; i < vDatanormCount; i++)
                {
                    if (_worker.CancellationPending)
                    {
                        pE.Cancel = true;
                        return;
                    }

                    var item = vProduktJoin[i];

                    var vDatanormSatz = item.Satz;
                    // Runs the Where filter from the join once for each record.
                    var vTextSatz = item.Textsatz.ToList();
                    var vProdukt = item.Prod;

                    if (vProdukt != null)
                    {
                        vProdukt.Name = vDatanormSatz.Kurztextzeile1 + " " + vDatanormSatz.Kurztextzeile2;
                        vProdukt.Einheit = vDatanormSatz.Mengeneinheit;
                        vProdukt.Nettopreis = vDatanormSatz.Preis;

                        // Kategorie keeps its stored value when no goods group matched.
                        if (item.Warengruppe != null)
                            vProdukt.Kategorie =
                                DataNormWarengruppeSatz.MakeKategorieTextFromWarengruppe(item.Warengruppe);

                        vProdukt.Einkaufspreis = vDatanormSatz.Einkaufspreis;
                        // The stored description is replaced by the dimension text. Change texts
                        // are appended directly after it, with no line break.
                        vProdukt.Beschreibung =
                            DataNormDimensionsSatz.MakeDimensionTextFromDimensionAndDimText(item.Dimensionen,
                                textSatzDict);
                        if (vTextSatz.Any())
                        {
                            var ergänzungsTextSatz = new List<TextSatzHelper>();
                            ergänzungsTextSatz.AddRange(vTextSatz.SelectMany(DataNormTextSatz.MakeTextSatzHelperObject)
                                .OrderBy(x => x.Zeilennummer));
                            vProdukt.Beschreibung += DataNormTextSatz.MakeDataNormMergeTexte(ergänzungsTextSatz);
                        }

                        ProduktDal.Update(vProdukt);
                    }

                    // Reports after every record. Aktueller is the zero-based index, so the
                    // counter reads 0 for the first record and count minus 1 for the last.
                    _worker.ReportProgress((int)
                    (
                        Helpers
                            .Divide(i, vDatanormCount, 0)
                        * vProgressMax),
                        new ImportExportStatus
                        {
                            Aktueller = i,
                            Anzahl = vDatanormCount
                        });
                }

                // The final report sets Aktueller to the count, so the counter reads, for example,
                // 200 von 200.
                _worker.ReportProgress((int)
                (
                    Helpers
                        .Divide(vDatanormCount, vDatanormCount, 0)
                    * vProgressMax),
                    new ImportExportStatus
                    {
                        Aktueller = vDatanormCount,
                        Anzahl = vDatanormCount
                    });

                Common.DbgTimerStart("End UpdateÄnderungen");
                _worker.ReportProgress(100,
                    new ImportExportStatus
                    {
                        Text = ImportPagesResource.ImportÄnderungenBeendet
                    });
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns. It reloads all application data on a pool
        /// thread, notifies bindings and closes the window. The inner catch runs only if the
        /// reload, the notification or the close throws; it then resets the button text and either
        /// writes the cancel message or closes the window. The wait cursor set by the start click
        /// stays until the finally below.
        /// </summary>
        private async void WorkerOnRunWorkerCompleted(object? pSender,
            RunWorkerCompletedEventArgs pRunWorkerCompletedEventArgs)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                try
                {
                    await Task.Run(() =>
                    {
                        AppData.FillAllData();
                    });

                    AppData.NotifyStaticPropertyChanged();

                    CloseWindow();
                }
                catch (Exception)
                {
                    AppData.NotifyStaticPropertyChanged();
                    tbBtnStartImportText.Text = ImportPagesResource.ImportStarten2;

                    if (pRunWorkerCompletedEventArgs.Cancelled)
                        WriteOutputText(AppDataSettings.Localization.AppSettings.ImportAbgebrochen);
                    else
                        CloseWindow();
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Runs on the UI thread. Only ImportExportStatus states are used, and one state can carry
        /// both counts and text. Counts set the bar to the Helpers.Divide result times 100 and
        /// rewrite the counter line. Text is logged.
        /// </summary>
        private void WorkerOnProgressChanged(object? pSender, ProgressChangedEventArgs pE)
        {
            var zeroDivisorResult = 1;
            if (pE.UserState is ImportExportStatus vStatus)
            {
                if (vStatus.Aktueller != null && vStatus.Anzahl != null)
                {
                    pBDownloadStatus.Value =
                        Convert.ToDouble(Helpers.Divide(vStatus.Aktueller, vStatus.Anzahl, zeroDivisorResult)) *
                        100.0;

                    tbProgressInfo.Text =
                        $"{vStatus.Aktueller} von {vStatus.Anzahl} Datensätze wurden verarbeitet.";
                }

                if (vStatus.Text != null)
                {
                    WriteOutputText(vStatus.Text);
                }
            }
        }

        /// <summary>
        /// Parsing runs in InitPage on the UI thread while the page loads. The cursor is cleared
        /// afterwards, after InitPage has already restored its saved one.
        /// </summary>
        private void PageLoaded(object? pSender, RoutedEventArgs pE)
        {
            try
            {
                InitPage();

                Mouse.OverrideCursor = null;
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
        }

        /// <summary>
        /// StartImport 
        /// </summary>
        private void BtnStartImportClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                // This method never clears the wait cursor; the completion handler's finally
                // resets it when the run ends.
                Mouse.OverrideCursor = Cursors.Wait;

                // The same button starts and cancels. While the worker is busy, a click only
                // requests cancellation, and the label is reset elsewhere.
                if (_worker.IsBusy)
                {
                    _worker.CancelAsync();
                    return;
                }

                tbBtnStartImportText.Text = ImportPagesResource.ImportAbbrechen;

                var vPriceImportType = ProduktPriceImportType.Netto;

                _worker.RunWorkerAsync(vPriceImportType);

                // Set after the run has been queued. RunWorkerAsync would throw on a busy worker,
                // which the IsBusy check above rules out.
                UserSettings.IsDataNormMode = true;
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
        }

        /// <summary>
        /// Abbrechen-Button
        /// </summary>
        private void CancelButtonClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                // Requests cancellation and closes the window at once, without waiting for the
                // worker to reach its next check.
                CancelWorker();

                CloseWindow();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Import abbrechen
        /// </summary> 
        private void CancelWorker()
        {
            // Skips idle workers. CancelAsync only sets a flag, and the loops react at their next
            // check.
            if (_worker.IsBusy) _worker.CancelAsync();
        }

        /// <summary>
        /// Close window
        /// </summary>
        private void CloseWindow()
        {
            try
            {
                // GetWindow returns null when the page has no hosting window, and then nothing is
                // closed.
                var vWindow = Window.GetWindow(this);
                vWindow?.Close();
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
                Common.ShowExceptionMessageBox(vException);
            }
        }

        /// <summary>
        /// Defines the product columns that the insert loop fills by name; a name missing here
        /// makes the row indexer throw ArgumentException. ID is never filled and so stays DBNull.
        /// </summary>
        private DataTable MakeDataTable()
        {
            var table = new DataTable();
            DataColumn dc;

            dc = new()
            {
                DataType = typeof(int),
                ColumnName = "ID",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = typeof(int),
                ColumnName = "Nummer",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.String"),
                ColumnName = "Artikelnummer",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.Boolean"),
                ColumnName = "Gesperrt",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.String"),
                ColumnName = "Name",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.String"),
                ColumnName = "Einheit",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.Decimal"),
                ColumnName = "Nettopreis",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.String"),
                ColumnName = "Kategorie",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.DateTime"),
                ColumnName = "Registerdatum",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.Decimal"),
                ColumnName = "Ust",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.String"),
                ColumnName = "Barcode",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.String"),
                ColumnName = "Beschreibung",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.Boolean"),
                ColumnName = "IstLohn",
                AllowDBNull = false
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.DateTime"),
                ColumnName = "LastDateChanged",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.Decimal"),
                ColumnName = "Einkaufspreis",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            dc = new()
            {
                DataType = Type.GetType("System.String"),
                ColumnName = "ASIN",
                AllowDBNull = true
            };
            table.Columns.Add(dc);

            return table;
        }

        private void BackButtonClick(object pSender, RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                CancelWorker();

                // Cancellation is only requested, and navigation back happens right away.
                if (NavigationService is { CanGoBack: true })
                {
                    NavigationService.GoBack();
                }
            }
            catch (Exception vException)
            {
                Common.HandleException(vException);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Parses the selected files and prepares every list the import reads. The cursor in effect
        /// on entry is saved and restored in the finally block.
        /// </summary>
        private void InitPage()
        {
            var vWindow = Window.GetWindow(this);
            if (vWindow != null)
            {
                vWindow.Height = 700;
                vWindow.Width = 900;
            }

            var vSaveCursor = Mouse.OverrideCursor;
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                if (_parameters != null)
                {
                    switch (_parameters.ImportSource)
                    {
                        case WizardImportSource.Csv:
                            break;
                        case WizardImportSource.Excel:
                            break;
                        case WizardImportSource.Datanorm:
                        {
                            // The parse result is materialised once and then split by record type
                            // with OfType.
                            var vSaetze = DataNormParser.ParseFiles(_parameters.FilePath).ToList();

                            // Goods groups are sorted by main group, then group, before Distinct,
                            // which uses the equality of their type.
                            _warenGruppe = vSaetze.OfType<DataNormWarengruppeSatz>().OrderBy(pX => pX.Hauptwarengruppe)
                                .ThenBy(pX => pX.Warengruppe).Distinct().ToList();
                            var vHauptSaetze1 = vSaetze.OfType<DataNormHauptSatz1>().ToList();
                            _hauptsätze2 = vSaetze.OfType<DataNormHauptSatz2>().ToList();

                            _dimensionsSätze = vSaetze.OfType<DataNormDimensionsSatz>().ToList();
                            _preisSatz = vSaetze.OfType<DataNormPreisSatz>().ToList();
                            _textSatz = vSaetze.OfType<DataNormTextSatz>().ToList();

                            // Main records are split by Verarbeitung. A record with any other
                            // value lands in none of the three lists but still appears in the
                            // grid.
                            _neuanlageSätze = vHauptSaetze1.Where(pX =>
                                pX.Verarbeitung == DataNormVerarbeitung.Neuanlage).ToList();
                            _änderungsSätze =
                                vHauptSaetze1.Where(pX => pX.Verarbeitung == DataNormVerarbeitung.Änderung)
                                    .ToList();
                            _löschungSätze = vHauptSaetze1.Where(pX => pX.Verarbeitung == DataNormVerarbeitung.Löschung)
                                .ToList();

                            // Pairs every main record with each price record of the same
                            // ArtikelNummer. An article with two price records appears twice, and
                            // SetPreise runs for both in order, so a later record overwrites an
                            // earlier value of the same kind.
                            var vPreisMerge =
                                (from vHaupt in vHauptSaetze1
                                join vPreis in _preisSatz on vHaupt.ArtikelNummer equals vPreis.ArtikelNummer
                                select new
                                {
                                    vHaupt,
                                    vPreis
                                }).ToList();

                            // A record whose own price is flagged as a purchase price moves it to
                            // Einkaufspreis and gets Preis 0. This happens before the price
                            // records are applied.
                            foreach (var vHauptSatz1 in vHauptSaetze1)
                            {
                                if (vHauptSatz1.Preiskennzeichen == PreisKennzeichen.Einkaufspreis)
                                {
                                    vHauptSatz1.Einkaufspreis = vHauptSatz1.Preis;
                                    vHauptSatz1.Preis = 0;
                                }
                            }

                            foreach (var item in vPreisMerge)
                            {
                                var vDataNormPreisSatz = item.vPreis!;
                                var vItem = item.vHaupt;

                                SetPreise(vDataNormPreisSatz, vItem);
                            }

                            // Change records get their price records applied as well. This query
                            // is deferred and runs in the foreach below.
                            var vPreisAenderung =
                                from vAnderung in _änderungsSätze
                                join vPreis in _preisSatz
                                    on vAnderung.ArtikelNummer equals vPreis.ArtikelNummer
                                select new
                                {
                                    vAnderung,
                                    vPreis
                                };

                            foreach (var item in vPreisAenderung)
                            {
                                var vDataNormPreisSatz = item.vPreis!;
                                var vItem = item.vAnderung;

                                SetPreise(vDataNormPreisSatz, vItem);
                            }

                            // Builds one summary line per record list; the lines are joined with
                            // line breaks below.
                            var txtN = string.Format(ImportPagesResource.EsSind0HauptsätzeZurNeuanlageVorhanden,
                                _neuanlageSätze.Count);
                            var txtÄ = string.Format(ImportPagesResource.EsSind0HauptsätzeZurÄnderungVorhanden,
                                _änderungsSätze.Count);
                            var txtL = string.Format(ImportPagesResource.EsSind0HauptsätzeZurLöschungVorhanden,
                                _löschungSätze.Count);
                            var txtH2 = string.Format(ImportPagesResource.EsSind0Hauptsätze2Vorhanden,
                                _hauptsätze2.Count);
                            var txtDim = string.Format(ImportPagesResource.EsSind0DimensionssätzeVorhanden,
                                _dimensionsSätze.Count);
                            var txtPr = string.Format(ImportPagesResource.EsSind0PreissätzeVorhanden,
                                _preisSatz.Count);
                            var txtLT = string.Format("Es sind {0} Textsätze vorhanden.",
                                _textSatz.Count);

                            var vText = txtN;
                            vText += Environment.NewLine + txtÄ;
                            vText += Environment.NewLine + txtL;
                            vText += Environment.NewLine + txtH2;
                            vText += Environment.NewLine + txtDim;
                            vText += Environment.NewLine + txtPr;
                            vText += Environment.NewLine + txtLT;

                            tbInfo.Text = vText;
                            // The grid shows all main records, of every Verarbeitung.
                            dataGrid.ItemsSource = vHauptSaetze1.ToList();
                        }
                            break;
                    }
                }
            }
            catch (Exception vException)
            {
                // Any parse or preparation error shows a warning with the file path and the
                // exception message, then navigates back.
                if (_parameters != null)
                    SelteFen.Windows.MessageBox.ShowWarning(
                        string.Format(
                            AppDataSettings.Localization.AppSettings.DieDateienNichtDemDATANORMFormat,
                            _parameters?.FilePath ?? "") +
                        "\n\n" +
                        vException.Message);

                if (NavigationService is { CanGoBack: true })
                {
                    NavigationService.GoBack();
                }
            }
            finally
            {
                Mouse.OverrideCursor = vSaveCursor;
            }
        }

        /// <summary>
        /// The price record's flag decides the target: Listenpreis and any other flag set Preis,
        /// and Einkaufspreis sets Einkaufspreis. Example: a main record flagged as a purchase price
        /// with Preis 10 (moved to Einkaufspreis before) and a Listenpreis record of 15 yields
        /// Einkaufspreis 10 and Preis 15.
        /// </summary>
        private static void SetPreise(DataNormPreisSatz vDataNormPreisSatz, DataNormHauptSatz1 vItem)
        {
            if (vDataNormPreisSatz.Preiskennzeichen == PreisKennzeichen.Listenpreis)
            {
                vItem.Preis = vDataNormPreisSatz.Preis;
            }
            else if (vDataNormPreisSatz.Preiskennzeichen == PreisKennzeichen.Einkaufspreis)
            {
                vItem.Einkaufspreis = vDataNormPreisSatz.Preis;
            }
            else
            {
                vItem.Preis = vDataNormPreisSatz.Preis;
            }
        }

        /// <summary>
        /// Prepends, so the newest message is at the top, stamped in the current culture's G
        /// format.
        /// </summary>
        private void WriteOutputText(string pText)
        {
            tbOutputText.Text = $"{DateTime.Now:G}: {pText}{Environment.NewLine}{tbOutputText.Text}";
        }
    }
}
