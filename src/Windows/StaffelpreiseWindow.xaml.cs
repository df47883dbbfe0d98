/*
 * Dialog for a product's tier prices. Produkt.Staffelpreise keeps them as text, one tier per
 * entry "Menge:Preis" separated by ';' with the invariant number format, for example
 * "10:9.50;50:8.90": from 10 pieces on the price is 9.50, from 50 on 8.90. OK writes the edited
 * tiers back into the product (the product editor saves it); Abbrechen leaves it unchanged.
 * GetStaffelpreis picks the price of a document line's quantity from that text.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using SelteFen.DAL;
using SelteFen.Konfig;

namespace SelteFen.Windows
{
    public partial class StaffelpreiseWindow
    {
        public class StaffelpreisItem
        {
            public decimal? Menge { get; set; }

            public decimal? Preis { get; set; }
        }

        private readonly Produkt _produkt;

        private readonly ObservableCollection<StaffelpreisItem> _staffeln;

        public StaffelpreiseWindow(Produkt pProdukt)
        {
            InitializeComponent();

            _produkt = pProdukt;
            tbTitel.Text = pProdukt.Artikelnummer + " " + pProdukt.Name;
            _staffeln = new ObservableCollection<StaffelpreisItem>(ParseStaffelpreise(pProdukt.Staffelpreise));
            staffelGrid.ItemsSource = _staffeln;
        }

        /// <summary>
        /// The tiers of the text in ascending quantity; entries without a quantity or a price are
        /// skipped, a null or blank text gives none.
        /// </summary>
        public static StaffelpreisItem[] ParseStaffelpreise(string pStaffel)
        {
            if (string.IsNullOrWhiteSpace(pStaffel))
                return new StaffelpreisItem[0];

            return pStaffel.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                           .Select(pX => pX.Split(':'))
                           .Where(pX => pX.Length == 2)
                           .Select(pX => new StaffelpreisItem { Menge = ParseDecimal(pX[0]), Preis = ParseDecimal(pX[1]) })
                           .Where(pX => pX.Menge.HasValue && pX.Preis.HasValue)
                           .OrderBy(pX => pX.Menge)
                           .ToArray();
        }

        /// <summary>
        /// The price of the highest tier whose quantity the line reaches; null when the text has
        /// no tiers, the quantity is null or below the first tier.
        /// </summary>
        public static decimal? GetStaffelpreis(string pStaffel, decimal? pMenge)
        {
            if (pMenge == null)
                return null;

            return ParseStaffelpreise(pStaffel).LastOrDefault(pX => pX.Menge <= pMenge)?.Preis;
        }

        private static decimal? ParseDecimal(string pText)
        {
            return decimal.TryParse(pText.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var vValue) ? vValue : (decimal?)null;
        }

        private void BtnExitClick(object sender, RoutedEventArgs e)
        {
            try
            {
                staffelGrid.CommitEdit();
                _produkt.Staffelpreise = string.Join(";", _staffeln
                    .Where(pX => pX.Menge.HasValue && pX.Preis.HasValue)
                    .OrderBy(pX => pX.Menge)
                    .Select(pX => pX.Menge.Value.ToString(CultureInfo.InvariantCulture) + ":" + pX.Preis.Value.ToString(CultureInfo.InvariantCulture)));

                DialogResult = true;
            }
            catch (Exception ex)
            {
                Common.HandleException(ex);
                Common.ShowExceptionMessageBox(ex);
            }
        }

        private void BtnAbbruchClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
