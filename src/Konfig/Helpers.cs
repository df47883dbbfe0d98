/*
 * Shared static helpers that several screens call to search and filter records, fill date-range
 * editors and format data for display, files and export. Most search helpers follow one pattern: a
 * Status check picks either records whose Status is 200 or all others, then an empty search text
 * matches everything, or each searchable field is tried through Common.SearchFields. The document
 * search first filters by date, then runs a field search and a position search in parallel, merges
 * the results and sorts them. The remaining helpers do not depend on each other, with a few
 * exceptions. ReplaceText relies on MakeDictionaryFromRootObject. The chart-of-accounts helpers
 * share the "Name (Number)" text format and the Regex field. The image helpers run in a fixed
 * order: load, convert to 96 dpi, then re-encode.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using SelteFen.AppDataSettings;
using SelteFen.DataAccessLogic;
using SelteFen.DAL;
using SelteFen.DAL.ViewItems;
using SelteFen.Import;
using SelteFen.Import.Restext;
using SelteFen.UserControls;
using Application = System.Windows.Application;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.Konfig
{
    /// <summary>
    /// Static helpers only; the only state is PropertiesWhatNotNeed and the compiled Regex field,
    /// and neither depends on call order.
    /// </summary>
    public static class Helpers
    {
        #region Methods

        /// <summary>
        /// Property names that MakeDictionaryFromRootObject skips both on the root objects and one
        /// level down. The set is public and mutable, so a name added anywhere affects every later
        /// ReplaceText call.
        /// </summary>
        public static HashSet<string> PropertiesWhatNotNeed = new()
        {
            "ProduktLieferantenList",
            "KundeUserPassDataList",
            "AnhaengeBinded",
            "AnhaengeList"
        };

        /// <summary>
        /// Matches an opening parenthesis, 4 to 6 digits and a closing parenthesis, as in "Miete
        /// (4500)". GetKontoNummer and GetKontoWithoutNummer use it to split an account entry into
        /// its name and number.
        /// </summary>
        private static readonly Regex Regex = new(@"\(\d{4,6}\)");

        /// <summary>
        /// Replaces placeholders such as "[Nummer]" or "[Kunde.Name]" in pText with values taken
        /// from the properties of the given objects. Placeholders without a matching key are left
        /// in the text unchanged.
        /// </summary>
        internal static string ReplaceText(string pText, params object[] pObjectList)
        {
            // The flat lookup is built once per call from all objects, before any placeholder is
            // examined.
            Dictionary<string, string> vProperties = MakeDictionaryFromRootObject(pObjectList);
            // A placeholder is word characters with at most one dot, in square brackets. "[a.b.c]"
            // does not match, so lookups never go deeper than the two levels the dictionary
            // provides.
            Regex vRegex = new Regex(@"\[\w*(\.)?\w*\]");
            string vResult = pText;
            // The matches are collected from the original text, so a value inserted by one
            // replacement is not scanned for placeholders again.
            foreach (object vItem in vRegex.Matches(vResult.ToNullString()))
            {
                string vItemOld = ((Match)vItem).Value.ToNullString().Replace("[", "").Replace("]", "");
                // The brackets must be escaped for the pattern. The inner name is only word
                // characters and a possible dot, so it is used as the pattern unchanged.
                string vItemOldEscaped = @"\[" + vItemOld + @"\]";
                // Regex.Replace replaces every occurrence, so a placeholder used twice is filled
                // in both places on its first match. Later matches of the same name then find
                // nothing left to replace.
                if (vProperties.ContainsKey(vItemOld))
                    vResult = Regex.Replace(
                        vResult,
                        vItemOldEscaped,
                        vProperties[vItemOld]);
            }
            return vResult;
        }

        /// <summary>
        /// Flattens the public properties of each object into a name-to-text map. A top-level
        /// property gives a key such as "Nummer". Each property of a non-null property value gives
        /// a key such as "Kunde.Name". Values are converted with ToFormatString.
        /// </summary>
        internal static Dictionary<string, string> MakeDictionaryFromRootObject(object[] pObjectList)
        {
            Dictionary<string, string> vProperties = new();
            List<Dictionary<string, NameValue>> vList = new();

            // A null array gives an empty dictionary, and null entries inside the array are
            // skipped.
            if (pObjectList != null)
            {
                foreach (object vObj in pObjectList)
                {
                    if (vObj != null)
                    {
                        // The filtered property list is reused below, so excluded properties are
                        // neither read as values nor descended into.
                        List<PropertyInfo> vPropInfo = vObj.GetType().GetProperties().Where(x => !PropertiesWhatNotNeed.Contains(x.Name)).ToList();
                        Dictionary<string, NameValue> vFirstDic = vPropInfo.Select(
                                vPropertyInfo => new NameValue
                                {
                                    Name = vPropertyInfo.Name,
                                    Value = vPropertyInfo.GetValue(vObj, null).ToFormatString()
                                })
                            .ToDictionary(pX => pX.Name, pX => pX);
                        vList.Add(vFirstDic);

                        // Second level: each non-null property value is reflected in turn. Strings
                        // and other simple types are descended into as well and give keys such as
                        // "Name.Length".
                        foreach (PropertyInfo vPropertyInfo in vPropInfo)
                        {
                            object vProp = vPropertyInfo.GetValue(vObj, null);

                            if (vProp != null)
                            {
                                List<PropertyInfo> vPropInfo2 = vProp.GetType().GetProperties()
                                    .Where(x => !PropertiesWhatNotNeed.Contains(x.Name)).ToList();
                                Dictionary<string, NameValue>
                                    vSecondDic = new Dictionary<string, NameValue>();

                                foreach (PropertyInfo vPropertyInfoXX in vPropInfo2)
                                {
                                    // Indexed properties, such as a string's Chars or a list's
                                    // Item, cannot be read without arguments, so they are skipped
                                    // here.
                                    if (vPropertyInfoXX.GetIndexParameters().Length == 0)
                                    {
                                        NameValue vNameValueXx = new()
                                        {
                                            Name = vPropertyInfo.Name + "." + vPropertyInfoXX.Name,
                                            Value = vPropertyInfoXX.GetValue(vProp).ToFormatString()
                                        };
                                        vSecondDic.Add(vNameValueXx.Name, vNameValueXx);
                                    }
                                }
                                // Each object and each nested value adds its own dictionary. The
                                // merge below decides which entry wins when keys repeat.
                                vList.Add(vSecondDic);
                            }
                        }
                    }
                }

                // Dictionaries are merged in the order they were added, and ContainsKey keeps the
                // first value for a key. With two root objects that both have "Nummer", the first
                // object in pObjectList supplies the value.
                foreach (var vItem in vList.SelectMany(pXx => pXx).ToList().Distinct())
                    if (!vProperties.ContainsKey(vItem.Key))
                        vProperties.Add(vItem.Key, vItem.Value.Value);
            }
            return vProperties;
        }

        /// <summary>
        /// Builds the template folder beside the executable. For es-ES, en-GB and hu-HU the result
        /// is the language subfolder without a trailing backslash. Every other language gets the
        /// base "Vorlagen\" folder with a trailing backslash, so callers that append file names
        /// must allow for both forms.
        /// </summary>
        internal static string GetStandardVorlagenVerzeichnisPfad()
        {
            string vResult;
            string vVorlagenFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Vorlagen\";

            switch (UserSettings.CurrentLanguage)
            {
                case "es-ES":
                    vResult = vVorlagenFolder + "es-ES";
                    break;
                case "en-GB":
                    vResult = vVorlagenFolder + "en-GB";
                    break;
                case "hu-HU":
                    vResult = vVorlagenFolder + "hu-HU";
                    break;
                default:
                    vResult = vVorlagenFolder;
                    break;
            }

            return vResult;
        }

        /// <summary>
        /// This path and the three below are built the same way: the folder of the executing
        /// assembly, a fixed subfolder name and a trailing backslash, so a file name can be
        /// appended directly.
        /// </summary>
        internal static string GetStandardWorkPfad() => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Work\";

        internal static string GetBelegePfad() => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Belege\";
        
        internal static string GetAttachmentsPfad() => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Attachments\";

        internal static string GetERechnungPfad() => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\ERechnung\";

        /// <summary>
        /// A null document type falls back to the standard invoice control instead of throwing.
        /// </summary>
        internal static ControlType GetUserControlName(int? pDokumentTyp)
        {
            if (pDokumentTyp != null)
                return GetUserControlName((DokumentTyp)pDokumentTyp.Value);
            return ControlType.RechnungenControl;
        }

        /// <summary>
        /// The control of a document type given as its number.
        /// </summary>
        internal static ControlType GetUserControlName(this int pDokumentTyp) => GetUserControlName((DokumentTyp)pDokumentTyp);

        /// <summary>
        /// Maps each document type to the control that shows documents of that type. Types without
        /// a case, and undefined values, open the standard invoice control.
        /// </summary>
        internal static ControlType GetUserControlName(this DokumentTyp pDokumentTyp)
        {
            switch (pDokumentTyp)
            {
                case DokumentTyp.Registrierkasse:
                    return ControlType.KassaControl;
                case DokumentTyp.Angebot:
                    return ControlType.AngeboteControl;

                case DokumentTyp.Rechnung:
                    return ControlType.RechnungenControl;

                case DokumentTyp.Auftragsbestätigung:
                    return ControlType.AufträgeControl;
                
                case DokumentTyp.Lieferschein:
                    return ControlType.LieferscheineControl;
                
                case DokumentTyp.Gutschrift:
                    return ControlType.GutschriftenControl;

                case DokumentTyp.Vertrag:
                    return ControlType.VertragControl;

                case DokumentTyp.OffenerAuftrag:
                    return ControlType.OffenerAuftragControl;

                case DokumentTyp.Brief:
                    return ControlType.BriefControl;

                case DokumentTyp.Bestellung:
                    return ControlType.BestellungControl;

                case DokumentTyp.Wareneingang:
                    return ControlType.WareneingangControl;

                // The three reminder levels share one control, so they appear on a common screen.
                case DokumentTyp.Zahlungserinnerung:
                case DokumentTyp.ErsteMahnung:
                case DokumentTyp.LetzteMahnung:
                    return ControlType.MahnungenControl;

                case DokumentTyp.Rechnung2:
                    return ControlType.Rechnungen2Control;

                case DokumentTyp.Rechnung3:
                    return ControlType.Rechnungen3Control;

                case DokumentTyp.Rechnung4:
                    return ControlType.Rechnungen4Control;

                case DokumentTyp.Rechnung5:
                    return ControlType.Rechnungen5Control;

                case DokumentTyp.Rechnung6:
                    return ControlType.Rechnungen6Control;

                case DokumentTyp.Rechnung7:
                    return ControlType.Rechnungen7Control;

                case DokumentTyp.Rechnung8:
                    return ControlType.Rechnungen8Control;

                case DokumentTyp.Rechnung9:
                    return ControlType.Rechnungen9Control;

                case DokumentTyp.Rechnung10:
                    return ControlType.Rechnungen10Control;

                case DokumentTyp.ERechnung:
                    return ControlType.ERechnungDokControl;

                default:
                    return ControlType.RechnungenControl;
            }
        }

        /// <summary>
        /// Tests one document against a search text. Returns true only if the document passes the
        /// Status check and either the search text is blank or at least one listed field is matched
        /// by Common.SearchFields.
        /// </summary>
        internal static bool SearchInDokument(string pSearch, Dokument pDokument, bool pIsShowJustDeleted = false)
        {
            // The Status check reduces to this: with pIsShowJustDeleted false only Status other
            // than 200 passes, and with it true only Status 200 passes. For example false with
            // Status 5 gives 1, and true with Status 5 gives 0.
            if ((pIsShowJustDeleted == false && pDokument.Status != (int)DokumentStatus.Deleted
                    ? 1
                    : pIsShowJustDeleted ? (pDokument.Status == (int)DokumentStatus.Deleted ? 1 : 0) : 0) == 1)
                return string.IsNullOrWhiteSpace(pSearch) || Common.SearchFields(pSearch, pDokument.Name) 
                    || Common.SearchFields(pSearch, pDokument.Nummer) || Common.SearchFields(pSearch, pDokument.Firma) 
                    || Common.SearchFields(pSearch, pDokument.Kundenreferenz)  || Common.SearchFields(pSearch, pDokument.Abteilung) 
                    || Common.SearchFields(pSearch, pDokument.AdrStrasse) || Common.SearchFields(pSearch, pDokument.AdrPostfach) 
                    || Common.SearchFields(pSearch, pDokument.AdrPlz) || Common.SearchFields(pSearch, pDokument.AdrOrt)
                    || Common.SearchFields(pSearch, pDokument.AdrLand) || Common.SearchFields(pSearch, pDokument.LiefAdresseGesamt)
                    || Common.SearchFields(pSearch, pDokument.LiefPostfach) || Common.SearchFields(pSearch, pDokument.Betreff)
                    || Common.SearchFields(pSearch, pDokument.AnredeTitleName) || Common.SearchFields(pSearch, pDokument.Vorname) 
                    || Common.SearchFields(pSearch, pDokument.Referenz) || Common.SearchFields(pSearch, pDokument.Zahl1) 
                    || Common.SearchFields(pSearch, pDokument.Zahl2) || Common.SearchFields(pSearch, pDokument.Zahl3) 
                    || Common.SearchFields(pSearch, pDokument.Zahl4) || Common.SearchFields(pSearch, pDokument.Zahl5) 
                    || Common.SearchFields(pSearch, pDokument.Zahl6) || Common.SearchFields(pSearch, pDokument.Zahl7) 
                    || Common.SearchFields(pSearch, pDokument.Zahl8) || Common.SearchFields(pSearch, pDokument.Zahl9) 
                    || Common.SearchFields(pSearch, pDokument.Zahl10) || Common.SearchFields(pSearch, pDokument.Feld1) 
                    || Common.SearchFields(pSearch, pDokument.Feld2) || Common.SearchFields(pSearch, pDokument.Feld3) 
                    || Common.SearchFields(pSearch, pDokument.Feld4) || Common.SearchFields(pSearch, pDokument.Feld5) 
                    || Common.SearchFields(pSearch, pDokument.Feld6) || Common.SearchFields(pSearch, pDokument.Feld7) 
                    || Common.SearchFields(pSearch, pDokument.Feld8) || Common.SearchFields(pSearch, pDokument.Feld9) 
                    || Common.SearchFields(pSearch, pDokument.Feld10) || Common.SearchFields(pSearch, pDokument.Feld11) 
                    || Common.SearchFields(pSearch, pDokument.Feld12) || Common.SearchFields(pSearch, pDokument.Feld13) 
                    || Common.SearchFields(pSearch, pDokument.Feld14) || Common.SearchFields(pSearch, pDokument.Feld15) 
                    || Common.SearchFields(pSearch, pDokument.Feld16) || Common.SearchFields(pSearch, pDokument.Feld17) 
                    || Common.SearchFields(pSearch, pDokument.Feld18) || Common.SearchFields(pSearch, pDokument.Feld19) 
                    || Common.SearchFields(pSearch, pDokument.Feld20) || Common.SearchFields(pSearch, pDokument.Datum1) 
                    || Common.SearchFields(pSearch, pDokument.Datum2) || Common.SearchFields(pSearch, pDokument.Datum3) 
                    || Common.SearchFields(pSearch, pDokument.Datum4) || Common.SearchFields(pSearch, pDokument.Datum5) 
                    || Common.SearchFields(pSearch, pDokument.Datum6) || Common.SearchFields(pSearch, pDokument.KundeFeld1) 
                    || Common.SearchFields(pSearch, pDokument.KundeFeld2) || Common.SearchFields(pSearch, pDokument.KundeFeld3) 
                    || Common.SearchFields(pSearch, pDokument.KundeFeld4) || Common.SearchFields(pSearch, pDokument.KundeFeld5) 
                    || Common.SearchFields(pSearch, pDokument.KundeFeld6) || Common.SearchFields(pSearch, pDokument.KundeFeld7) 
                    || Common.SearchFields(pSearch, pDokument.KundeFeld8) || Common.SearchFields(pSearch, pDokument.KundeFeld9) 
                    || Common.SearchFields(pSearch, pDokument.KundeFeld10) || Common.SearchFields(pSearch, pDokument.KundeFeld11) 
                    || Common.SearchFields(pSearch, pDokument.KundeFeld12) || Common.SearchFields(pSearch, pDokument.KundeFeld13) 
                    || Common.SearchFields(pSearch, pDokument.KundeFeld14) || Common.SearchFields(pSearch, pDokument.KundeFeld15) 
                    || Common.SearchFields(pSearch, pDokument.KundeFeld16) || Common.SearchFields(pSearch, pDokument.KundeFeld17) 
                    || Common.SearchFields(pSearch, pDokument.KundeFeld18) || Common.SearchFields(pSearch, pDokument.KundeFeld19) 
                    || Common.SearchFields(pSearch, pDokument.KundeFeld20) || Common.SearchFields(pSearch, pDokument.KundeZahl1) 
                    || Common.SearchFields(pSearch, pDokument.KundeZahl2) || Common.SearchFields(pSearch, pDokument.KundeZahl3) 
                    || Common.SearchFields(pSearch, pDokument.KundeZahl4) || Common.SearchFields(pSearch, pDokument.KundeZahl5) 
                    || Common.SearchFields(pSearch, pDokument.KundeZahl6) || Common.SearchFields(pSearch, pDokument.KundeZahl7) 
                    || Common.SearchFields(pSearch, pDokument.KundeZahl8) || Common.SearchFields(pSearch, pDokument.KundeZahl9) 
                    || Common.SearchFields(pSearch, pDokument.KundeZahl10) || Common.SearchFields(pSearch, pDokument.KundeDatum1) 
                    || Common.SearchFields(pSearch, pDokument.KundeDatum2) || Common.SearchFields(pSearch, pDokument.KundeDatum3) 
                    || Common.SearchFields(pSearch, pDokument.KundeDatum4) || Common.SearchFields(pSearch, pDokument.KundeDatum5) 
                    || Common.SearchFields(pSearch, pDokument.KundeDatum6) || Common.SearchFields(pSearch, pDokument.Nachname) 
                    || Common.SearchFields(pSearch, pDokument.KundeName) || Common.SearchFields(pSearch, pDokument.Kundennummer);
            return false;
        }


        /// <summary>
        /// Full document search: filters by date, searches document fields and position fields in
        /// parallel, merges the hits and sorts them unless pNeedOrdering is false.
        /// </summary>
        public static IEnumerable<Dokument> SearchInDokument(string pSearch, IEnumerable<Dokument> pDokumentListe,
            DateTime? pVon = null, DateTime? pBis = null, IEnumerable<Position> pPositions = null, bool pJustShowDeletedItems = false, bool pNeedOrdering = true)
        {

            // A null source list gives an empty list, so callers can bind the result without a
            // null check.
            if (pDokumentListe == null)
                return new List<Dokument>();

            List<Dokument> vDoksPositionsSearched = new();
            List<Dokument> vDoksSearched = new();
            // The date filter runs first and both searches below work on its result, so a position
            // hit never brings back a document outside the date range.
            List<Dokument> vListFilteredByDate = DoksFilterDate(pDokumentListe, pVon, pBis);

            // Both tasks write to captured locals. Task.WaitAll below must finish before those
            // locals are read, and an exception in either task surfaces from WaitAll as an
            // AggregateException.
            Task vTask1 = Task.Run(() =>
            {
                vDoksSearched = DoksSearched(pSearch, vListFilteredByDate, pJustShowDeletedItems);
            });

            Task vTask2 = Task.Run(() =>
            {
                // The position search runs only when there is both search text and a position
                // list. Otherwise vDoksPositionsSearched stays the empty list created above.
                if (!string.IsNullOrEmpty(pSearch) && pPositions != null)
                    vDoksPositionsSearched = DoksPositionsSearched(pSearch, vListFilteredByDate, pPositions);
            });

            Task.WaitAll(vTask1, vTask2);
            // Union drops documents that were found both by their own fields and through a
            // position, so each document appears once.
            var vUnion = vDoksSearched.Union(vDoksPositionsSearched);

            List<Dokument> vAllDoks = vUnion.ToList();

            if (pNeedOrdering)
                vAllDoks = SortDokuments(vAllDoks);

            return vAllDoks;
        }

        /// <summary>
        /// Sorts newest first. With UseSpecialSort the documents are ordered by year text, then
        /// month text, then Nummer descending, so the day within a month has no effect and Nummer
        /// decides within each month. Otherwise they are ordered by full date, then Nummer.
        /// </summary>
        public static List<Dokument> SortDokuments(List<Dokument> vAllDoks)
        {
            if (AppSettings.UseSpecialSort)
                vAllDoks = vAllDoks.OrderByDescending(pX => pX.Datum.ToNullString("yyyy"))
                    .ThenByDescending(pX => pX.Datum.ToNullString("MM"))
                    .ThenByDescending(pX => pX.Nummer).ToList();
            else
                vAllDoks = vAllDoks.OrderByDescending(pX => pX.Datum.ToNullDate()).ThenByDescending(pX => pX.Nummer).ToList(); // mind. ab Datum desc
            return vAllDoks;
        }

        /// <summary>
        /// Both bounds are optional. The upper bound is moved one day later and compared with
        /// "&gt;", so a pBis of 31.03 at midnight keeps documents dated any time on 31.03. A
        /// document whose Datum is null fails any bound that is set, because the lifted comparison
        /// is false.
        /// </summary>
        private static List<Dokument> DoksFilterDate(IEnumerable<Dokument> pDokumentListe, DateTime? pVon, DateTime? pBis)
        {
            return pDokumentListe.Where(vX =>
                (pVon == null || (pVon <= vX.Datum)) &&
                (pBis == null || (pBis.Value.AddDays(1) > vX.Datum))).ToList();
        }

        /// <summary>
        /// Applies the single-document search to each item. This includes the Status check, so the
        /// pJustShowDeletedItems choice is enforced here.
        /// </summary>
        private static List<Dokument> DoksSearched(string pSearch, IEnumerable<Dokument> pDokumentListe, bool pJustShowDeletedItems)
        {
            return pDokumentListe.Where(vX => SearchInDokument(pSearch, vX, pJustShowDeletedItems)).ToList();
        }

        /// <summary>
        /// Finds positions whose own fields match the search text. It then returns every document
        /// in pDokumentListe whose ID equals a matching position's DokumentID.
        /// </summary>
        private static List<Dokument> DoksPositionsSearched(string pSearch, IEnumerable<Dokument> pDokumentListe, IEnumerable<Position> pPositions)
        {
            var vPositions = pPositions.Where(vX =>
                Common.SearchFields(pSearch, vX.Name) || Common.SearchFields(pSearch, vX.Beschreibung) || Common.SearchFields(pSearch, vX.Einheit)
                || Common.SearchFields(pSearch, vX.Kategorie) || Common.SearchFields(pSearch, vX.Subkategorie) || Common.SearchFields(pSearch, vX.Datum1) || Common.SearchFields(pSearch, vX.Datum2)
                || Common.SearchFields(pSearch, vX.Datum3) || Common.SearchFields(pSearch, vX.Datum4) || Common.SearchFields(pSearch, vX.Datum5)
                || Common.SearchFields(pSearch, vX.Datum6) || Common.SearchFields(pSearch, vX.Zahl1) || Common.SearchFields(pSearch, vX.Zahl2)
                || Common.SearchFields(pSearch, vX.Zahl3) || Common.SearchFields(pSearch, vX.Zahl4) || Common.SearchFields(pSearch, vX.Zahl5)
                || Common.SearchFields(pSearch, vX.Zahl6) || Common.SearchFields(pSearch, vX.Zahl7) || Common.SearchFields(pSearch, vX.Zahl8)
                || Common.SearchFields(pSearch, vX.Zahl9) || Common.SearchFields(pSearch, vX.Zahl10) || Common.SearchFields(pSearch, vX.Feld1)
                || Common.SearchFields(pSearch, vX.Feld2) || Common.SearchFields(pSearch, vX.Feld3) || Common.SearchFields(pSearch, vX.Feld4)
                || Common.SearchFields(pSearch, vX.Feld5) || Common.SearchFields(pSearch, vX.Feld6) || Common.SearchFields(pSearch, vX.Feld7)
                || Common.SearchFields(pSearch, vX.Feld8) || Common.SearchFields(pSearch, vX.Feld9) || Common.SearchFields(pSearch, vX.Feld10)
                || Common.SearchFields(pSearch, vX.Feld11) || Common.SearchFields(pSearch, vX.Feld12) || Common.SearchFields(pSearch, vX.Feld13)
                || Common.SearchFields(pSearch, vX.Feld14) || Common.SearchFields(pSearch, vX.Feld15) || Common.SearchFields(pSearch, vX.Feld16)
                || Common.SearchFields(pSearch, vX.Feld17) || Common.SearchFields(pSearch, vX.Feld18) || Common.SearchFields(pSearch, vX.Feld19) || Common.SearchFields(pSearch, vX.Feld20)
            ).ToList();

            // Join yields a document once per matching position. Duplicates are removed later by
            // Union in the caller.
            return pDokumentListe.Join(vPositions, pDok => pDok.ID, pX => pX.DokumentID, (vDok, vX) => vDok).ToList();
        }

        /// <summary>
        /// Searches contract view items by name, date, status text, number, customer and interval
        /// fields. A null list gives an empty list, and results are ordered by Nummer descending.
        /// </summary>
        public static IEnumerable<VertragViewItem> SearchInVerträge(string pSearch, List<VertragViewItem> pMainDataList)
        {
            if (pMainDataList == null)
                return new List<VertragViewItem>();
            return pMainDataList.Where(vX =>
                Common.SearchFields(pSearch, vX.Name) || Common.SearchFields(pSearch, vX.Datum)
                || Common.SearchFields(pSearch, vX.StatusText) || Common.SearchFields(pSearch, vX.Nummer)
                || Common.SearchFields(pSearch, vX.Kunde) || Common.SearchFields(pSearch, vX.IntervalTyp) || Common.SearchFields(pSearch, vX.Interval)).OrderByDescending(vX => vX.Nummer).ToList();
        }

        /// <summary>
        /// Builds "Strasse, Plz Ort, Postfach, Land" and returns null when all five parts are
        /// blank. Empty parts leave gaps that the replace below only partly collapses. For example
        /// Strasse "S", Ort "O" and Land "L" give "S,  O, , L", which becomes "S,  O, L".
        /// </summary>
        public static string FormatAdresse(string pStrasse, string pPlz, string pOrt, string pPostfach, string pLand)
        {
            if (string.IsNullOrWhiteSpace(pPlz) && string.IsNullOrWhiteSpace(pOrt) &&
                string.IsNullOrWhiteSpace(pStrasse) && string.IsNullOrWhiteSpace(pPostfach) &&
                string.IsNullOrWhiteSpace(pLand))
                return null;
            string vStr = pStrasse + ", " + pPlz + " " + pOrt + ", " + pPostfach + ", " + pLand;
            // One pass of Replace does not catch overlapping runs, and inner double spaces stay.
            // Only the outer ends are trimmed.
            vStr = vStr.Replace(", , ", ", ").Trim();
            // After trimming, at most one trailing comma is removed, and the text is not trimmed
            // again afterwards.
            if (vStr.EndsWith(","))
                vStr = vStr.Remove(vStr.Length - 1);
            return vStr;
        }

        /// <summary>
        /// Same scheme as the overload above, with the name first. The order of the parts is
        /// "Vorname Nachname, Plz Ort, Strasse, Postfach, Land".
        /// </summary>
        public static string FormatAdresse(string pVorname, string pNachname, string pStrasse, string pPlz, string pOrt,
            string pPostfach, string pLand)
        {
            if (string.IsNullOrWhiteSpace(pVorname) && string.IsNullOrWhiteSpace(pNachname) &&
                string.IsNullOrWhiteSpace(pPlz) && string.IsNullOrWhiteSpace(pOrt) &&
                string.IsNullOrWhiteSpace(pStrasse) && string.IsNullOrWhiteSpace(pPostfach) &&
                string.IsNullOrWhiteSpace(pLand))
                return null;
            string vStr = pVorname + " " + pNachname + ", " + pPlz + " " + pOrt + ", " + pStrasse + ", " + pPostfach + ", " +
                          pLand;
            vStr = vStr.Replace(", , ", ", ").Trim();
            if (vStr.EndsWith(","))
                vStr = vStr.Remove(vStr.Length - 1);
            return vStr;
        }

        /// <summary>
        /// Joins salutation, optional title, first name and last name with single spaces. Trim only
        /// cleans the ends, so an empty middle part leaves a double space, as in "Herr  Muster"
        /// when Vorname is empty.
        /// </summary>
        public static string FormatAnredeTitelName(string pAnrede, string pVorname, string pNachname, string pTitel)
        {
            return string.IsNullOrEmpty(pTitel)
                ? (pAnrede + " " + pVorname + " " + pNachname).Trim()
                : (pAnrede + " " + pTitel + " " + pVorname + " " + pNachname).Trim();
        }

        /// <summary>
        /// Same as FormatAnredeTitelName without the salutation; the title comes first only when it
        /// is not empty.
        /// </summary>
        public static string FormatTitelName(string pVorname, string pNachname, string pTitel)
        {
            return string.IsNullOrEmpty(pTitel) ? (pVorname + " " + pNachname).Trim() : (pTitel + " " + pVorname + " " + pNachname).Trim();
        }

        public static string MakeVersionString(System.Version pVer) => pVer.ToString().Substring(0, pVer.ToString().Length - 2);

        public static System.Version GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>
        /// Rounds to the number of price decimals set in AppSettings, using the half-away-from-zero
        /// scheme of RoundToDecimal.
        /// </summary>
        public static decimal? RoundToPreisDecimal(this decimal? pValue)
        {
            return RoundToDecimal(pValue, AppSettings.NachkommastellenPreis);
        }

        /// <summary>
        /// Rounds half away from zero. The value is scaled by 10^pDecimals, 0.5 is added and the
        /// result is floored. Negative values take the same path on their absolute value and are
        /// negated afterwards. With 2 decimals, 2.345 gives floor(234.5 + 0.5) / 100 = 2.35, and
        /// -2.345 gives -2.35. Null gives null.
        /// </summary>
        public static decimal? RoundToDecimal(decimal? pValue, int pDecimals)
        {
            if (pValue != null)
            {
                // Math.Pow works in double, so the power of ten is converted to decimal before it
                // is used.
                decimal vDivide = (decimal)Math.Pow(10, pDecimals);
                return pValue >= 0 ? Math.Floor(pValue.Value * vDivide + 0.5m) / vDivide : -(Math.Floor(Math.Abs(pValue.Value) * vDivide + 0.5m) / vDivide);
            }

            return null;
        }

        /// <summary>
        /// Uses the ZUGFeRD decimal count from AppSettings; all other rounding rules are those of
        /// RoundToDecimal.
        /// </summary>
        public static decimal? RoundZugferdDecimal(this decimal? pValue)
        {
            return RoundToDecimal(pValue, AppSettings.ZugferdDecimalRounding);
        }

        public static decimal? RoundTo2Decimal(this decimal? pValue)
        {
            return RoundToDecimal(pValue, 2);
        }

        public static decimal? RoundTo4Decimal(decimal? pValue)
        {
            return RoundToDecimal(pValue, 4);
        }

        /// <summary>
        /// The "0.00" format uses the current culture's decimal separator, so 3 gives "3.00" or
        /// "3,00" depending on the culture.
        /// </summary>
        public static string To2DecimalString(decimal pValue)
        {
            return pValue.ToString("0.00");
        }

        /// <summary>
        /// Turns null, empty and whitespace-only text into an empty string and returns any other
        /// text unchanged, without trimming it.
        /// </summary>
        public static string Clean(string pString)
        {
            return !string.IsNullOrWhiteSpace(pString) ? pString : string.Empty;
        }

        /// <summary>
        /// Fills the two date editors from the preset chosen in the combo box. The handler is
        /// detached first and attached again afterwards, so setting Von and Bis in code does not
        /// run the handler twice, once per editor.
        /// </summary>
        internal static void ComputeDateValues(this ComboBoxEdit pCbDatumFilter, DevExpress.Xpf.Editors.DateEdit pTbDatumVon, DevExpress.Xpf.Editors.DateEdit pTbDatumBis, EditValueChangedEventHandler pTbDatumVonOnEditValueChanged = null)
        {
            if (pTbDatumVonOnEditValueChanged != null)
            {
                pTbDatumVon.EditValueChanged -= pTbDatumVonOnEditValueChanged;
                pTbDatumBis.EditValueChanged -= pTbDatumVonOnEditValueChanged;
            }

            SetVonAndBisFromPeriod(pCbDatumFilter, pTbDatumVon, pTbDatumBis);

            if (pTbDatumVonOnEditValueChanged != null)
            {
                pTbDatumVon.EditValueChanged += pTbDatumVonOnEditValueChanged;
                pTbDatumBis.EditValueChanged += pTbDatumVonOnEditValueChanged;
            }
        }

        /// <summary>
        /// Index 0 clears both dates. Indexes 1 to 12 are fixed presets relative to today, and from
        /// 13 on each item names a year. The combo box items must keep this order for the presets
        /// to match.
        /// </summary>
        public static void SetVonAndBisFromPeriod(ComboBoxEdit pCbDatumFilter, DevExpress.Xpf.Editors.DateEdit pTbDatumVon, DevExpress.Xpf.Editors.DateEdit pTbDatumBis)
        {
            if (pCbDatumFilter.SelectedIndex == 0)
            {
                pTbDatumVon.EditValue = null;
                pTbDatumBis.EditValue = null;
            }
            else if (pCbDatumFilter.SelectedIndex == 1) //today
            {
                pTbDatumVon.EditValue = DateTime.Now.Date;
                pTbDatumBis.EditValue = DateTime.Now.Date;
            }
            else if (pCbDatumFilter.SelectedIndex == 2) // yesterday
            {
                pTbDatumVon.EditValue = DateTime.Now.Date.AddDays(-1);
                pTbDatumBis.EditValue = DateTime.Now.Date.AddDays(-1);
            }
            else if (pCbDatumFilter.SelectedIndex == 3) // this week
            {
                // DayOfWeek counts Sunday as 0, so adding 6 modulo 7 gives the days since Monday,
                // with Sunday as the last day of the week. Adding 6 to Monday gives Sunday. On a
                // Wednesday (3) the range runs from two days before to four days after today.
                pTbDatumVon.EditValue = DateTime.Today.AddDays(-1 * (((int)DateTime.Today.DayOfWeek + 6) % 7));
                pTbDatumBis.EditValue = DateTime.Today.AddDays(-1 * (((int)DateTime.Today.DayOfWeek + 6) % 7)).AddDays(6);
            }
            else if (pCbDatumFilter.SelectedIndex == 4) // last week
            {
                pTbDatumVon.EditValue = DateTime.Today.AddDays(-1 * (((int)DateTime.Today.DayOfWeek + 6) % 7)).AddDays(-7);
                pTbDatumBis.EditValue = DateTime.Today.AddDays(-1 * (((int)DateTime.Today.DayOfWeek + 6) % 7)).AddDays(6).AddDays(-7);
            }
            else if (pCbDatumFilter.SelectedIndex == 5) // this month
            {
                pTbDatumVon.EditValue = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                // The first day of next month minus one day gives the last day of the current
                // month, whatever its length.
                pTbDatumBis.EditValue = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddDays(-1);
            }
            else if (pCbDatumFilter.SelectedIndex == 6) // last month
            {
                pTbDatumVon.EditValue = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
                // Adding and then removing one month returns to the first of this month, so the
                // end is the last day of the previous month.
                pTbDatumBis.EditValue = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddMonths(-1).AddDays(-1);
            }
            else if (pCbDatumFilter.SelectedIndex == 7) // two months ago
            {
                pTbDatumVon.EditValue = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-2);
                pTbDatumBis.EditValue = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1)
                    .AddMonths(-2).AddDays(-1);
            }
            else if (pCbDatumFilter.SelectedIndex == 8) // this quartal
            {
                // Integer division maps months to the first month of their quarter. For August
                // (8), (8 - 1) / 3 * 3 + 1 = 2 * 3 + 1 = 7, so the quarter runs from July 1 to
                // September 30.
                int vQStartingMonth = (DateTime.Now.Month - 1) / 3 * 3 + 1;
                DateTime vQStart = new DateTime(DateTime.Now.Year, vQStartingMonth, 1).Date;

                pTbDatumVon.EditValue = vQStart;
                pTbDatumBis.EditValue = vQStart.AddMonths(3).AddDays(-1);
            }
            else if (pCbDatumFilter.SelectedIndex == 9) // last Quartal
            {
                int vQStartingMonth = (DateTime.Now.Month - 1) / 3 * 3 + 1;
                DateTime vQStart = new DateTime(DateTime.Now.Year, vQStartingMonth, 1).Date;

                pTbDatumVon.EditValue = vQStart.AddMonths(-3);
                // The end of last quarter is the day before this quarter starts, so no month
                // lengths have to be handled.
                pTbDatumBis.EditValue = vQStart.AddDays(-1);
            }
            else if (pCbDatumFilter.SelectedIndex == 10) // this year
            {
                pTbDatumVon.EditValue = new DateTime(DateTime.Now.Year, 1, 1);
                pTbDatumBis.EditValue = new DateTime(DateTime.Now.Year, 12, 31);
            }
            else if (pCbDatumFilter.SelectedIndex == 11) // last year
            {
                pTbDatumVon.EditValue = new DateTime(DateTime.Now.Year - 1, 1, 1);
                pTbDatumBis.EditValue = new DateTime(DateTime.Now.Year - 1, 12, 31);
            }
            else if (pCbDatumFilter.SelectedIndex == 12) // two years ago
            {
                pTbDatumVon.EditValue = new DateTime(DateTime.Now.Year - 2, 1, 1);
                pTbDatumBis.EditValue = new DateTime(DateTime.Now.Year - 2, 12, 31);
            }
            else if (pCbDatumFilter.SelectedIndex >= 13)
            {
                // From index 13 the item text is expected as "Jahr " followed by a number.
                // Removing the prefix leaves the year, and Convert.ToInt32 throws if anything else
                // remains.
                if (pCbDatumFilter.SelectedItem is ComboBoxEditItem vSelected)
                {
                    int vJahr = Convert.ToInt32(vSelected.Content.ToNullString().Replace("Jahr ", ""));
                    pTbDatumVon.EditValue = new DateTime(vJahr, 1, 1);
                    pTbDatumBis.EditValue = new DateTime(vJahr, 12, 31);
                }
            }
        }

        /// <summary>
        /// Interest on a 360-day year: amount times rate times days / 360. For 1000, 0.05 and 30
        /// days this gives 1000 * 0.05 * 30 / 360 ≈ 4.17. Any null argument makes the result null.
        /// </summary>
        internal static decimal? CalculateZinsen(decimal? pBetrag, decimal? pZinsen, int? pFrist) => pBetrag * pZinsen * (pFrist / 360m);

        /// <summary>
        /// Rounds to the nearest 0.05 by scaling to twentieths: 12.37 * 20 = 247.4 rounds to 247,
        /// giving 12.35, and 12.38 gives 248 * 0.05 = 12.40. Exact halves round away from zero.
        /// </summary>
        internal static decimal? RappenRundung(decimal? pBetrag)
        {
            return pBetrag == null ? null : Math.Round(pBetrag.Value * 20, MidpointRounding.AwayFromZero) * 0.05m;
        }

        /// <summary>
        /// Reads a chart of accounts with one account per line. If the given file does not exist,
        /// the path from GetImportBeispielPath is tried instead, and if that is missing too, the
        /// list is empty.
        /// </summary>
        internal static List<string> FillWithValuesFromFile(string pKontenplanPfad)
        {
            List<string> vList = new();
            vList.Clear();

            string vKontenplanPfad = pKontenplanPfad;
            if (!File.Exists(vKontenplanPfad))
                vKontenplanPfad = vKontenplanPfad.GetImportBeispielPath();

            if (File.Exists(vKontenplanPfad))
            {
                // Lines are split on CRLF only, so a file with bare LF line breaks is read as a
                // single line.
                string[] vKontenplanArray = File.ReadAllText(vKontenplanPfad).Split(new[] { "\r\n" }, StringSplitOptions.None);
                foreach (string vLine in vKontenplanArray)
                {
                    string[] vlineSplitArray = vLine.Split(';');
                    if (vlineSplitArray.Length > 1)
                    {
                        // For "1000;Konto" the entry becomes "Konto (1000)". This is the form that
                        // GetKontoNummer and GetKontoWithoutNummer split again; fields after the
                        // second are ignored.
                        string vKonto = vlineSplitArray[1] + " (" + vlineSplitArray[0] + ")";
                        vList.Add(vKonto.CleanUp());
                    }

                    // A line without a semicolon is kept as it is. This includes an empty line,
                    // which adds the cleaned-up form of an empty string.
                    if (vlineSplitArray.Length == 1)
                        vList.Add(vLine.CleanUp());
                }
            }

            return vList;
        }
        
        /// <summary>
        /// Reads the chart from file and returns its entries joined by line breaks, just as
        /// ReadFromFile does.
        /// </summary>
        internal static string ExportZipToFile(string pKontenplanPfad)
        {
            List<string> vList = FillWithValuesFromFile(pKontenplanPfad);
            return FillWithValuesFromList(vList);
        }

        internal static string ReadFromFile(string pKontenplanPfad)
        {
            List<string> vList = FillWithValuesFromFile(pKontenplanPfad);
            return FillWithValuesFromList(vList);
        }

        /// <summary>
        /// Splits on semicolons and keeps every part, empty ones included, after CleanUp.
        /// </summary>
        internal static List<string> FillWithValuesFromText(string pText)
        {
            List<string> vList = new();
            foreach (string vItem in pText.Split(new[] { ";" }, StringSplitOptions.None))
                vList.Add(vItem.CleanUp());
            return vList;
        }

        /// <summary>
        /// Same split as FillWithValuesFromText, but joined with line breaks. The last line break
        /// is removed so there is no blank last line.
        /// </summary>
        internal static string FillWithValuesFromTextStr(string pText)
        {
            string vResult = string.Empty;
            foreach (string vItem in pText.Split(new[] { ";" }, StringSplitOptions.None))
                vResult += vItem.CleanUp() + Environment.NewLine;
            return vResult.RemoveFromEnd(Environment.NewLine);
        }

        /// <summary>
        /// Joins the entries with line breaks after CleanUp, keeping blank entries. RemoveFromEnd
        /// removes the line break that follows the last entry.
        /// </summary>
        internal static string FillWithValuesFromList(List<string> pList)
        {
            string vResult = string.Empty;
            foreach (string vItem in pList)
                vResult += vItem.CleanUp() + Environment.NewLine;
            return vResult.RemoveFromEnd(Environment.NewLine);
        }

        /// <summary>
        /// Builds the semicolon-separated storage form. Blank entries are dropped, and the
        /// semicolon after the last entry is removed.
        /// </summary>
        internal static string FillWithValuesFromListSemicolon(List<string> pList)
        {
            string vResult = string.Empty;
            foreach (string vItem in pList)
                if (!string.IsNullOrWhiteSpace(vItem))
                    vResult += vItem.CleanUp() + ";";
            return vResult.RemoveFromEnd(";");
        }

        /// <summary>
        /// Inverse of FillWithValuesFromListSemicolon: splits on every semicolon without trimming
        /// or dropping empty parts.
        /// </summary>
        internal static List<string> GetListValuesFromString(this string pList)
        {
            return pList.Split(';').ToList();
        }

        public static decimal? Divide(this decimal? pDividend, decimal? pDivisor, decimal? pDefaultNullValue = null)
        {
            // A zero divisor returns pDefaultNullValue. A null divisor makes the comparison false,
            // so the division with null returns null instead of the default.
            return pDivisor == 0 ? pDefaultNullValue : pDividend / pDivisor;
        }

        public static decimal? Abs(this decimal? pBrutto)
        {
            return pBrutto != null ? Math.Abs((decimal)pBrutto) : null;
        }

        // gibt die Nummer aus, von der Form: xxxx
        public static string GetKontoNummer(this string pKonto)
        {
            // Blank input returns "0000". Otherwise the first "(digits)" match is returned without
            // its parentheses, so "Miete (4500)" gives "4500". Digit runs outside 4 to 6 digits,
            // such as "(12)", don't match and give "0000".
            if (!string.IsNullOrWhiteSpace(pKonto))
            {
                foreach (Match vItem in Regex.Matches(pKonto))
                    return vItem.Value.Replace("(", "").Replace(")", "");
            }

            return "0000";
        }

        // gibt das Konto zurück, ohne die Nummer in Klammern
        public static string GetKontoWithoutNummer(string pKonto)
        {
            // Removes the text of the first match, so "Miete (4500)" gives "Miete " with its
            // trailing space kept. Text without a match is returned unchanged.
            foreach (Match vItem in Regex.Matches(pKonto)) return pKonto.Replace(vItem.ToString(), "");

            return pKonto;
        }

        /// <summary>
        /// Copies the pixels of the image into a new bitmap source marked as 96 dpi. The pixel size
        /// and format stay the same, so only the physical size that WPF computes changes.
        /// </summary>
        public static BitmapSource ConvertBitmapTo96Dpi(BitmapImage pBitmapImage)
        {
            const double dpi = 96d;
            var width = pBitmapImage.PixelWidth;
            var height = pBitmapImage.PixelHeight;

            var stride = width * pBitmapImage.Format.BitsPerPixel;

            var pixelData = new byte[stride * height];

            pBitmapImage.CopyPixels(pixelData, stride, 0);

            return BitmapSource.Create(width, height, dpi, dpi, pBitmapImage.Format, null, pixelData, stride);
        }

        /// <summary>
        /// Re-encodes the source as JPEG into memory and loads it back as a BitmapImage. JPEG keeps
        /// no alpha channel, so any transparency is lost.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage ConvertToImage(BitmapSource pBitmapSource)
        {
            // The stream is not disposed because the returned image uses it as its StreamSource.
            MemoryStream vStream = new();
            System.Windows.Media.Imaging.BitmapImage vImage = new();
            System.Windows.Media.Imaging.JpegBitmapEncoder vEncoder = new();
            vEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(pBitmapSource));
            vEncoder.Save(vStream);
            // The encoder leaves the stream positioned at its end, so it is rewound before the
            // image reads it.
            vStream.Position = 0;
            vImage.BeginInit();
            vImage.StreamSource = vStream;
            vImage.EndInit();
            return vImage;
        }

        /// <summary>
        /// Loads an image from a path or URI and normalizes it to 96 dpi and JPEG. Other load
        /// failures are reported to the user and give null instead of throwing.
        /// </summary>
        internal static System.Windows.Media.Imaging.BitmapImage MakeImageFromUri(string pPath)
        {
            try
            {
                var vBitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                vBitmapImage.BeginInit();
                vBitmapImage.UriSource = new Uri(pPath);
                vBitmapImage.EndInit();
                // The clone is converted rather than the freshly initialized image, and the result
                // goes through both conversions above.
                return ConvertToImage(ConvertBitmapTo96Dpi(vBitmapImage.Clone()));
            }
            catch (OutOfMemoryException vE_out)
            {
                // Running out of memory is not swallowed. It is rethrown with a localized hint to
                // use a smaller image, and the original exception is kept as the inner exception.
                throw new Exception(AppDataSettings.Localization.AppSettings.BitteLadenSieEinKleineresBildHoch, vE_out);
            }
            catch (Exception vE)
            {
                // Placeholder {0} receives the path and {1} the exception message. Callers must
                // handle the null returned below.
                MessageBox.ShowWarning(string.Format(AppDataSettings.Localization.AppSettings.DieDatei0KonnteNichtAlsBildVerarbeitetWerden + Environment.NewLine + Environment.NewLine + AppDataSettings.Localization.AppSettings.Fehlermeldung + Environment.NewLine +
                                                     "{1}" + Environment.NewLine + Environment.NewLine + AppDataSettings.Localization.AppSettings.BitteWählenSieEinAnderesBild, pPath, vE.Message));
                return null;
            }
        }

        public static string GetExecutingAssemblyPath(string pFileName = null)
        {
            // Without a file name the folder has no trailing backslash; with one, the backslash
            // and name are appended.
            return string.IsNullOrWhiteSpace(pFileName) ? Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) : Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + pFileName;
        }


        /// <summary>
        /// Checks a VAT number with the VIES checkVat service and shows the result in a message
        /// box. Input of two characters or fewer, or null, does nothing. Any exception, including a
        /// failed service call, is logged and shown instead of being thrown.
        /// </summary>
        public static void CheckUid(string pUid)
        {
            try
            {
                string vUidClean = pUid;
                if (vUidClean != null && vUidClean.Length > 2)
                {
                    // The first two characters are taken as the country code. Then every
                    // occurrence of that code, every "U" and every space is removed from the whole
                    // text. "DE 123 456 789" gives "DE" and "123456789".
                    string vLandKuerzel = vUidClean.Substring(0, 2);
                    vUidClean = vUidClean.Replace(vLandKuerzel, "").Replace("U", "").Replace(" ", "");

                    // For "AT" the leading U is added back after cleaning, so "ATU12345678" is
                    // sent as "AT" with "U12345678".
                    if (vLandKuerzel == "AT")
                        vUidClean = "U" + vUidClean;

                    checkVatService vCheckService = new();
                    vCheckService.checkVat(
                        ref vLandKuerzel,
                        ref vUidClean,
                        out bool vValid,
                        out string vName,
                        out string vAdress);

                    string vHintName = UserControls.Localization.DokumentUserControlResource.Name;
                    string vHintAddress = UserControls.Localization.DokumentUserControlResource.Address;
                    string vGültig = AppDataSettings.Localization.AppSettings.Gültig;
                    string vUngültig = AppDataSettings.Localization.AppSettings.Ungültig;
                    string vHintTitle = "VIES (VAT Information Exchange System)";

                    // The message shows the number as entered, valid or invalid, and the name and
                    // address returned by the service.
                    MessageBox.ShowInformation(
                        pUid + ": " + (vValid ? vGültig : vUngültig) + Environment.NewLine +
                        vHintName + ": " + vName + Environment.NewLine +
                        vHintAddress + ": " + vAdress,
                        vHintTitle);
                }
            }
            catch (Exception vE)
            {
                Common.HandleException(vE);
                Common.ShowExceptionMessageBox(vE);
            }
        }

        /// <summary>
        /// Asks whether to save changes, with an optional cancel button. The caller decides from
        /// the returned MessageBoxResult.
        /// </summary>
        internal static MessageBoxResult GetQuestionSaveResult(bool showCancel = false, bool pHideMouseCursor = true)
        {
            return MessageBox.ShowQuestion(
                AppDataSettings.Localization.AppSettings.WollenSieDieÄnderungenSpeichern,
                "",
                "",
                showCancel);
        }

        /// <summary>
        /// Filters customers with SearchInKundeOr and, unless pNeedOrdering is false, sorts them by
        /// Nummer ascending or descending. ToList runs the lazy filter once, so the result can be
        /// enumerated repeatedly without searching again.
        /// </summary>
        public static IEnumerable<Kunde> SearchInKunde(string pSearch, IEnumerable<Kunde> pItemList, bool pSortKundenAbsteigend, bool pShowRecycleBin = false, bool pNeedOrdering = true)
        {
            IEnumerable<Kunde> vList = SearchInKundeOr(pSearch, pItemList, pShowRecycleBin);

            if (pNeedOrdering)
            {
                vList = pSortKundenAbsteigend
                    ? vList.OrderByDescending(pX => pX.Nummer)
                    : vList.OrderBy(pX => pX.Nummer);
            }

            return vList.ToList();
        }

        /// <summary>
        /// Lazy filter: nothing is searched until the result is enumerated, and each enumeration
        /// searches again.
        /// </summary>
        public static IEnumerable<Kunde> SearchInKundeOr(string pSearch, IEnumerable<Kunde> pItemList, bool pShowRecycleBin = false)
        {
            foreach (Kunde vItem in pItemList)
                if (SearchInKunde(pSearch, vItem, pShowRecycleBin))
                    yield return vItem;
        }

        /// <summary>
        /// Same Status check and search rule as SearchInDokument, applied to the customer's
        /// contact, address, custom and comment fields. Nummer is converted to text so number
        /// searches match as text.
        /// </summary>
        internal static bool SearchInKunde(string pSearch, Kunde pX, bool pIsShowJustDeleted = false)
        {
            if ((pIsShowJustDeleted == false && pX.Status != (int)DokumentStatus.Deleted
                    ? 1
                    : pIsShowJustDeleted ? (pX.Status == (int)DokumentStatus.Deleted ? 1 : 0) : 0) ==
                1) return string.IsNullOrWhiteSpace(pSearch) || Common.SearchFields(pSearch, pX.Nummer.ToString())
                                                            || Common.SearchFields(pSearch, pX.Name)
                                                            || Common.SearchFields(pSearch, pX.Anrede)
                                                            || Common.SearchFields(pSearch, pX.Titel)
                                                            || Common.SearchFields(pSearch, pX.Vorname)
                                                            || Common.SearchFields(pSearch, pX.Nachname)
                                                            || Common.SearchFields(pSearch, pX.Firma)
                                                            || Common.SearchFields(pSearch, pX.Email)
                                                            || Common.SearchFields(pSearch, pX.Email2)
                                                            || Common.SearchFields(pSearch, pX.Homepage)
                                                            || Common.SearchFields(pSearch, pX.Telefon)
                                                            || Common.SearchFields(pSearch, pX.Mobil)
                                                            || Common.SearchFields(pSearch, pX.Fax)
                                                            || Common.SearchFields(pSearch, pX.Uid)
                                                            || Common.SearchFields(pSearch, pX.AdrStrasse)
                                                            || Common.SearchFields(pSearch, pX.AdrPlz)
                                                            || Common.SearchFields(pSearch, pX.AdrOrt)
                                                            || Common.SearchFields(pSearch, pX.AdrLand)
                                                            || Common.SearchFields(pSearch, pX.LiefStrasse)
                                                            || Common.SearchFields(pSearch, pX.LiefPlz)
                                                            || Common.SearchFields(pSearch, pX.LiefOrt)
                                                            || Common.SearchFields(pSearch, pX.LiefLand)
                                                            || Common.SearchFields(pSearch, pX.Zahl1)
                                                            || Common.SearchFields(pSearch, pX.Zahl2)
                                                            || Common.SearchFields(pSearch, pX.Zahl3)
                                                            || Common.SearchFields(pSearch, pX.Zahl4)
                                                            || Common.SearchFields(pSearch, pX.Zahl5)
                                                            || Common.SearchFields(pSearch, pX.Zahl6)
                                                            || Common.SearchFields(pSearch, pX.Zahl7)
                                                            || Common.SearchFields(pSearch, pX.Zahl8)
                                                            || Common.SearchFields(pSearch, pX.Zahl9)
                                                            || Common.SearchFields(pSearch, pX.Zahl10)
                                                            || Common.SearchFields(pSearch, pX.Datum1)
                                                            || Common.SearchFields(pSearch, pX.Datum2)
                                                            || Common.SearchFields(pSearch, pX.Datum3)
                                                            || Common.SearchFields(pSearch, pX.Datum4)
                                                            || Common.SearchFields(pSearch, pX.Datum5)
                                                            || Common.SearchFields(pSearch, pX.Datum6)
                                                            || Common.SearchFields(pSearch, pX.Feld1)
                                                            || Common.SearchFields(pSearch, pX.Feld2)
                                                            || Common.SearchFields(pSearch, pX.Feld3)
                                                            || Common.SearchFields(pSearch, pX.Feld4)
                                                            || Common.SearchFields(pSearch, pX.Feld5)
                                                            || Common.SearchFields(pSearch, pX.Feld6)
                                                            || Common.SearchFields(pSearch, pX.Feld7)
                                                            || Common.SearchFields(pSearch, pX.Feld8)
                                                            || Common.SearchFields(pSearch, pX.Feld9)
                                                            || Common.SearchFields(pSearch, pX.Feld10)
                                                            || Common.SearchFields(pSearch, pX.Feld11)
                                                            || Common.SearchFields(pSearch, pX.Feld12)
                                                            || Common.SearchFields(pSearch, pX.Feld13)
                                                            || Common.SearchFields(pSearch, pX.Feld14)
                                                            || Common.SearchFields(pSearch, pX.Feld15)
                                                            || Common.SearchFields(pSearch, pX.Feld16)
                                                            || Common.SearchFields(pSearch, pX.Feld17)
                                                            || Common.SearchFields(pSearch, pX.Feld18)
                                                            || Common.SearchFields(pSearch, pX.Feld19)
                                                            || Common.SearchFields(pSearch, pX.Feld20)
                                                            || Common.SearchFields(pSearch, pX.Kommentar);
            return false;
        }

        /// <summary>
        /// Finds products in two modes. With the ProduktSearchArtikelnummerOrBarcode setting and
        /// non-empty text, it returns at most one product whose Artikelnummer or Barcode equals the
        /// text exactly, and the other filters are not applied. Otherwise it builds a filter
        /// expression and loads through ProduktDataAccess.GetAll.
        /// </summary>
        public static IEnumerable<Produkt> SearchInProdukte(string pSearch, bool pProduktSortDescending, bool pShowGesperrt = false, bool pIsMeldeschwelleClicked = false, bool pNeedJustDeletedOrJustNotDeleted = false, List<Produkt> pUseLieferantProduktList = null, bool pNeedOrdering = true)
        {
            List<Produkt> vData = new();
            if (UserSettings.ProduktSearchArtikelnummerOrBarcode && !string.IsNullOrEmpty(pSearch))
            {
                var vProdukt = ProduktDataAccess.Get(pX => pX.Artikelnummer == pSearch || pX.Barcode == pSearch, true);
                if (vProdukt != null)
                    vData.Add(vProdukt);
            }
            else
            {
                // Status 200 is required only when pNeedJustDeletedOrJustNotDeleted is true.
                // Locked products are hidden unless pShowGesperrt, with a null Gesperrt counted as
                // unlocked. The threshold filter keeps stocked products that have a minimum set
                // and a stock at or below it. A null Bestand counts as 0, so with Minimalbestand 5
                // it is kept.
                Expression<Func<Produkt, bool>> vOtherFunc =
                    pX => (!pNeedJustDeletedOrJustNotDeleted || (pNeedJustDeletedOrJustNotDeleted && pX.Status == (int)DokumentStatus.Deleted))
                          && !(!pShowGesperrt && (pX.Gesperrt ?? false))
                          && (!pIsMeldeschwelleClicked || ((pX.Lager ?? false) && pX.Minimalbestand.HasValue && (pX.Bestand ?? 0) <= pX.Minimalbestand));

                Expression<Func<Produkt, bool>> vSearchFieldTextFunc = null;
                // In data-norm mode only exact Artikelnummer or Barcode, an ASIN prefix or a name
                // substring match. The normal mode tries many fields through Common.SearchFields.
                if (UserSettings.IsDataNormMode)
                    vSearchFieldTextFunc = pX =>
                        (pSearch == null || pSearch.Trim() == string.Empty || pX.Artikelnummer == pSearch || pX.Barcode == pSearch || pX.ASIN.StartsWith(pSearch) || pX.Name.Contains(pSearch));
                else
                    vSearchFieldTextFunc = pX =>
                        (pSearch == null || pSearch.Trim() == string.Empty || Common.SearchFields(pSearch, pX.Barcode)
                                                                           || Common.SearchFields(pSearch, pX.Artikelnummer)
                                                                           || Common.SearchFields(pSearch, pX.ASIN)
                                                                           || Common.SearchFields(pSearch, pX.Nummer.ToString())
                                                                           || Common.SearchFields(pSearch, pX.Name)
                                                                           || Common.SearchFields(pSearch, pX.Kategorie)
                                                                           || Common.SearchFields(pSearch, pX.Einheit)
                                                                           || Common.SearchFields(pSearch, pX.Nettopreis)
                                                                           || Common.SearchFields(pSearch, pX.Beschreibung)
                                                                           || Common.SearchFields(pSearch, pX.Zahl1)
                                                                           || Common.SearchFields(pSearch, pX.Zahl2)
                                                                           || Common.SearchFields(pSearch, pX.Zahl3)
                                                                           || Common.SearchFields(pSearch, pX.Zahl4)
                                                                           || Common.SearchFields(pSearch, pX.Zahl5)
                                                                           || Common.SearchFields(pSearch, pX.Zahl6)
                                                                           || Common.SearchFields(pSearch, pX.Zahl7)
                                                                           || Common.SearchFields(pSearch, pX.Zahl8)
                                                                           || Common.SearchFields(pSearch, pX.Zahl9)
                                                                           || Common.SearchFields(pSearch, pX.Zahl10)
                                                                           || Common.SearchFields(pSearch, pX.Feld1)
                                                                           || Common.SearchFields(pSearch, pX.Feld2)
                                                                           || Common.SearchFields(pSearch, pX.Feld3)
                                                                           || Common.SearchFields(pSearch, pX.Feld4)
                                                                           || Common.SearchFields(pSearch, pX.Feld5)
                                                                           || Common.SearchFields(pSearch, pX.Feld6)
                                                                           || Common.SearchFields(pSearch, pX.Feld7)
                                                                           || Common.SearchFields(pSearch, pX.Feld8)
                                                                           || Common.SearchFields(pSearch, pX.Feld9)
                                                                           || Common.SearchFields(pSearch, pX.Feld10)
                                                                           || Common.SearchFields(pSearch, pX.Feld11)
                                                                           || Common.SearchFields(pSearch, pX.Feld12)
                                                                           || Common.SearchFields(pSearch, pX.Feld13)
                                                                           || Common.SearchFields(pSearch, pX.Feld14)
                                                                           || Common.SearchFields(pSearch, pX.Feld15)
                                                                           || Common.SearchFields(pSearch, pX.Feld16)
                                                                           || Common.SearchFields(pSearch, pX.Feld17)
                                                                           || Common.SearchFields(pSearch, pX.Feld18)
                                                                           || Common.SearchFields(pSearch, pX.Feld19)
                                                                           || Common.SearchFields(pSearch, pX.Feld20)
                                                                           || Common.SearchFields(pSearch, pX.Datum1)
                                                                           || Common.SearchFields(pSearch, pX.Datum2)
                                                                           || Common.SearchFields(pSearch, pX.Datum3)
                                                                           || Common.SearchFields(pSearch, pX.Datum4)
                                                                           || Common.SearchFields(pSearch, pX.Datum5)
                                                                           || Common.SearchFields(pSearch, pX.Datum6)
                                                                           || Common.SearchFields(pSearch, pX.Kommentar));

                // Both expressions are combined with AND. The deleted flag is passed to GetAll
                // inverted, together with the sort direction, the optional supplier product list
                // and the ordering choice.
                vData = ProduktDataAccess.GetAll(
                    ProduktDataAccess.ExpressionAnd(vOtherFunc, vSearchFieldTextFunc),
                    !pNeedJustDeletedOrJustNotDeleted,
                    pProduktSortDescending,
                    pUseLieferantProduktList,
                    pNeedOrdering);
            }
            return vData;
        }

        /// <summary>
        /// Same Status check and search rule as the other searches, plus a time window. An entry
        /// passes only if Von is not before pStartDate and Bis is not after pEndDate. The end bound
        /// is used as given, so a midnight bound excludes entries that end later that day.
        /// </summary>
        internal static bool SearchInZeiterfassung(string pSearch, Zeiterfassung pX, DateTime? pStartDate, DateTime? pEndDate, bool pIsShowJustDeleted = false)
        {
            if ((pIsShowJustDeleted == false && pX.Status != (int)DokumentStatus.Deleted
                    ? 1
                    : pIsShowJustDeleted ? (pX.Status == (int)DokumentStatus.Deleted ? 1 : 0) : 0) ==
                1)
                if (!pStartDate.HasValue || pX.Von >= pStartDate)
                    if (!pEndDate.HasValue || pX.Bis <= pEndDate)
                        return string.IsNullOrWhiteSpace(pSearch)
                            || Common.SearchFields(pSearch, pX.Betreff)
                            || Common.SearchFields(pSearch, pX.Beschreibung)
                            || Common.SearchFields(pSearch, pX.Ort_Location)
                            || Common.SearchFields(pSearch, pX.Kategorie)
                            || Common.SearchFields(pSearch, pX.Prio)
                            || Common.SearchFields(pSearch, pX.Projekt)
                            || Common.SearchFields(pSearch, pX.Referenz);
            return false;
        }

        /// <summary>
        /// Removes null, empty and whitespace-only entries from the list in place.
        /// </summary>
        public static void RemoveNull(List<string> pList)
        {
            pList.RemoveAll(string.IsNullOrWhiteSpace);
        }

        /// <summary>
        /// Cleans, deduplicates and sorts the entries, writes them back into the same list instance
        /// and drops blanks. It then puts one empty string first, so the list always starts with a
        /// single empty entry.
        /// </summary>
        public static List<string> RemoveNullAndInsertStringEmpty(this List<string> pList)
        {
            // Distinct runs after CleanUp, so entries that differ only in what CleanUp removes
            // become one.
            List<string> vDistinct = pList.Select(vX => vX.CleanUp()).Distinct().OrderBy(pX => pX).ToList();
            pList.Clear();
            vDistinct.ForEach(pList.Add);
            pList.RemoveAll(string.IsNullOrWhiteSpace);
            pList.Insert(0, string.Empty);
            return pList;
        }

        /// <summary>
        /// Same as RemoveNullAndInsertStringEmpty but without the leading empty entry; the passed
        /// list is changed and also returned.
        /// </summary>
        public static List<string> RemoveNullAndWhitespace(this List<string> pList)
        {
            List<string> vDistinct = pList.Select(vX => vX.CleanUp()).Distinct().OrderBy(pX => pX).ToList();
            pList.Clear();
            vDistinct.ForEach(pList.Add);
            pList.RemoveAll(string.IsNullOrWhiteSpace);
            return pList;
        }

        /// <summary>
        /// Exports a grid as CSV with ";" as the separator.
        /// </summary>
        public static void CsvExporter(string pFilePath, GridControl pGrid, WizardExportTarget pTarget, bool pExportHiddenColumns = false, bool pExportSelected = false)
        {
            CsvExporter(pFilePath, pGrid, ";", pTarget, pExportHiddenColumns, pExportSelected);
        }

        /// <summary>
        /// Writes a header line and one line per row, for either all rows or only the selected
        /// ones. The columns are taken in grid order, and hidden ones are skipped unless
        /// pExportHiddenColumns is set.
        /// </summary>
        public static void CsvExporter(string pFilePath, GridControl pGrid, string pDelimiter, WizardExportTarget pTarget, bool pExportHiddenColumns, bool pExportSelected)
        {
            int vHiddenColumnCount;
            // The export arrays are sized from the column count. Without hidden columns, the
            // column-chooser columns are taken to be the hidden ones, so that count and the
            // Visible flags checked below must agree.
            if (pExportHiddenColumns)
                vHiddenColumnCount = pGrid.Columns.Count;
            else
                vHiddenColumnCount = pGrid.Columns.Count - pGrid.View.ColumnChooserColumns.Count;

            string[] vHeaders = new string[vHiddenColumnCount];
            string[] vFields = new string[vHiddenColumnCount];

            Dictionary<string, ImportFieldsMappingItem> vDisplayNameMappings = new();
            // Customer and product exports use localized display names for the header; documents
            // and other targets keep the field names.
            switch (pTarget)
            {
                case WizardExportTarget.Kunden:
                    vDisplayNameMappings = ImportHelper
                        .GetProperties(typeof(Kunde), KundenResource.ResourceManager).ToDictionary(pX => pX.Name, pX => pX);
                    break;
                case WizardExportTarget.Produkte:
                    vDisplayNameMappings = ImportHelper
                        .GetProperties(typeof(Produkt), ProdukteResource.ResourceManager).ToDictionary(pX => pX.Name, pX => pX);
                    break;
                case WizardExportTarget.Dokumente:
                    break;
            }

            int vIndex = 0;
            foreach (GridColumn vItem in pGrid.Columns)
            {
                if (vItem.Visible == false && pExportHiddenColumns == false)
                    continue;

                if (vDisplayNameMappings.ContainsKey(vItem.FieldName))
                    vHeaders[vIndex] = vDisplayNameMappings[vItem.FieldName].DisplayName;
                else if (vItem.FieldName == "TypText")
                    vHeaders[vIndex] = "Typ";
                else
                    vHeaders[vIndex] = vItem.FieldName;

                vFields[vIndex] = vItem.FieldName;
                vIndex++;
            }

            // Encoding.Default is the system ANSI code page on the .NET Framework, and an existing
            // file is overwritten.
            using (StreamWriter vWriter = new(pFilePath, false, Encoding.Default))
            {
                vWriter.WriteLine(string.Join(pDelimiter, vHeaders));
                string[] vRowData = new string[vHeaders.Count()];

                // Without a selection, handles 0 to VisibleRowCount - 1 are taken and written in
                // reverse order.
                int[] vVisibleRowHandles = pExportSelected
                    ? pGrid.GetSelectedRowHandles()
                    : Enumerable.Range(0, pGrid.VisibleRowCount).Reverse().ToArray();

                if (vVisibleRowHandles != null)
                {
                    foreach (int vVisibleRowHandle in vVisibleRowHandles)
                    {
                        for (int vIndex2 = 0; vIndex2 < vHeaders.Count(); vIndex2++)
                        {
                            var vCurValue = pGrid.GetCellValue(vVisibleRowHandle, pGrid.Columns[vFields[vIndex2]]);
                            string vCell = vCurValue.ToNullString();
                            if (vCurValue != null)
                            {
                                Type vType = vCurValue.GetType();
                                // Dates are written with the culture's short date pattern and
                                // decimals with two decimals. All other values use their text
                                // form, and null gives the ToNullString result.
                                if (vType == typeof(DateTime?) || vType == typeof(DateTime))
                                    vCell = string.Format("{0:d}", vCurValue);
                                if (vType == typeof(decimal?) || vType == typeof(decimal))
                                    vCell = string.Format("{0:f2}", vCurValue);
                            }

                            // Line breaks become "##r##" and "##n##", and the delimiter inside a
                            // value becomes "-". Each record therefore stays on one line with a
                            // fixed number of columns, and values are never quoted.
                            vCell = vCell.Replace("\r", "##r##").Replace("\n", "##n##").Replace(pDelimiter, "-");
                            vRowData[vIndex2] = vCell;
                        }

                        vWriter.WriteLine(string.Join(pDelimiter, vRowData));
                    }
                }
            }
        }

        /// <summary>
        /// Lazy filter over asset records; each enumeration runs the search again.
        /// </summary>
        internal static IEnumerable<Anlagenbuchhaltung> SearchInAnlagenBuchs(string pSearch, IEnumerable<Anlagenbuchhaltung> pList, bool pShowRecycleBin = false)
        {
            foreach (Anlagenbuchhaltung vItem in pList)
                if (SearchInAnlagenBuch(vItem, pSearch, pShowRecycleBin))
                    yield return vItem;
        }

        /// <summary>
        /// Same Status check and search rule as the other searches, over the asset's number, names,
        /// description, dates, location and five custom fields.
        /// </summary>
        public static bool SearchInAnlagenBuch(Anlagenbuchhaltung pX, string pSearch, bool pIsShowJustDeleted = false)
        {
            if ((pIsShowJustDeleted == false && pX.Status != (int)DokumentStatus.Deleted
                    ? 1
                    : pIsShowJustDeleted ? (pX.Status == (int)DokumentStatus.Deleted ? 1 : 0) : 0) ==
                1) return string.IsNullOrWhiteSpace(pSearch) || Common.SearchFields(pSearch, pX.Nummer.ToString())
                                                                     || Common.SearchFields(pSearch, pX.Name)
                                                                     || Common.SearchFields(pSearch, pX.Beschreibung)
                                                                     || Common.SearchFields(pSearch, pX.Anschaffung)
                                                                     || Common.SearchFields(pSearch, pX.Inbetriebnahme)
                                                                     || Common.SearchFields(pSearch, pX.Abgang)
                                                                     || Common.SearchFields(pSearch, pX.NameIntern)
                                                                     || Common.SearchFields(pSearch, pX.Ort)
                                                                     || Common.SearchFields(pSearch, pX.Feld1)
                                                                     || Common.SearchFields(pSearch, pX.Feld2)
                                                                     || Common.SearchFields(pSearch, pX.Feld3)
                                                                     || Common.SearchFields(pSearch, pX.Feld4) ||
                                                                     Common.SearchFields(pSearch, pX.Feld5);
            return false;
        }


        /// <summary>
        /// Lazy filter over booking records; each enumeration runs the search again.
        /// </summary>
        internal static IEnumerable<Buchung> SearchInAusgaben(string pSearch, IEnumerable<Buchung> pAusgabenList, bool pShowRecycleBin = false)
        {
            foreach (Buchung vItem in pAusgabenList)
                if (SearchInAusgabe(vItem, pSearch, pShowRecycleBin))
                    yield return vItem;
        }

        /// <summary>
        /// Same Status check and search rule, over the booking's number, accounts, receipt data,
        /// text, custom fields and comment.
        /// </summary>
        public static bool SearchInAusgabe(Buchung pX, string pSearch, bool pIsShowJustDeleted = false)
        {
            if ((pIsShowJustDeleted == false && pX.Status != (int)DokumentStatus.Deleted
                    ? 1
                    : pIsShowJustDeleted ? (pX.Status == (int)DokumentStatus.Deleted ? 1 : 0) : 0) ==
                1) return string.IsNullOrWhiteSpace(pSearch) || Common.SearchFields(pSearch, pX.Nummer.ToString())
                                                                     || Common.SearchFields(pSearch, pX.Konto)
                                                                     || Common.SearchFields(pSearch, pX.GKonto)
                                                                     || Common.SearchFields(pSearch, pX.Beleg)
                                                                     || Common.SearchFields(pSearch, pX.Text)
                                                                     || Common.SearchFields(pSearch, pX.BelegDateiname)
                                                                     || Common.SearchFields(pSearch, pX.BelegDatum)
                                                                     || Common.SearchFields(pSearch, pX.Zahl1)
                                                                     || Common.SearchFields(pSearch, pX.Zahl2)
                                                                     || Common.SearchFields(pSearch, pX.Zahl3)
                                                                     || Common.SearchFields(pSearch, pX.Zahl4)
                                                                     || Common.SearchFields(pSearch, pX.Zahl5)
                                                                     || Common.SearchFields(pSearch, pX.Feld1)
                                                                     || Common.SearchFields(pSearch, pX.Feld2)
                                                                     || Common.SearchFields(pSearch, pX.Feld3)
                                                                     || Common.SearchFields(pSearch, pX.Feld4)
                                                                     || Common.SearchFields(pSearch, pX.Feld5)
                                                                     || Common.SearchFields(pSearch, pX.Feld6)
                                                                     || Common.SearchFields(pSearch, pX.Feld7)
                                                                     || Common.SearchFields(pSearch, pX.Feld8)
                                                                     || Common.SearchFields(pSearch, pX.Datum1)
                                                                     || Common.SearchFields(pSearch, pX.Datum2)
                                                                     || Common.SearchFields(pSearch, pX.Datum3)
                                                                     || Common.SearchFields(pSearch, pX.Kommentar);
            return false;
        }

        /// <summary>
        /// The handler is attached before Show, so the splash screen is hidden once the window has
        /// first rendered its content rather than when Show returns.
        /// </summary>
        internal static void ShowWindowAndHideSplash(Window pWindow, bool pSetMainWindow = false)
        {
            if (pSetMainWindow)
                Application.Current.MainWindow = pWindow;
            pWindow.ContentRendered += (pSender, pArgs) => { Common.HideSplash(); };
            pWindow.Show();
        }

        public static string GetFormattedDruckDatum()
        {
            // Starts with a line break, then the current time in the general "G" format of
            // Constants.DefCul, then Constants.Druck.
            return string.Format(Constants.DefCul, "\n{0:G} - {1} ", DateTime.Now, Constants.Druck);
        }

        /// <summary>
        /// Returns the Monday of ISO week pWeekOfYear in pYear. It finds the Thursday nearest to
        /// January 1, steps whole weeks from there and goes back three days to Monday. On an
        /// invalid argument the error is logged, and the Monday of the current week's Thursday is
        /// returned instead.
        /// </summary>
        public static DateTime FirstDateOfWeekIso8601(int pYear, int pWeekOfYear)
        {
            DateTime vFirstThursday = DateTime.Now;
            try
            {
                DateTime vJan1 = new(pYear, 1, 1);
                // The offset can be negative, which moves back into December. For 2021, January 1
                // is a Friday (5), the offset is 4 - 5 = -1, and the Thursday is December 31,
                // 2020.
                int vDaysOffset = DayOfWeek.Thursday - vJan1.DayOfWeek;

                DateTime vThursday = vJan1.AddDays(vDaysOffset);

                int vFirstThursdayWeek = new CultureInfo("en-US").Calendar.GetWeekOfYear(vThursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                var vWeekNum = pWeekOfYear;
                // If that Thursday already lies in week 1, one week fewer is added. For 2020
                // (January 1 a Wednesday) the Thursday is January 2. Week 1 then gives January 2
                // minus 3 days, which is Monday, December 30, 2019.
                if (vFirstThursdayWeek <= 1)
                    vWeekNum -= 1;
                // For 2021 the Thursday lies in week 53 of 2020, so all weeks are added. Week 1
                // gives December 31 + 7 = January 7, and minus 3 days Monday, January 4, 2021.
                vFirstThursday = vThursday.AddDays(vWeekNum * 7);
            }
            catch (Exception vE)
            {
                Common.HandleException(vE, true, pYear + ", " + pWeekOfYear);
            }

            return vFirstThursday.AddDays(-3);
        }

        /// <summary>
        /// Turns the two-character escape texts \r\n and \n into real line breaks. Blank input
        /// gives an empty string.
        /// </summary>
        public static string ToStringWithNewLine(this string pString)
        {
            if (string.IsNullOrWhiteSpace(pString))
                return string.Empty;
            else
            {
                // If a literal \r\n is present, only those pairs are converted, and a lone literal
                // \n elsewhere stays as text.
                if (pString.Contains("\\r\\n"))
                    return pString.Replace(@"\r\n", "\r\n");
                return pString.Replace(@"\n", "\n");
            }
        }

        /// <summary>
        /// Removes duplicate entries from the stored expense chart and sorts it by account number,
        /// then writes it back in the semicolon form. The numbers are compared as text, so "10000"
        /// sorts before "4500". Blank entries are dropped when the list is saved.
        /// </summary>
        public static void SetKontenplanDistinctAndOrderByKontoNummer()
        {
            AppSettings.KontenplanAusgaben =
                FillWithValuesFromListSemicolon(GetListValuesFromString(AppSettings.KontenplanAusgaben).Distinct().OrderBy(GetKontoNummer).ToList());
        }

        /// <summary>
        /// Builds a DataTable with only those properties of T whose names are in the column set
        /// that DbHelpers.GetTableColumnNames returns for pTableName. Column order follows the
        /// property order of T.
        /// </summary>
        public static DataTable ToDataTable<T>(this IList<T> pData, string pTableName)
        {
            HashSet<string> vListOfCols = DbHelpers.GetTableColumnNames(pTableName);
            IList<PropertyInfo> vPropDesc = typeof(T).GetProperties().Where(pY => vListOfCols.Contains(pY.Name)).ToList();

            DataTable vTable = new();
            foreach (PropertyInfo vProp in vPropDesc)
                vTable.Columns.Add(vProp.Name, Nullable.GetUnderlyingType(vProp.PropertyType) ?? vProp.PropertyType);

            // One value array is reused for all items. Rows.Add copies the values into the new
            // row, so overwriting the array for the next item does not change earlier rows.
            object[] vValues = new object[vPropDesc.Count];
            foreach (T vItem in pData)
            {
                for (int vIndex = 0; vIndex < vValues.Length; vIndex++)
                    vValues[vIndex] = vPropDesc[vIndex].GetValue(vItem);

                vTable.Rows.Add(vValues);
            }

            return vTable;
        }

        /// <summary>
        /// Capitalizes only the first character, using the current culture, and leaves the rest
        /// unchanged; null or empty gives an empty string.
        /// </summary>
        public static string FirstLetterToUpperCase(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;

            char[] vChars = s.ToCharArray();
            vChars[0] = char.ToUpper(vChars[0]);
            return new string(vChars);
        }

        public static string WithMaxLength(this string value, int maxLength)
        {
            // Cuts text to at most maxLength characters; null stays null.
            return value?.Substring(0, Math.Min(value.Length, maxLength));
        }

        /// <summary>
        /// A null source gives an empty set instead of throwing.
        /// </summary>
        public static HashSet<T> ToHashSet<T>(IEnumerable<T> source) => new(source ?? Array.Empty<T>());

        /// <summary>
        /// Quotes and the slash are first replaced by similar-looking typographic characters so the
        /// name stays readable. Any character still invalid in a file name then becomes "_", so
        /// "a/b:c" gives "a⁄b_c".
        /// </summary>
        public static string MakeValidFilename(this string text)
        {
            text = text.Replace('\'', '’');
            text = text.Replace('"', '”');
            text = text.Replace('/', '⁄');

            char[] vInvalidFileNameChars = Path.GetInvalidFileNameChars();
            text = vInvalidFileNameChars.Aggregate(text, (pCurrent, pX) => pCurrent.Replace(pX, '_'));

            return text;
        }

        /// <summary>
        /// Converts a color name or hex text through ColorConverter. Any failure, including null or
        /// unknown text, gives Transparent instead of an exception.
        /// </summary>
        public static System.Windows.Media.Color FromName(string colorName)
        {
            try
            {
                return (System.Windows.Media.Color)ColorConverter.ConvertFromString(colorName);
            }
            catch (Exception)
            {
                return Colors.Transparent;
            }
        }

        /// <summary>
        /// Opens the folder in Explorer only when the path is non-blank and the folder exists;
        /// otherwise it does nothing.
        /// </summary>
        internal static void OpenFolderIfExists(string pFolderPath)
        {
            if (!string.IsNullOrWhiteSpace(pFolderPath))
                if (Directory.Exists(pFolderPath))
                    Process.Start("explorer.exe", pFolderPath);
        }

        /// <summary>
        /// Passes an existing file to explorer.exe; a blank or missing path does nothing.
        /// </summary>
        internal static void OpenFileIfExists(string pFilePath)
        {
            if (!string.IsNullOrWhiteSpace(pFilePath))
                if (File.Exists(pFilePath))
                    Process.Start("explorer.exe", pFilePath);
        }

        /// <summary>
        /// Lets the user pick a .txt file, initially named after the company, and writes server,
        /// database, user and password on four lines. The user is then asked whether to open the
        /// file. Cancelling the dialog writes nothing.
        /// </summary>
        public static void ExportSqlServerCredentials(string pSqlServerAddress, string pDbName, string pUserName, string pPassword, string pCompanyName)
        {
            SaveFileDialog vSaveFileDialog = new()
            {
                FileName = pCompanyName,
                Title = AppDataSettings.Localization.AppSettings.PleaseSelectTheExportPath,
                Filter = @"Txt |*.txt",
            };

            if (vSaveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string vSqlInfo = pSqlServerAddress + Environment.NewLine +
                                  pDbName + Environment.NewLine +
                                  pUserName + Environment.NewLine +
                                  pPassword + Environment.NewLine;

                // WriteAllText overwrites an existing file and uses the system ANSI code page
                // through Encoding.Default.
                File.WriteAllText(vSaveFileDialog.FileName, vSqlInfo, Encoding.Default);

                var vResult = MessageBox.ShowQuestion(
                    AppDataSettings.Localization.AppSettings.DoYouWantToOpen,
                    AppDataSettings.Localization.AppSettings.OpenFile);

                if (vResult == MessageBoxResult.Yes)
                    Process.Start(vSaveFileDialog.FileName);
            }
        }

        #region MemberExpression

        /// <summary>
        /// Extracts the member access from a lambda such as x =&gt; x.Name. Value-type members
        /// arrive wrapped in a Convert node, as in x =&gt; (object)x.Nummer, and the node is
        /// unwrapped.
        /// </summary>
        public static MemberExpression GetMemberInfo(this System.Linq.Expressions.Expression method)
        {
            LambdaExpression vLambda = method as LambdaExpression;
            if (vLambda == null)
                throw new ArgumentNullException(nameof(method));

            MemberExpression vMemberExpr = null;

            if (vLambda.Body.NodeType == ExpressionType.Convert)
            {
                vMemberExpr = ((UnaryExpression)vLambda.Body).Operand as MemberExpression;
            }
            else if (vLambda.Body.NodeType == ExpressionType.MemberAccess)
            {
                vMemberExpr = vLambda.Body as MemberExpression;
            }

            if (vMemberExpr == null)
                throw new ArgumentException(nameof(method));

            return vMemberExpr;
        }

        #endregion

        /// <summary>
        /// Copies an embedded resource of this assembly to a file, replacing any existing file.
        /// resourceName must be the full manifest name. For an unknown name the stream is null, and
        /// CopyTo throws.
        /// </summary>
        public static void WriteResourceToFile(string resourceName, string fileName)
        {
            using var vStream = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream(resourceName);
            using var vFile = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            vStream.CopyTo(vFile);
        }

        public static string GetFileNameDate(string pFileName)
        {
            // Appends the current date as "-yyyy-MM-dd" with zero-padded month and day, so the
            // names of daily files sort by date.
            pFileName = $"{pFileName}-{DateTime.Now.Year}-{DateTime.Now.Month:D2}-{DateTime.Now.Day:D2}";
            return pFileName;
        }

        /// <summary>
        /// Reads the text between the first occurrence of the opening tag and the first closing tag,
        /// ignoring case. A missing tag or empty arguments give "", and no XML parser is used.
        /// </summary>
        public static string GetValueFromXmlTag(string xml, string tag)
        {
            if (!string.IsNullOrEmpty(xml) && !string.IsNullOrEmpty(tag))
            {
                var openingTag = "<" + tag + ">";
                var closingTag = "</" + tag + ">";

                string vResult = null;

                // This looks for the whole "<tag>". The value starts openingTag.Length characters
                // later, right after the ">".
                int openingIndex = xml.IndexOf(openingTag, StringComparison.OrdinalIgnoreCase);
                int closingIndex = xml.IndexOf(closingTag, StringComparison.OrdinalIgnoreCase);

                if (openingIndex >= 0 && closingIndex >= 0)
                {
                    // For "<a>x</a>" and tag "a": "<a>" is found at 0, val = 0 + 3 = 3,
                    // the closing tag is at 4, and Substring(3, 1) gives "x".
                    var val = openingIndex + openingTag.Length;
                    try
                    {
                        // If the closing tag comes before the start position, the length is
                        // negative. The exception is logged, and "" is returned.
                        vResult = xml.Substring(val, closingIndex - val);
                    }
                    catch (ArgumentOutOfRangeException vException)
                    {
                        var vERechnungsFehler = $"Error reading value for \"{tag}\" tag from XXX XML";
                        Common.HandleException(vException, true, vERechnungsFehler);
                    }
                }

                return vResult ?? "";
            }

            return "";
        }

        /// <summary>
        /// Converts HTML to plain text by regex passes, not by parsing. Block tags and br become
        /// line breaks, script and style blocks are removed with their content, all other tags are
        /// removed, and entities are decoded last.
        /// </summary>
        public static string HtmlToPlainText(this string html)
        {
            string formated;

            // Alternatives for block-level element names. "h\d" covers h1 to h6, and each name may
            // be followed by attributes.
            string vBlockTagsRegexString = "address|article|aside|blockquote|canvas|dd|div|dl|dt|fieldset|figcaption" +
                                           "|figure|footer|form|h\\d|header|hr|li|main|nav|noscript|ol|output|p|pre|section|table|tfoot|ul|video";

            // A run of block tags, including the whitespace around them, is collapsed into a
            // single line break. "</p><p>" therefore gives one break, not two.
            string vBlockTagsRegex = @"(\s*?</?(" + vBlockTagsRegexString + @")[^>]*?>)+\s*";

            // replace block tags with \n
            formated = Regex.Replace(html, vBlockTagsRegex, "\n", RegexOptions.IgnoreCase);

            // replace br with \n
            formated = Regex.Replace(formated, @"<(br)[^>]*>", "\n", RegexOptions.IgnoreCase);

            // remove script and style tags
            formated = Regex.Replace(formated, @"<(script|style)[^>]*?>.*?</\1>", @"", RegexOptions.Singleline);

            // remove all tags
            formated = Regex.Replace(formated, @"<[^>]*(>|$)", @"", RegexOptions.Multiline);

            // decode HTML encoding i.e. &amp; -> &
            formated = WebUtility.HtmlDecode(formated);

            // remove \n if it is the first character
            // (may have occured when the first tag was a block tag)
            if (formated.StartsWith("\n"))
                formated = formated.Substring(1);

            // Entity decoding can put a CRLF at the start, so it is removed as well. Only one
            // leading break is removed, either "\n" or "\r\n".
            if (formated.StartsWith("\r\n"))
                formated = formated.Substring(2);

            return formated;
        }

        /// <summary>
        /// A property name and its formatted value, as collected by MakeDictionaryFromRootObject;
        /// Name is the dictionary key, including dotted names such as "Kunde.Name".
        /// </summary>
        public class NameValue
        {
            public string Name { get; set; }

            public string Value { get; set; }
        }

        /// <summary>
        /// Pairs a display text with an optional integer value.
        /// </summary>
        public class DisplayNameValue
        {
            public string DisplayName { get; set; }

            public int? Value { get; set; }
        }

        #endregion
    }
}
