/*
 * Shows an incoming document, which is passed in as the data context. It offers the target
 * document types in the combo box as name and number pairs. The two buttons only set DialogResult,
 * so the window writes nothing itself.
 */
using DevExpress.Xpf.Core;
using SelteFen.DAL;
using System.Collections.Generic;
using System.Windows;
using static SelteFen.AppDataSettings.Localization.AppSettings;
using SelteFen.AppDataSettings;
using SelteFen.Konfig;

namespace SelteFen.Windows.Import;

/// <summary>
/// Interaction logic for ImportZugferdWindow.xaml
/// </summary>
public partial class ImportZugferdWindow : DXWindow
{
    /// <summary>
    /// One combo box entry. Name is the localized caption shown through DisplayMember, and Value is
    /// the numeric document type exposed through ValueMember.
    /// </summary>
    public class DokumentTypeSelected
    {
        public string Name { get; set; }
        public int Value { get; set; }
    }
    public ImportZugferdWindow(Dokument pCurrentDok)
    {
        DataContext = pCurrentDok;
        InitializeComponent();
        InitTypeComboboxSource();
    }

    private void InitTypeComboboxSource()
    {
        var diffTypeSource = new List<DokumentTypeSelected>
        {
            new() { Name = Offer, Value = (int)DokumentTyp.Angebot },
            new() { Name = Invoice, Value = (int)DokumentTyp.Rechnung },
            new() { Name = OrderConfirmation, Value = (int)DokumentTyp.Auftragsbestätigung },
            new() { Name = DeliveryNote, Value = (int)DokumentTyp.Lieferschein },
            new() { Name = Credit, Value = (int)DokumentTyp.Gutschrift },
            new() { Name = Order, Value = (int)DokumentTyp.Bestellung },
            new() { Name = IncomingGoods, Value = (int)DokumentTyp.Wareneingang },
            new() { Name = OpenOrder, Value = (int)DokumentTyp.OffenerAuftrag }
        };

        // The three extra invoice types, numbers 16 to 18, are offered only when the version
        // settings report HasRechnungsKreis.
        if (VersionSettings.HasRechnungsKreis)
        {
            diffTypeSource.Add(new() { Name = Rechnung2, Value = (int)DokumentTyp.Rechnung2 });
            diffTypeSource.Add(new() { Name = Rechnung3, Value = (int)DokumentTyp.Rechnung3 });
            diffTypeSource.Add(new() { Name = Rechnung4, Value = (int)DokumentTyp.Rechnung4 });
        }

        CbTyp.ItemsSource = diffTypeSource;
    }

    private void BtnSaveClick(object pSender, RoutedEventArgs pE)
    {
        DialogResult = true;
    }

    private void BtnNoSaveClick(object pSender, RoutedEventArgs pE)
    {
        DialogResult = false;
    }
}
