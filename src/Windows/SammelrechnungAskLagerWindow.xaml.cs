/*
 * Before a collective invoice is built, lists the stock-kept products affected by the chosen
 * documents or positions and asks whether their stock should be booked. On load, CalcLager groups
 * the items by product, sums the quantities and shows the stock before and after. If nothing
 * stock-kept is found, the dialog closes itself with a true result. Ja and Nein close with true
 * and false, while Abbrechen only sets Canceled, so callers must check Canceled because ShowDialog
 * then also returns false.
 */
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Windows;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using System.Windows.Documents;
using DevExpress.Xpf.Bars;
using SelteFen.Konfig;

namespace SelteFen.Windows
{
    public partial class SammelrechnungAskLagerWindow
    {
        /// <summary>
        /// Set only by Abbrechen; Ja and Nein leave it false.
        /// </summary>
        public bool Canceled;
        private readonly List<DokumentOrPositionViewItem> SelectedDokumentOrPositionsList;
        private readonly List<SelteFen.DAL.Dokument> DokumentsList;

        public SammelrechnungAskLagerWindow(List<DokumentOrPositionViewItem> pDoksOrPositions, IList<SelteFen.DAL.Dokument> pDokumentsList)
        {
            // Initializespoint
            InitializeComponent();
            Loaded += SammelrechnungAskLagerWindow_Loaded;

            // Properties übernehmen
            SelectedDokumentOrPositionsList = pDoksOrPositions;
            // Copies the documents into a new list that the grouping query later reads.
            DokumentsList = pDokumentsList.ToList();
        }

        private void SammelrechnungAskLagerWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Daten anzeigen
            CalcLager();
        }

        private void CalcLager()
        {
            var vList = new List<ProdLagerChangeItem>();
            mainDataGrid.ShowLoadingPanel = true;

            if (SelectedDokumentOrPositionsList != null && SelectedDokumentOrPositionsList.Any())
            {
                // The first entry decides the mode for the whole list: with a PosId every entry is
                // treated as a position, otherwise every entry is a document matched by Nummer.
                var vPosSelected = SelectedDokumentOrPositionsList.First().PosId.HasValue;
                if(vPosSelected)
                {
                    // Only positions whose product is stock-kept count. Example: a product with
                    // Bestand 10 and two selected positions of Menge 3 and 2 gives Quantity 5 and
                    // StockAfter 5; a null Menge counts as 0 and a null Bestand makes StockAfter
                    // null.
                    vList = SelectedDokumentOrPositionsList
                        .Where(x => x.Produkt != null && x.Produkt.Lager.GetValueOrDefault(false))
                        .GroupBy(x => x.Produkt.ID)
                        .Select(y => new ProdLagerChangeItem
                        {
                            Name            = y.First().PosName,
                            ArticleNumber   = y.First().Produkt?.Artikelnummer,
                            Quantity        = y.Sum(x => x.Menge.GetValueOrDefault()),
                            StockBefore     = y.First().Produkt?.Bestand,
                            StockAfter =        y.First().Produkt?.Bestand - y.Sum(x => x.Menge.GetValueOrDefault()),
                        }).ToList();
                }
                else
                {
                    // Documents with a null Nummer are compared as -987, so they match only if a
                    // selected entry carries that number; their positions are then grouped by
                    // ProduktID the same way as above.
                    var vSelectedItems = SelectedDokumentOrPositionsList.Select(pX => pX.Nummer).ToHashSet();
                    vList = DokumentsList
                        .Where(pX => vSelectedItems.Contains(pX.Nummer.GetValueOrDefault(-987)))
                        .SelectMany(x => x.PositionList)
                        .Where(y => y.ProduktID.HasValue && y.ProduktMem.Lager.GetValueOrDefault(false))
                        .GroupBy(x => x.ProduktID.Value)
                        .Select(y => new ProdLagerChangeItem
                        {
                            Name = y.First().Name,
                            ArticleNumber = y.First().ProduktMem?.Artikelnummer,
                            Quantity = y.Sum(x => x.Menge.GetValueOrDefault()),
                            StockBefore = y.First().ProduktMem?.Bestand,
                            StockAfter = y.First().ProduktMem?.Bestand - y.Sum(x => x.Menge.GetValueOrDefault()),
                        }).ToList();
                }

                mainDataGrid.ItemsSource = vList;
            }

            mainDataGrid.ShowLoadingPanel = false;

            // With nothing to book the user is not asked at all and the caller receives true, as
            // if Ja had been pressed.
            if(!vList.Any())
            {
                DialogResult = true;
                Close();
            }
        }

        private void BtnAbbruchClick(object sender, System.Windows.RoutedEventArgs e)
        {
            Canceled = true;
            Close();
        }

        private void BtnYesClick(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void BtnNoClick(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        internal class ProdLagerChangeItem
        {
            public string Name                  { get; set; }
            public string ArticleNumber         { get; set; }
            public decimal Quantity             { get; set; }
            public decimal? StockBefore         { get; set; }
            public decimal? StockAfter          { get; set; }
        }
    }
}
