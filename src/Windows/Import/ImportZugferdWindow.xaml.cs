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
            new() { Name = Offer, Value = 1 },
            new() { Name = Invoice, Value = 2 },
            new() { Name = OrderConfirmation, Value = 3 },
            new() { Name = DeliveryNote, Value = 4 },
            new() { Name = Credit, Value = 5 },
            new() { Name = Order, Value = 7 },
            new() { Name = IncomingGoods, Value = 13 },
            new() { Name = OpenOrder, Value = 14 }
        };

        // The three extra invoice types, numbers 16 to 18, are offered only when the version
        // settings report HasRechnungsKreis.
        if (VersionSettings.HasRechnungsKreis)
        {
            diffTypeSource.Add(new() { Name = Rechnung2, Value = 16 });
            diffTypeSource.Add(new() { Name = Rechnung3, Value = 17 });
            diffTypeSource.Add(new() { Name = Rechnung4, Value = 18 });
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
