/*
 * Rebuilds one semicolon-separated suggestion list in AppSettings from values already stored in
 * the data, choosing the list by the ListBoxName string the host sets. A click on the button runs
 * BtnFillTbClick, which maps that name to one AppData query, filters the result through
 * RemoveNullAndWhitespace, joins what remains with semicolons and writes it into the matching
 * AppSettings property. It then raises a static change notification so bindings to the settings
 * can refresh. TextOfList pushes every value it is given into the TeList editor through its coerce
 * callback, and GetCurrentText reads the editor back, so text flows in through the property and
 * out through the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;

namespace SelteFen.SubControls
{
    /// <summary>
    /// Interaktionslogik für ListboxFillValuesControl.xaml
    /// </summary>
    public partial class ListboxFillValuesControl : UserControl
    {
        /// <summary>
        /// Defaults to true; the control's own code never reads it, so its effect depends only on
        /// what binds to it.
        /// </summary>
        public static readonly DependencyProperty IsCheckboxEnabledProperty =
            DependencyProperty.Register(nameof(IsCheckboxEnabled), typeof(bool), typeof(ListboxFillValuesControl),
                                        new PropertyMetadata(true));

        /// <summary>
        /// Defaults to false and, like IsCheckboxEnabled, is only stored here; the click handler
        /// does not consult it before rebuilding a list.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register(nameof(IsChecked), typeof(bool), typeof(ListboxFillValuesControl),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Registered with a coerce callback but no change callback, so every assigned value,
        /// including one set by a binding, passes through OnCoerceEditValue, and that callback is
        /// what puts it into TeList.
        /// </summary>
        public static readonly DependencyProperty TextOfListProperty =
            DependencyProperty.Register(nameof(TextOfList), typeof(string), typeof(ListboxFillValuesControl),
                                        new FrameworkPropertyMetadata("", null, OnCoerceEditValue));

        /// <summary>
        /// Selects which settings list the button rebuilds; it must equal one of the case labels in
        /// BtnFillTbClick exactly, since a C# string switch compares ordinally and
        /// case-sensitively, and the default null matches no case, so a click then changes no
        /// setting.
        /// </summary>
        public static readonly DependencyProperty ListBoxNameProperty =
            DependencyProperty.Register(nameof(ListBoxName), typeof(string), typeof(ListboxFillValuesControl),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Reads the editor directly instead of TextOfList, because nothing in this control copies
        /// typed text back into TextOfList.
        /// </summary>
        public string  GetCurrentText => TeList.EditValue.ToNullString();

        public bool IsCheckboxEnabled
        {
            get => (bool) GetValue(IsCheckboxEnabledProperty);
            set => SetValue(IsCheckboxEnabledProperty, value);
        }

        public bool IsChecked
        {
            get => (bool) GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string TextOfList
        {
            get => (string) GetValue(TextOfListProperty);
            set => SetValue(TextOfListProperty, value);
        }

        /// <summary>
        /// Used only for its side effect: it copies the incoming string into TeList.EditValue and
        /// returns the base value unchanged, so TextOfList always stores exactly what was assigned.
        /// For example, setting TextOfList to "Herr;Frau" makes the editor show "Herr;Frau" at
        /// once.
        /// </summary>
        private static object OnCoerceEditValue(DependencyObject pD, object pBasevalue)
        {
            var t      = (ListboxFillValuesControl) pD;
            var newval = (string) pBasevalue;
            // The callback is static, so the instance is reached through the dependency object
            // passed in, and each control updates only its own editor.
            t.TeList.EditValue = newval;
            return pBasevalue;
        }

        public string ListBoxName
        {
            get => (string) GetValue(ListBoxNameProperty);
            set => SetValue(ListBoxNameProperty, value);
        }

        public ListboxFillValuesControl()
        {
            InitializeComponent();
            // Only the inner panel gets this control as its data context, so elements inside it
            // can bind to the properties above while the control's own DataContext stays inherited
            // from its host and the host's bindings on TextOfList or ListBoxName keep resolving
            // against the host's data.
            MainContent.DataContext = this;
        }

        /// <summary>
        /// Rebuilds the settings list named by ListBoxName. The wait cursor is set first and
        /// cleared in finally, so it is restored whether a query succeeds, throws or no case
        /// matches.
        /// </summary>
        private void BtnFillTbClick(object   pSender,
                                    RoutedEventArgs pE)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                TeList.Focus();

                // Every case has the same shape: fetch candidate values, filter them with
                // RemoveNullAndWhitespace, join with ";" and assign the string to one AppSettings
                // property. For example, three remaining values "Herr", "Frau" and "Dr." become
                // "Herr;Frau;Dr.". The editor itself is not written here.
                switch (ListBoxName)
                {
                    case "Anrede":
                        // The null-forgiving operator only silences the compiler's nullable
                        // warning; it adds no runtime check.
                        AppSettings.Anrede = string.Join(";", AppData.GetAnreden()!.RemoveNullAndWhitespace());
                        break;
                    case "Titel":
                        AppSettings.Titel = string.Join(";", AppData.GetTitel()!.RemoveNullAndWhitespace());
                        break;
                    case "Zahlungsziel":
                        // Payment terms are derived from the customer list passed in as
                        // AppData.KundeList, unlike the parameterless getters used for the address
                        // lists below.
                        List<string?> z = AppData.GetZahlungziel(AppData.KundeList).RemoveNullAndWhitespace();
                        AppSettings.Zahlungsziel = string.Join(";", z);
                        break;
                    case "PLZ":
                        var plz = AppData.GetPlz().RemoveNullAndWhitespace();
                        AppSettings.PLZ = string.Join(";", plz);
                        break;
                    case "Ort":
                        var ort = AppData.GetOrt().RemoveNullAndWhitespace();
                        AppSettings.Ort = string.Join(";", ort);
                        break;
                    case "Land":
                        var land = AppData.GetLand().RemoveNullAndWhitespace();
                        AppSettings.Land = string.Join(";", land);
                        break;
                    case "Gruppe":
                        var gruppe = AppData.GetGruppen().RemoveNullAndWhitespace();
                        AppSettings.Gruppe = string.Join(";", gruppe);
                        break;
                    case "Kategorie":
                        // Categories draw on two sources passed together to GetKategorien: the
                        // product Kategorie column values, collected into a hash set so each
                        // distinct value appears once, and all entries of AppData.PositionDict.
                        var kat = AppData.GetKategorien(ProduktDataAccess.GetColumnValues(x => x.Kategorie).ToHashSet(), AppData.PositionDict.GetAll()).RemoveNullAndWhitespace();
                        AppSettings.Kategorie = string.Join(";", kat);
                        break;
                    case "Einheit":
                        // Units take only the product Einheit column values; unlike categories, no
                        // position data is passed.
                        var einheit = AppData.GetEinheiten(ProduktDataAccess.GetColumnValues(x => x.Einheit).ToHashSet()).RemoveNullAndWhitespace();
                        AppSettings.Einheit = string.Join(";", einheit);
                        break;
                    case "Lieferbedingungen":
                        var lb = AppData.GetLieferbedingungen().RemoveNullAndWhitespace();
                        AppSettings.Lieferbedingungen = string.Join(";", lb);
                        break;
                    case "RabattFixbetrag":
                        // Both discount lists read from AppData.DokumentList; the fixed-amount
                        // values and the percentage values each go to their own settings property.
                        var rb = AppData.GetZuAbSchlagBetrag(AppData.DokumentList).RemoveNullAndWhitespace();
                        AppSettings.RabattFixbetragList = string.Join(";", rb);
                        break;
                    case "RabattPercentages":
                        var rp = AppData.GetZuAbSchlagProzent(AppData.DokumentList).RemoveNullAndWhitespace();
                        AppSettings.RabattPercentagesList = string.Join(";", rp);
                        break;
                    case "DokumentFeld1":
                        // The twenty document field cases differ only in the selector:
                        // SetDokFeldList turns the chosen Feld property of Dokument into the
                        // joined string, and each result goes to the settings property with the
                        // same number, so a new field needs its own matching case.
                        AppSettings.DokFeld1List = SetDokFeldList(x => x.Feld1);
                        break;
                    case "DokumentFeld2":
                        AppSettings.DokFeld2List = SetDokFeldList(x => x.Feld2);
                        break;
                    case "DokumentFeld3":
                        AppSettings.DokFeld3List = SetDokFeldList(x => x.Feld3);
                        break;
                    case "DokumentFeld4":
                        AppSettings.DokFeld4List = SetDokFeldList(x => x.Feld4);
                        break;
                    case "DokumentFeld5":
                        AppSettings.DokFeld5List = SetDokFeldList(x => x.Feld5);
                        break;
                    case "DokumentFeld6":
                        AppSettings.DokFeld6List = SetDokFeldList(x => x.Feld6);
                        break;
                    case "DokumentFeld7":
                        AppSettings.DokFeld7List = SetDokFeldList(x => x.Feld7);
                        break;
                    case "DokumentFeld8":
                        AppSettings.DokFeld8List = SetDokFeldList(x => x.Feld8);
                        break;
                    case "DokumentFeld9":
                        AppSettings.DokFeld9List = SetDokFeldList(x => x.Feld9);
                        break;
                    case "DokumentFeld10":
                        AppSettings.DokFeld10List = SetDokFeldList(x => x.Feld10);
                        break;
                    case "DokumentFeld11":
                        AppSettings.DokFeld11List = SetDokFeldList(x => x.Feld11);
                        break;
                    case "DokumentFeld12":
                        AppSettings.DokFeld12List = SetDokFeldList(x => x.Feld12);
                        break;
                    case "DokumentFeld13":
                        AppSettings.DokFeld13List = SetDokFeldList(x => x.Feld13);
                        break;
                    case "DokumentFeld14":
                        AppSettings.DokFeld14List = SetDokFeldList(x => x.Feld14);
                        break;
                    case "DokumentFeld15":
                        AppSettings.DokFeld15List = SetDokFeldList(x => x.Feld15);
                        break;
                    case "DokumentFeld16":
                        AppSettings.DokFeld16List = SetDokFeldList(x => x.Feld16);
                        break;
                    case "DokumentFeld17":
                        AppSettings.DokFeld17List = SetDokFeldList(x => x.Feld17);
                        break;
                    case "DokumentFeld18":
                        AppSettings.DokFeld18List = SetDokFeldList(x => x.Feld18);
                        break;
                    case "DokumentFeld19":
                        AppSettings.DokFeld19List = SetDokFeldList(x => x.Feld19);
                        break;
                    case "DokumentFeld20":
                        AppSettings.DokFeld20List = SetDokFeldList(x => x.Feld20);
                        break;

                    case "ProduktFeld1":
                        // Product fields take two selectors for the same field number, one reading
                        // the Produkt column and one reading the same field on Position; both must
                        // name the same number, or one list would mix two different fields.
                        AppSettings.ProdFeld1List = SetProdFeldList(x => x.Feld1, y=>y.Feld1);
                        break;
                    case "ProduktFeld2":
                        AppSettings.ProdFeld2List = SetProdFeldList(x => x.Feld2, y=>y.Feld2);
                        break;
                    case "ProduktFeld3":
                        AppSettings.ProdFeld3List = SetProdFeldList(x => x.Feld3, y=>y.Feld3);
                        break;
                    case "ProduktFeld4":
                        AppSettings.ProdFeld4List = SetProdFeldList(x => x.Feld4, y=>y.Feld4);
                        break;
                    case "ProduktFeld5":
                        AppSettings.ProdFeld5List = SetProdFeldList(x => x.Feld5, y=>y.Feld5);
                        break;
                    case "ProduktFeld6":
                        AppSettings.ProdFeld6List = SetProdFeldList(x => x.Feld6, y=>y.Feld6);
                        break;
                    case "ProduktFeld7":
                        AppSettings.ProdFeld7List = SetProdFeldList(x => x.Feld7, y=>y.Feld7);
                        break;
                    case "ProduktFeld8":
                        AppSettings.ProdFeld8List = SetProdFeldList(x => x.Feld8, y=>y.Feld8);
                        break;
                    case "ProduktFeld9":
                        AppSettings.ProdFeld9List = SetProdFeldList(x => x.Feld9, y=>y.Feld9);
                        break;
                    case "ProduktFeld10":
                        AppSettings.ProdFeld10List = SetProdFeldList(x => x.Feld10, y=>y.Feld10);
                        break;
                    case "ProduktFeld11":
                        AppSettings.ProdFeld11List = SetProdFeldList(x => x.Feld11, y=>y.Feld11);
                        break;
                    case "ProduktFeld12":
                        AppSettings.ProdFeld12List = SetProdFeldList(x => x.Feld12, y=>y.Feld12);
                        break;
                    case "ProduktFeld13":
                        AppSettings.ProdFeld13List = SetProdFeldList(x => x.Feld13, y=>y.Feld13);
                        break;
                    case "ProduktFeld14":
                        AppSettings.ProdFeld14List = SetProdFeldList(x => x.Feld14, y=>y.Feld14);
                        break;
                    case "ProduktFeld15":
                        AppSettings.ProdFeld15List = SetProdFeldList(x => x.Feld15, y=>y.Feld15);
                        break;
                    case "ProduktFeld16":
                        AppSettings.ProdFeld16List = SetProdFeldList(x => x.Feld16, y=>y.Feld16);
                        break;
                    case "ProduktFeld17":
                        AppSettings.ProdFeld17List = SetProdFeldList(x => x.Feld17, y=>y.Feld17);
                        break;
                    case "ProduktFeld18":
                        AppSettings.ProdFeld18List = SetProdFeldList(x => x.Feld18, y=>y.Feld18);
                        break;
                    case "ProduktFeld19":
                        AppSettings.ProdFeld19List = SetProdFeldList(x => x.Feld19, y=>y.Feld19);
                        break;
                    case "ProduktFeld20":
                        AppSettings.ProdFeld20List = SetProdFeldList(x => x.Feld20, y=>y.Feld20);
                        break;

                    case "KundeFeld1":
                        // Customer fields pair the Kunde property with the KundeFeld property of
                        // the same number on Dokument, and both selectors are handed to
                        // GetKundeFeld.
                        AppSettings.KundeFeld1List = SetKundeFeldList(x=>x.Feld1, y=>y.KundeFeld1);
                        break;
                    case "KundeFeld2":
                        AppSettings.KundeFeld2List = SetKundeFeldList(x=>x.Feld2, y=>y.KundeFeld2);
                        break;
                    case "KundeFeld3":
                        AppSettings.KundeFeld3List = SetKundeFeldList(x=>x.Feld3, y=>y.KundeFeld3);
                        break;
                    case "KundeFeld4":
                        AppSettings.KundeFeld4List = SetKundeFeldList(x=>x.Feld4, y=>y.KundeFeld4);
                        break;
                    case "KundeFeld5":
                        AppSettings.KundeFeld5List = SetKundeFeldList(x=>x.Feld5, y=>y.KundeFeld5);
                        break;
                    case "KundeFeld6":
                        AppSettings.KundeFeld6List = SetKundeFeldList(x=>x.Feld6, y=>y.KundeFeld6);
                        break;
                    case "KundeFeld7":
                        AppSettings.KundeFeld7List = SetKundeFeldList(x=>x.Feld7, y=>y.KundeFeld7);
                        break;
                    case "KundeFeld8":
                        AppSettings.KundeFeld8List = SetKundeFeldList(x=>x.Feld8, y=>y.KundeFeld8);
                        break;
                    case "KundeFeld9":
                        AppSettings.KundeFeld9List = SetKundeFeldList(x=>x.Feld9, y=>y.KundeFeld9);
                        break;
                    case "KundeFeld10":
                        AppSettings.KundeFeld10List = SetKundeFeldList(x=>x.Feld10, y=>y.KundeFeld10);
                        break;
                    case "KundeFeld11":
                        AppSettings.KundeFeld11List = SetKundeFeldList(x=>x.Feld11, y=>y.KundeFeld11);
                        break;
                    case "KundeFeld12":
                        AppSettings.KundeFeld12List = SetKundeFeldList(x=>x.Feld12, y=>y.KundeFeld12);
                        break;
                    case "KundeFeld13":
                        AppSettings.KundeFeld13List = SetKundeFeldList(x=>x.Feld13, y=>y.KundeFeld13);
                        break;
                    case "KundeFeld14":
                        AppSettings.KundeFeld14List = SetKundeFeldList(x=>x.Feld14, y=>y.KundeFeld14);
                        break;
                    case "KundeFeld15":
                        AppSettings.KundeFeld15List = SetKundeFeldList(x=>x.Feld15, y=>y.KundeFeld15);
                        break;
                    case "KundeFeld16":
                        AppSettings.KundeFeld16List = SetKundeFeldList(x=>x.Feld16, y=>y.KundeFeld16);
                        break;
                    case "KundeFeld17":
                        AppSettings.KundeFeld17List = SetKundeFeldList(x=>x.Feld17, y=>y.KundeFeld17);
                        break;
                    case "KundeFeld18":
                        AppSettings.KundeFeld18List = SetKundeFeldList(x=>x.Feld18, y=>y.KundeFeld18);
                        break;
                    case "KundeFeld19":
                        AppSettings.KundeFeld19List = SetKundeFeldList(x=>x.Feld19, y=>y.KundeFeld19);
                        break;
                    case "KundeFeld20":
                        AppSettings.KundeFeld20List = SetKundeFeldList(x=>x.Feld20, y=>y.KundeFeld20);
                        break;

                    case "Sachbearbeiter":
                        // Staff, time-tracking and bank account lists use parameterless getters,
                        // like the postal code and place lists above.
                        var sachbearbeiter = AppData.GetSachbearbeiter().RemoveNullAndWhitespace();
                        AppSettings.SachbearbeiterList = string.Join(";", sachbearbeiter);
                        break;
                    case "ZeiterfassungOrt":
                        var zeitErfO = AppData.GetZeiterfassungOrt().RemoveNullAndWhitespace();
                        AppSettings.ZeiterfassungOrtList = string.Join(";", zeitErfO);
                        break;
                    case "ZeiterfassungBetreff":
                        var zeitErfB = AppData.GetZeiterfassungBetreff().RemoveNullAndWhitespace();
                        AppSettings.ZeiterfassungBetreffList = string.Join(";", zeitErfB);
                        break;
                    case "ZeiterfassungBeschreibung":
                        var zeitErfBeschr = AppData.GetZeiterfassungBeschreibung().RemoveNullAndWhitespace();
                        AppSettings.ZeiterfassungBeschreibungList = string.Join(";", zeitErfBeschr);
                        break;

                    case "Kontonummer":
                        var bankKto = AppData.GetKontonummer().RemoveNullAndWhitespace();
                        AppSettings.KontonummerList = string.Join(";", bankKto);
                        break;
                }

                // Runs after every case, including when no case matched, because the switch has no
                // default branch. Passing an empty name follows the property-change convention for
                // "all properties changed", so every binding to a static AppSettings property is
                // refreshed; if TextOfList is bound to the rebuilt setting, this refresh is what
                // sends the new string through OnCoerceEditValue into the editor.
                AppSettings.NotifyStaticPropertyChanged(string.Empty);

            }
            catch (Exception e)
            {
                // Errors from any query or settings write are logged through HandleException and
                // then shown to the user. The setting being rebuilt keeps its previous value on
                // failure, because the assignment only happens after the query and the join have
                // completed.
                e.HandleException();
                e.ShowExceptionMessageBox();
            }
            finally
            {
                // Clearing the override returns cursor control to the normal per-element cursors.
                Mouse.OverrideCursor = null;
            }

        }

        /// <summary>
        /// Returns the joined string instead of storing it, and the caller assigns it to the right
        /// DokFeld property. The selector is a plain delegate evaluated on Dokument objects by
        /// AppData.GetDokFeld.
        /// </summary>
        private string SetDokFeldList(Func<Dokument, string?> pFunc)
        {
            return string.Join(";", AppData.GetDokFeld(pFunc).RemoveNullAndWhitespace());
        }

        /// <summary>
        /// The product selector is an expression tree, the form Entity Framework needs to translate
        /// a property access into a column query, while the position selector is a plain delegate
        /// applied to Position objects. The product values are put into a hash set, so each
        /// distinct value is passed once to GetProduktFeld together with the position selector.
        /// </summary>
        private string SetProdFeldList(System.Linq.Expressions.Expression<Func<Produkt, string?>> pSelectProd, Func<Position, string?> pSelectPos)
        {
            List<string?> prodFeld = AppData.GetProduktFeld(ProduktDataAccess.GetColumnValues(pSelectProd).ToHashSet(), pSelectPos).RemoveNullAndWhitespace();
            return string.Join(";", prodFeld);
        }

        /// <summary>
        /// Both selectors are plain delegates: the first reads the field from Kunde, the second
        /// reads the KundeFeld property from Dokument, and GetKundeFeld receives both; the result
        /// is joined with semicolons like every other list.
        /// </summary>
        private string SetKundeFeldList(Func<Kunde, string?> pSelectKunde, Func<Dokument, string?> pSelectDokKundeFeld)
        {
            return string.Join(";", AppData.GetKundeFeld(pSelectKunde, pSelectDokKundeFeld).RemoveNullAndWhitespace());
        }
    }
}
