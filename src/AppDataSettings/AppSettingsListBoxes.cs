/*
 * Builds and caches the option lists that bound controls show; for each list, a setting chooses
 * between stored records read through AppData and delimited text from AppSettings. Refresh
 * rebuilds almost all lists in one pass and reads the product columns once for categories, units
 * and product fields. It then sets a shared init flag and raises the static change event.
 * RefreshZeiterfassungen does the same for the three time-tracking lists under a flag of its own.
 * Each cached property getter runs the matching refresh while its flag is false, so the first read
 * of any list fills its whole group. The remaining lists are built from literals and never
 * refreshed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SelteFen.AppDataSettings;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;
using static SelteFen.Konfig.Helpers;
using SelteFen.Zugferd.StaticLists;

namespace SelteFen.AppDataSettings
{
    /// <summary>
    /// Alle Listen aus der Datenbank und der Konfiguration
    /// </summary>
    public class AppSettingsListBoxes
    {
        /// <summary>
        /// Carries change notifications for the static list properties. The sender is always null
        /// because no instance exists. Each refresh replaces the list references instead of editing
        /// the old lists, so listeners only see new contents once this event is raised.
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs>? StaticPropertyChanged;

        /// <summary>
        /// When the argument is omitted, CallerMemberName puts the calling member's name in
        /// pPropertyName, so the null! default is only a placeholder for the compiler. Refresh
        /// passes string.Empty on purpose, which tells bound listeners that every property may have
        /// changed, not just one.
        /// </summary>
        public static void NotifyStaticPropertyChanged([CallerMemberName] string pPropertyName = null!)
        {
            StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(pPropertyName));
        }

        /// <summary>
        /// Runs the full rebuild on a thread-pool thread, so the database and settings reads do not
        /// block the caller. The change event is raised afterwards, back on the awaiting context.
        /// </summary>
        public static async Task RefreshAsync(bool pNeedUIRefresh = true)
        {
            // Passes false so that Refresh itself stays silent on the worker thread. The single
            // notification below is raised after the await, on the context that called
            // RefreshAsync, which is the UI thread when the call comes from there.
            await Task.Run(() => { Refresh(false); });

            if (pNeedUIRefresh)
            {
                // An empty property name covers every list at once, so bound controls re-read all
                // of them after the background rebuild.
                NotifyStaticPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Rebuilds every list except the time-tracking ones. For each list, the matching
        /// FillFromDb setting picks between the AppData source and the parsed settings text, and
        /// the result always replaces the previous field reference. _isInit becomes true only after
        /// the last list is built, so an exception partway through leaves it false and the next
        /// getter call retries the whole pass.
        /// </summary>
        public static void Refresh(bool pNeedUIRefresh = true)
        {
            // The numbered Dbg markers, 1 to 7, show how far a pass got before it stopped or
            // slowed down.
            Common.Dbg("AppSettingsListBoxes.Refresh 1");

            // The product column values are read once here and shared by the category list, the
            // unit list and all twenty product field lists below, so this read must stay ahead of
            // them.
            var produktListHelper = ProduktDataAccess.GetColumnValues();

            // Delivery terms come from a single source: records when the setting is on, otherwise
            // the settings text. The two are never merged.
            if (AppSettings.LieferbedingungenListFillFromDb)
            {
                _lieferbedingungenListCache =
                    AppData.GetLieferbedingungen().RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _lieferbedingungenListCache =
                    AppSettings.Lieferbedingungen.GetListValuesFromString()
                               .RemoveNullAndInsertStringEmpty();
            }

            // With the database source on, stored country values are merged with the configured
            // country text. Union keeps the first occurrence and drops repeats, also within the
            // stored values. Example: stored [Deutschland, Österreich] and configured [Österreich,
            // Schweiz] give [Deutschland, Österreich, Schweiz].
            if (AppSettings.LandListFillFromDb)
            {
                _landListCache =
                    AppData.GetLand()
                           .Union(AppSettings.Land.GetListValuesFromString())
                           .ToList()
                           .RemoveNullAndInsertStringEmpty();
            }
            else
            {
                // Without the database source, this branch uses the country text parsed once from
                // LaenderGesamtK when the type was initialized, not AppSettings.Land. Later
                // changes to LaenderGesamtK do not show up here.
                _landListCache =
                    ListValuesFromString.RemoveNullAndInsertStringEmpty();
            }

            // Salutations always include the two standard entries, whichever source is active,
            // because both branches are unioned with StandardAnreden. Example: stored [Frau, Dr.]
            // plus [Herr, Frau] gives [Frau, Dr., Herr]. Union compares strings case-sensitively,
            // so "frau" would stay as a separate entry.
            if (AppSettings.AnredeListFillFromDb)
            {
                _anredenList =
                    AppData.GetAnreden()
                           .Union(StandardAnreden)
                           .ToList()
                           .RemoveNullAndInsertStringEmpty();
            }
            else
            {
                // The settings branch merges the configured salutations with the two standard ones
                // in the same way before normalizing.
                _anredenList = AppSettings
                               .Anrede.GetListValuesFromString()
                               .Union(StandardAnreden)
                               .ToList()
                               .RemoveNullAndInsertStringEmpty();
            }

            // Titles, places and postal codes below follow the simple pattern: one source, no
            // merge, the same normalizing call on both branches.
            if (AppSettings.TitelListFillFromDb)
            {
                _titelList = AppData.GetTitel().RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _titelList = AppSettings.Titel
                                        .GetListValuesFromString()
                                        .RemoveNullAndInsertStringEmpty();
            }

            if (AppSettings.OrtListFillFromDb)
            {
                _ortList = AppData.GetOrt().RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _ortList = AppSettings.Ort.GetListValuesFromString()
                                      .RemoveNullAndInsertStringEmpty();
            }

            if (AppSettings.PLZListFillFromDb)
            {
                _plzList = AppData.GetPlz().RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _plzList = AppSettings.PLZ.GetListValuesFromString()
                                      .RemoveNullAndInsertStringEmpty();
            }

            // Kategorie
            if (AppSettings.KategorieListFillFromDb)
            {
                // In database mode, categories are built from the product column read and from
                // every position in AppData.PositionDict, so a category used on positions but
                // missing from the product column can still appear.
                _kategorieList =
                    AppData.GetKategorien(produktListHelper.KategorieList,
                                          AppData.PositionDict
                                              .GetAll())
                           .RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _kategorieList =
                    AppSettings.Kategorie.GetListValuesFromString()
                               .RemoveNullAndInsertStringEmpty();
            }
            
            // Units have three sources, checked in this order: the unit-code table, then stored
            // records, then settings text. If both the code-table setting and the database setting
            // are on, the code table wins.
            if (AppSettings.EinheitListFillFromZugferd)
            {
                // The code-table list is built only once while that source stays selected. Later
                // Refresh calls skip rebuilding and keep the cached _einheitList, because the
                // table's contents do not depend on stored data.
                if (!ZugferdEinheitIsInitialized)
                {
                    var zugferdUnitCodes = new UnitCodes();
                    // The unit names (the dictionary values) are sorted alphabetically with the
                    // default string ordering; the codes are dropped. Because of the
                    // null-conditional operator, a null CodeToName makes the whole chain yield
                    // null, and EinheitList would then return null.
                    _einheitList =
                        zugferdUnitCodes.CodeToName?.Values.OrderBy(pX => pX)
                                        .ToList()
                                        .RemoveNullAndInsertStringEmpty();

                    // This flag is set even when the list came out null, so a later Refresh does
                    // not retry the table while this source stays selected.
                    ZugferdEinheitIsInitialized = true;
                }
            }
            else if (AppSettings.EinheitListFillFromDb)
            {
                // Clearing the flag whenever another unit source is used makes sure that switching
                // back to the code table rebuilds the list instead of keeping this one.
                ZugferdEinheitIsInitialized = false;
                _einheitList =
                    AppData.GetEinheiten(produktListHelper.EinheitList)
                           .RemoveNullAndInsertStringEmpty();
            }
            else
            {
                ZugferdEinheitIsInitialized = false;
                _einheitList = AppSettings.Einheit.GetListValuesFromString()
                                          .RemoveNullAndInsertStringEmpty();
            }

            // Groups use the same one-source pattern as titles and places.
            if (AppSettings.GruppeListFillFromDb)
            {
                _gruppeList = AppData.GetGruppen().RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _gruppeList = AppSettings.Gruppe.GetListValuesFromString()
                                         .RemoveNullAndInsertStringEmpty();
            }

            // In database mode, the fixed discount or surcharge amounts come from the loaded
            // AppData.DokumentList, so only documents already in that list contribute.
            if (AppSettings.RabattFixbetragListFillFromDb)
            {
                _rabattfixBetrag = AppData.GetZuAbSchlagBetrag(AppData.DokumentList)
                                          .RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _rabattfixBetrag =
                    AppSettings.RabattFixbetragList.GetListValuesFromString()
                               .RemoveNullAndInsertStringEmpty();
            }

            // Percentage discounts or surcharges draw on the same AppData.DokumentList as the
            // fixed amounts above.
            if (AppSettings.RabattPercentagesListFillFromDb)
            {
                _rabattpercentages =
                    AppData.GetZuAbSchlagProzent(AppData.DokumentList).RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _rabattpercentages =
                    AppSettings.RabattPercentagesList.GetListValuesFromString()
                               .RemoveNullAndInsertStringEmpty();
            }

            // The list of case workers follows the same one-source pattern.
            if (AppSettings.SachbearbeiterListFillFromDb)
            {
                _sachbearbeiterList = AppData.GetSachbearbeiter().RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _sachbearbeiterList = AppSettings.SachbearbeiterList.GetListValuesFromString()
                                                 .RemoveNullAndInsertStringEmpty();
            }
            
            Common.Dbg("AppSettingsListBoxes.Refresh 2");
            
            // Each customer field N pairs the Dokument selector KundeFeldN with the Kunde selector
            // FeldN and the settings text KundeFeldNList. The argument order is the Dokument
            // selector first, then the Kunde selector, so a new field must keep both numbers and
            // that order in step.
            SetKundeFeldList(AppSettings.KundeFeld1ListFillFromDb, ref _kundeFeld1List,
                             pY => pY.KundeFeld1, pX => pX.Feld1,
                             AppSettings.KundeFeld1List);
            SetKundeFeldList(AppSettings.KundeFeld2ListFillFromDb, ref _kundeFeld2List,
                             pY => pY.KundeFeld2, pX => pX.Feld2,
                             AppSettings.KundeFeld2List);
            SetKundeFeldList(AppSettings.KundeFeld3ListFillFromDb, ref _kundeFeld3List,
                             pY => pY.KundeFeld3, pX => pX.Feld3,
                             AppSettings.KundeFeld3List);
            SetKundeFeldList(AppSettings.KundeFeld4ListFillFromDb, ref _kundeFeld4List,
                             pY => pY.KundeFeld4, pX => pX.Feld4,
                             AppSettings.KundeFeld4List);
            SetKundeFeldList(AppSettings.KundeFeld5ListFillFromDb, ref _kundeFeld5List,
                             pY => pY.KundeFeld5, pX => pX.Feld5,
                             AppSettings.KundeFeld5List);
            SetKundeFeldList(AppSettings.KundeFeld6ListFillFromDb, ref _kundeFeld6List,
                             pY => pY.KundeFeld6, pX => pX.Feld6,
                             AppSettings.KundeFeld6List);
            SetKundeFeldList(AppSettings.KundeFeld7ListFillFromDb, ref _kundeFeld7List,
                             pY => pY.KundeFeld7, pX => pX.Feld7,
                             AppSettings.KundeFeld7List);
            SetKundeFeldList(AppSettings.KundeFeld8ListFillFromDb, ref _kundeFeld8List,
                             pY => pY.KundeFeld8, pX => pX.Feld8,
                             AppSettings.KundeFeld8List);
            SetKundeFeldList(AppSettings.KundeFeld9ListFillFromDb, ref _kundeFeld9List,
                             pY => pY.KundeFeld9, pX => pX.Feld9,
                             AppSettings.KundeFeld9List);
            SetKundeFeldList(AppSettings.KundeFeld10ListFillFromDb, ref _kundeFeld10List,
                             pY => pY.KundeFeld10, pX => pX.Feld10,
                             AppSettings.KundeFeld10List);
            SetKundeFeldList(AppSettings.KundeFeld11ListFillFromDb, ref _kundeFeld11List,
                             pY => pY.KundeFeld11, pX => pX.Feld11,
                             AppSettings.KundeFeld11List);
            SetKundeFeldList(AppSettings.KundeFeld12ListFillFromDb, ref _kundeFeld12List,
                             pY => pY.KundeFeld12, pX => pX.Feld12,
                             AppSettings.KundeFeld12List);
            SetKundeFeldList(AppSettings.KundeFeld13ListFillFromDb, ref _kundeFeld13List,
                             pY => pY.KundeFeld13, pX => pX.Feld13,
                             AppSettings.KundeFeld13List);
            SetKundeFeldList(AppSettings.KundeFeld14ListFillFromDb, ref _kundeFeld14List,
                             pY => pY.KundeFeld14, pX => pX.Feld14,
                             AppSettings.KundeFeld14List);
            SetKundeFeldList(AppSettings.KundeFeld15ListFillFromDb, ref _kundeFeld15List,
                             pY => pY.KundeFeld15, pX => pX.Feld15,
                             AppSettings.KundeFeld15List);
            SetKundeFeldList(AppSettings.KundeFeld16ListFillFromDb, ref _kundeFeld16List,
                             pY => pY.KundeFeld16, pX => pX.Feld16,
                             AppSettings.KundeFeld16List);
            SetKundeFeldList(AppSettings.KundeFeld17ListFillFromDb, ref _kundeFeld17List,
                             pY => pY.KundeFeld17, pX => pX.Feld17,
                             AppSettings.KundeFeld17List);
            SetKundeFeldList(AppSettings.KundeFeld18ListFillFromDb, ref _kundeFeld18List,
                             pY => pY.KundeFeld18, pX => pX.Feld18,
                             AppSettings.KundeFeld18List);
            SetKundeFeldList(AppSettings.KundeFeld19ListFillFromDb, ref _kundeFeld19List,
                             pY => pY.KundeFeld19, pX => pX.Feld19,
                             AppSettings.KundeFeld19List);
            SetKundeFeldList(AppSettings.KundeFeld20ListFillFromDb, ref _kundeFeld20List,
                             pY => pY.KundeFeld20, pX => pX.Feld20,
                             AppSettings.KundeFeld20List);

            // Account numbers come from one source, with no merge.
            if (AppSettings.KontonummerListFillFromDb)
            {
                _kontonummerList = AppData.GetKontonummer()
                                          .RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _kontonummerList = AppSettings.KontonummerList
                                              .GetListValuesFromString()
                                              .RemoveNullAndInsertStringEmpty();
            }

            Common.Dbg("AppSettingsListBoxes.Refresh 3");

            // Each product field N passes the matching FeldNList from the product column read and
            // the Position selector FeldN. Mixing up the numbers would fill one field's pick list
            // with another field's values.
            SetProdFeldList(AppSettings.ProdFeld1ListFillFromDb, ref _produktFeld1List,
                            produktListHelper.Feld1List, pY => pY.Feld1,
                            AppSettings.ProdFeld1List);
            SetProdFeldList(AppSettings.ProdFeld2ListFillFromDb, ref _produktFeld2List,
                            produktListHelper.Feld2List, pY => pY.Feld2,
                            AppSettings.ProdFeld2List);
            SetProdFeldList(AppSettings.ProdFeld3ListFillFromDb, ref _produktFeld3List,
                            produktListHelper.Feld3List, pY => pY.Feld3,
                            AppSettings.ProdFeld3List);
            SetProdFeldList(AppSettings.ProdFeld4ListFillFromDb, ref _produktFeld4List,
                            produktListHelper.Feld4List, pY => pY.Feld4,
                            AppSettings.ProdFeld4List);
            SetProdFeldList(AppSettings.ProdFeld5ListFillFromDb, ref _produktFeld5List,
                            produktListHelper.Feld5List, pY => pY.Feld5,
                            AppSettings.ProdFeld5List);
            SetProdFeldList(AppSettings.ProdFeld6ListFillFromDb, ref _produktFeld6List,
                            produktListHelper.Feld6List, pY => pY.Feld6,
                            AppSettings.ProdFeld6List);
            SetProdFeldList(AppSettings.ProdFeld7ListFillFromDb, ref _produktFeld7List,
                            produktListHelper.Feld7List, pY => pY.Feld7,
                            AppSettings.ProdFeld7List);
            SetProdFeldList(AppSettings.ProdFeld8ListFillFromDb, ref _produktFeld8List,
                            produktListHelper.Feld8List, pY => pY.Feld8,
                            AppSettings.ProdFeld8List);
            SetProdFeldList(AppSettings.ProdFeld9ListFillFromDb, ref _produktFeld9List,
                            produktListHelper.Feld9List, pY => pY.Feld9,
                            AppSettings.ProdFeld9List);
            SetProdFeldList(AppSettings.ProdFeld10ListFillFromDb, ref _produktFeld10List,
                            produktListHelper.Feld10List, pY => pY.Feld10,
                            AppSettings.ProdFeld10List);
            SetProdFeldList(AppSettings.ProdFeld11ListFillFromDb, ref _produktFeld11List,
                            produktListHelper.Feld11List, pY => pY.Feld11,
                            AppSettings.ProdFeld11List);
            SetProdFeldList(AppSettings.ProdFeld12ListFillFromDb, ref _produktFeld12List,
                            produktListHelper.Feld12List, pY => pY.Feld12,
                            AppSettings.ProdFeld12List);
            SetProdFeldList(AppSettings.ProdFeld13ListFillFromDb, ref _produktFeld13List,
                            produktListHelper.Feld13List, pY => pY.Feld13,
                            AppSettings.ProdFeld13List);
            SetProdFeldList(AppSettings.ProdFeld14ListFillFromDb, ref _produktFeld14List,
                            produktListHelper.Feld14List, pY => pY.Feld14,
                            AppSettings.ProdFeld14List);
            SetProdFeldList(AppSettings.ProdFeld15ListFillFromDb, ref _produktFeld15List,
                            produktListHelper.Feld15List, pY => pY.Feld15,
                            AppSettings.ProdFeld15List);
            SetProdFeldList(AppSettings.ProdFeld16ListFillFromDb, ref _produktFeld16List,
                            produktListHelper.Feld16List, pY => pY.Feld16,
                            AppSettings.ProdFeld16List);
            SetProdFeldList(AppSettings.ProdFeld17ListFillFromDb, ref _produktFeld17List,
                            produktListHelper.Feld17List, pY => pY.Feld17,
                            AppSettings.ProdFeld17List);
            SetProdFeldList(AppSettings.ProdFeld18ListFillFromDb, ref _produktFeld18List,
                            produktListHelper.Feld18List, pY => pY.Feld18,
                            AppSettings.ProdFeld18List);
            SetProdFeldList(AppSettings.ProdFeld19ListFillFromDb, ref _produktFeld19List,
                            produktListHelper.Feld19List, pY => pY.Feld19,
                            AppSettings.ProdFeld19List);
            SetProdFeldList(AppSettings.ProdFeld20ListFillFromDb, ref _produktFeld20List,
                            produktListHelper.Feld20List, pY => pY.Feld20,
                            AppSettings.ProdFeld20List);

            Common.Dbg("AppSettingsListBoxes.Refresh 4");

            // Document fields need only the Dokument selector FeldN and the settings text
            // DokFeldNList. Their database branch takes no product or customer input.
            SetDokFeldList(AppSettings.DokFeld1ListFillFromDb, ref _dokumentFeld1List,
                           pX => pX.Feld1, AppSettings.DokFeld1List);
            SetDokFeldList(AppSettings.DokFeld2ListFillFromDb, ref _dokumentFeld2List,
                           pX => pX.Feld2, AppSettings.DokFeld2List);
            SetDokFeldList(AppSettings.DokFeld3ListFillFromDb, ref _dokumentFeld3List,
                           pX => pX.Feld3, AppSettings.DokFeld3List);
            SetDokFeldList(AppSettings.DokFeld4ListFillFromDb, ref _dokumentFeld4List,
                           pX => pX.Feld4, AppSettings.DokFeld4List);
            SetDokFeldList(AppSettings.DokFeld5ListFillFromDb, ref _dokumentFeld5List,
                           pX => pX.Feld5, AppSettings.DokFeld5List);
            SetDokFeldList(AppSettings.DokFeld6ListFillFromDb, ref _dokumentFeld6List,
                           pX => pX.Feld6, AppSettings.DokFeld6List);
            SetDokFeldList(AppSettings.DokFeld7ListFillFromDb, ref _dokumentFeld7List,
                           pX => pX.Feld7, AppSettings.DokFeld7List);
            SetDokFeldList(AppSettings.DokFeld8ListFillFromDb, ref _dokumentFeld8List,
                           pX => pX.Feld8, AppSettings.DokFeld8List);
            SetDokFeldList(AppSettings.DokFeld9ListFillFromDb, ref _dokumentFeld9List,
                           pX => pX.Feld9, AppSettings.DokFeld9List);
            SetDokFeldList(AppSettings.DokFeld10ListFillFromDb, ref _dokumentFeld10List,
                           pX => pX.Feld10, AppSettings.DokFeld10List);
            SetDokFeldList(AppSettings.DokFeld11ListFillFromDb, ref _dokumentFeld11List,
                           pX => pX.Feld11, AppSettings.DokFeld11List);
            SetDokFeldList(AppSettings.DokFeld12ListFillFromDb, ref _dokumentFeld12List,
                           pX => pX.Feld12, AppSettings.DokFeld12List);
            SetDokFeldList(AppSettings.DokFeld13ListFillFromDb, ref _dokumentFeld13List,
                           pX => pX.Feld13, AppSettings.DokFeld13List);
            SetDokFeldList(AppSettings.DokFeld14ListFillFromDb, ref _dokumentFeld14List,
                           pX => pX.Feld14, AppSettings.DokFeld14List);
            SetDokFeldList(AppSettings.DokFeld15ListFillFromDb, ref _dokumentFeld15List,
                           pX => pX.Feld15, AppSettings.DokFeld15List);
            SetDokFeldList(AppSettings.DokFeld16ListFillFromDb, ref _dokumentFeld16List,
                           pX => pX.Feld16, AppSettings.DokFeld16List);
            SetDokFeldList(AppSettings.DokFeld17ListFillFromDb, ref _dokumentFeld17List,
                           pX => pX.Feld17, AppSettings.DokFeld17List);
            SetDokFeldList(AppSettings.DokFeld18ListFillFromDb, ref _dokumentFeld18List,
                           pX => pX.Feld18, AppSettings.DokFeld18List);
            SetDokFeldList(AppSettings.DokFeld19ListFillFromDb, ref _dokumentFeld19List,
                           pX => pX.Feld19, AppSettings.DokFeld19List);
            SetDokFeldList(AppSettings.DokFeld20ListFillFromDb, ref _dokumentFeld20List,
                           pX => pX.Feld20, AppSettings.DokFeld20List);

            Common.Dbg("AppSettingsListBoxes.Refresh 5");
            
            // The list starts with an entry whose Value is null and whose text is empty, so a
            // control can show "no newsletter type" separately from any real enum value.
            List<DisplayNameValue> newsletterTyp = [
                              new DisplayNameValue
                              {
                                  Value = null,
                                  DisplayName = string.Empty
                              },
                          ];
            // Enum.GetValues returns an untyped Array, hence the Cast to object. The (int) cast
            // unboxes each value and works only because the enum's underlying type is int.
            // Example: a member named A with value 2 becomes Value 2, DisplayName "A". Entries
            // follow the order of Enum.GetValues, which is ascending by numeric value.
            newsletterTyp.AddRange(Enum.GetValues(typeof(DAL.NewsletterTyp)).Cast<object>()
                                        .Select(pE => new DisplayNameValue
                                              {
                                                  Value = (int)pE, DisplayName = pE.ToString()
                                              }));
            _newsletterTyp = newsletterTyp;

            // Each scheme code becomes an entry whose text shows the key and the name and whose
            // Value is the key alone. Example: key K with name N shows "K - N" and stores "K".
            var identifierSchemeCodes = new IdentifierSchemeCode().CodeToScheme
                                      .Select(pX => new NameValue
                                                  {
                                                      Name = $"{pX.Key} - {pX.Value}",
                                                      Value = pX.Key
                                                  })
                                                .ToList();

            // The blank entry is inserted at index 0 after building, so an empty choice always
            // comes first and stores null rather than an empty code.
            identifierSchemeCodes.Insert(0,
                                          new NameValue
                                          {
                                              Name = string.Empty,
                                              Value = null
                                          });
            _identifierSchemeCodes = identifierSchemeCodes;

            // The tax-category list is built the same way: "key - name" as display text, the bare
            // key as Value.
            var dutyOrTaxOrFeeCategoryGermanList = new DutyOrTaxOrFeeCategoryGerman().CodeToName.Select(pX => new NameValue
                                                          {
                                                              Name =
                                                                  $"{pX.Key} - {pX.Value}",
                                                              Value = pX.Key
                                                          })
                                                                           .ToList();

            // A blank first entry with a null Value again allows an unset category.
            dutyOrTaxOrFeeCategoryGermanList.Insert(0,
                                                     new NameValue
                                                     {
                                                         Name = string.Empty,
                                                         Value = null
                                                     });
            _dutyOrTaxOrFeeCategoryGermanList = dutyOrTaxOrFeeCategoryGermanList;

            // Set only after every list above has been assigned, so a getter that finds _isInit
            // true never gets a list left over from a pass that failed.
            _isInit = true;

            Common.Dbg("AppSettingsListBoxes.Refresh 6");
            
            // Passing false, as RefreshAsync does, leaves notification to the caller.
            if (pNeedUIRefresh)
            {
                NotifyStaticPropertyChanged(string.Empty);
            }
            
            Common.Dbg("AppSettingsListBoxes.Refresh 7");
        }
        
        /// <summary>
        /// True only while the unit list holds the cached code-table result. Refresh clears it
        /// whenever another unit source is active. Setting it to false from outside forces the next
        /// Refresh to rebuild the code-table list.
        /// </summary>
        public static bool ZugferdEinheitIsInitialized;

        /// <summary>
        /// Rebuilds only the description, subject and place lists for time tracking. It is separate
        /// from Refresh and has its own flag, so these lists can be reloaded without touching the
        /// rest, and Refresh never updates them.
        /// </summary>
        public static void RefreshZeiterfassungen(bool pNeedUIRefresh = true)
        {
            Common.Dbg("AppSettingsListBoxes.RefreshZeiterfassungen 1");
            
            // Each of the three lists uses its own FillFromDb setting to choose between the
            // AppData query and the settings text.
            if (AppSettings.ZeiterfassungBeschreibungListFillFromDb)
            {
                _zeiterfassungBeschreibungList =
                    AppData.GetZeiterfassungBeschreibung().RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _zeiterfassungBeschreibungList =
                    AppSettings.ZeiterfassungBeschreibungList.GetListValuesFromString()
                               .RemoveNullAndInsertStringEmpty();
            }

            if (AppSettings.ZeiterfassungBetreffListFillFromDb)
            {
                _zeiterfassungBetreffList = AppData.GetZeiterfassungBetreff().RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _zeiterfassungBetreffList =
                    AppSettings.ZeiterfassungBetreffList.GetListValuesFromString()
                               .RemoveNullAndInsertStringEmpty();
            }

            if (AppSettings.ZeiterfassungOrtListFillFromDb)
            {
                _zeiterfassungOrtList =
                    AppData.GetZeiterfassungOrt().RemoveNullAndInsertStringEmpty();
            }
            else
            {
                _zeiterfassungOrtList =
                    AppSettings.ZeiterfassungOrtList.GetListValuesFromString()
                               .RemoveNullAndInsertStringEmpty();
            }

            // Set after all three lists are assigned, for the same reason as _isInit in Refresh.
            _isInitZeiterfassung = true;

            if (pNeedUIRefresh)
            {
                // Here the three properties are named one by one instead of using an empty name,
                // so listeners bound to other lists are not told to re-read.
                NotifyStaticPropertyChanged(nameof(ZeiterfassungOrtList));
                NotifyStaticPropertyChanged(nameof(ZeiterfassungBetreffList));
                NotifyStaticPropertyChanged(nameof(ZeiterfassungBeschreibungList));
            }
            
            Common.Dbg("AppSettingsListBoxes.RefreshZeiterfassungen 2");
        }
        
        /// <summary>
        /// Fills one document field list through the ref parameter, which writes straight into the
        /// static field passed by the caller. Without ref, the new list would be assigned to a
        /// local copy and lost.
        /// </summary>
        private static void SetDokFeldList(
            bool pListFillFromDb, ref List<string> pDokumentFeldList,
            Func<Dokument, string> pFunc, string pDokFeldList)
        {
            if (pListFillFromDb)
            {
                // The database branch returns GetDokFeld's list as it comes. Only the settings
                // branch below goes through RemoveNullAndInsertStringEmpty.
                pDokumentFeldList = AppData.GetDokFeld(pFunc);
            }
            else
            {
                pDokumentFeldList = pDokFeldList
                                 .GetListValuesFromString()
                                 .RemoveNullAndInsertStringEmpty();
            }
        }

        /// <summary>
        /// Fills one product field list. pFeldList2 is that field's value set from the single
        /// product column read, and pFunc reads the same field from a Position.
        /// </summary>
        private static void SetProdFeldList(
            bool pListFillFromDb, ref List<string> pResultList,
            HashSet<string> pFeldList2, Func<Position, string> pFunc,
            string pFeldListSettings)
        {
            if (pListFillFromDb)
            {
                // Both the product column set and the Position selector go to GetProduktFeld. This
                // result is not passed through RemoveNullAndInsertStringEmpty.
                pResultList = AppData.GetProduktFeld(pFeldList2, pFunc);
            }
            else
            {
                pResultList = pFeldListSettings
                                 .GetListValuesFromString()
                                 .RemoveNullAndInsertStringEmpty();
            }
        }

        /// <summary>
        /// Fills one customer field list from a Kunde selector and a matching Dokument selector,
        /// writing through ref into the caller's static field.
        /// </summary>
        private static void SetKundeFeldList(
            bool pListFillFromDb, ref List<string> pResultList, Func<Dokument, string> pSelectDokFeld,
            Func<Kunde, string> pSelectKundeFeld, string pFeldListSettings)
        {
            if (pListFillFromDb)
            {
                // GetKundeFeld takes the Kunde selector first, which is the reverse of this
                // method's parameter order. Its result is also used without
                // RemoveNullAndInsertStringEmpty.
                pResultList =
                    AppData.GetKundeFeld(pSelectKundeFeld, pSelectDokFeld);
            }
            else
            {
                pResultList = pFeldListSettings
                                 .GetListValuesFromString()
                                 .RemoveNullAndInsertStringEmpty();
            }
        }

        /// <summary>
        /// Shared by every getter that goes through Refresh. It stays false until a full pass
        /// completes, so until then each such getter triggers a whole rebuild.
        /// </summary>
        private static bool _isInit = false;

        /// <summary>
        /// Starts as an empty list and is replaced by Refresh, never changed in place.
        /// </summary>
        private static List<string> _anredenList = [];

        /// <summary>
        /// Built from localized strings when the type is initialized. Refresh always merges these
        /// two into the salutation list.
        /// </summary>
        private static readonly List<string> StandardAnreden =
        [
            Localization.AppSettings.Herr, Localization.AppSettings.Frau
        ];

        /// <summary>
        /// Reading this before any Refresh runs the full rebuild on the calling thread with
        /// notification on, so every bound list receives its values after the first read.
        /// </summary>
        public static List<string> AnredeList
        {
            get
            {
                if (!_isInit)
                {
                    // This is the parameterless Refresh, so the rebuild also raises
                    // StaticPropertyChanged with an empty name before the getter returns.
                    Refresh();
                }

                return _anredenList;
            }
        }

        /// <summary>
        /// Holds the last account-number list built by Refresh.
        /// </summary>
        private static List<string> _kontonummerList = [];
        public static List<string> KontonummerList
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kontonummerList;
            }
        }


        /// <summary>
        /// Holds the last title list built by Refresh.
        /// </summary>
        private static List<string> _titelList = [];
        public static List<string> TitelList
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _titelList;
            }
        }

        /// <summary>
        /// The localized text holding all countries, which ListValuesFromString parses.
        /// </summary>
        public static string LaenderGesamtK = Localization.AppSettings.Lands;
        /// <summary>
        /// Static field initializers run in the order they appear in the file, so this must stay
        /// below LaenderGesamtK. If it were moved above, it would read the field before it has a
        /// value.
        /// </summary>
        internal static List<string> ListValuesFromString = LaenderGesamtK.GetListValuesFromString();
        /// <summary>
        /// Holds the last country list built by Refresh, either merged with stored values or parsed
        /// from the localized text.
        /// </summary>
        private static List<string> _landListCache = [];

        /// <summary>
        /// Same lazy pattern as AnredeList: the first read triggers a full Refresh.
        /// </summary>
        public static List<string> LandList
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _landListCache;
            }
        }


        /// <summary>
        /// Holds the last delivery-terms list built by Refresh.
        /// </summary>
        private static List<string> _lieferbedingungenListCache = [];

        public static List<string> LieferbedingungenList
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }
                return _lieferbedingungenListCache;                
            }
        }

        /// <summary>
        /// A fixed list of localized country names filled once at type initialization and not
        /// touched by Refresh. Being a public mutable field, every caller shares and can change the
        /// same instance.
        /// </summary>
        public static List<string> EuLand = [
                                                Localization.AppSettings.Belgien, Localization.AppSettings.Bulgarien, Localization.AppSettings.Dänemark,
                                                Localization.AppSettings.Deutschland, Localization.AppSettings.Estland, Localization.AppSettings.Finnland,
                                                Localization.AppSettings.Frankreich, Localization.AppSettings.Griechenland,
                                                Localization.AppSettings.VereinigtesKönigreich, Localization.AppSettings.Irland, Localization.AppSettings.Italien,
                                                Localization.AppSettings.Lettland, Localization.AppSettings.Litauen, Localization.AppSettings.Luxemburg,
                                                Localization.AppSettings.Malta, Localization.AppSettings.Niederlande, Localization.AppSettings.Österreich,
                                                Localization.AppSettings.Polen, Localization.AppSettings.Portugal, Localization.AppSettings.Rumänien,
                                                Localization.AppSettings.Schweden, Localization.AppSettings.Slowakei, Localization.AppSettings.Slowenien,
                                                Localization.AppSettings.Spanien, Localization.AppSettings.TschechischeRepublik, Localization.AppSettings.Ungarn,
                                                Localization.AppSettings.Zypern
                                            ];

        /// <summary>
        /// X-Rechnung, ebInterface
        /// </summary>
        public static List<string> EmailAttachment =>
            // x-Rechnung + ebInterface
            [string.Empty, "X-Rechnung", "ebInterface 6.1"];

        /// <summary>
        /// Holds the last place list built by Refresh.
        /// </summary>
        private static List<string> _ortList = [];
        public static List<string> OrtList
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _ortList;
            }
        }

        /// <summary>
        /// Holds the last postal-code list built by Refresh.
        /// </summary>
        private static List<string> _plzList = [];

        public static List<string> PLZList
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _plzList;
            }
        }


        /// <summary>
        /// Holds the last category list built by Refresh.
        /// </summary>
        private static List<string> _kategorieList = [];

        public static List<string> KategorieList
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kategorieList;
            }
        }

        private static List<string> _einheitList = [];

        /// <summary>
        /// Can return null when the code-table source is active and the table supplies no
        /// dictionary.
        /// </summary>
        public static List<string> EinheitList
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _einheitList;
            }
        }


        /// <summary>
        /// Holds the last group list built by Refresh.
        /// </summary>
        private static List<string> _gruppeList = [];

        public static List<string> GruppeList
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _gruppeList;
            }
        }

        /// <summary>
        /// Holds the last fixed-amount list built by Refresh.
        /// </summary>
        private static List<string> _rabattfixBetrag = [];

        public static List<string> RabattfixBetrag
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _rabattfixBetrag;
            }
        }

        /// <summary>
        /// Holds the last percentage list built by Refresh.
        /// </summary>
        private static List<string> _rabattpercentages = [];

        public static List<string> Rabattpercentages
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _rabattpercentages;
            }
        }

        /// <summary>
        /// Independent of _isInit: a full Refresh leaves this false, and a time-tracking refresh
        /// does not set _isInit.
        /// </summary>
        private static bool _isInitZeiterfassung = false;

        private static List<string> _zeiterfassungOrtList = [];

        /// <summary>
        /// The first read of any of the three time-tracking lists loads all three.
        /// </summary>
        public static List<string> ZeiterfassungOrtList
        {
            get
            {
                if (!_isInitZeiterfassung)
                {
                    // Called with notification on, so the three time-tracking properties are
                    // announced by name before this getter returns.
                    RefreshZeiterfassungen();
                }

                return _zeiterfassungOrtList;
            }
        }

        private static List<string> _zeiterfassungBeschreibungList = [];

        public static List<string> ZeiterfassungBeschreibungList
        {
            get
            {
                if (!_isInitZeiterfassung)
                {
                    RefreshZeiterfassungen();
                }

                return _zeiterfassungBeschreibungList;
            }
        }

        private static List<string> _zeiterfassungBetreffList = [];

        public static List<string> ZeiterfassungBetreffList
        {
            get
            {
                if (!_isInitZeiterfassung)
                {
                    RefreshZeiterfassungen();
                }

                return _zeiterfassungBetreffList;
            }
        }

        /// <summary>
        /// Holds the last case-worker list built by Refresh.
        /// </summary>
        private static List<string> _sachbearbeiterList = [];
        public static List<string> SachbearbeiterList
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _sachbearbeiterList;
            }
        }

        /// <summary>
        /// The twenty customer field properties below all follow this lazy pattern: each checks
        /// _isInit, and any one of them can trigger the complete rebuild.
        /// </summary>
        private static List<string> _kundeFeld1List = [];
        public static List<string> KundeFeld1List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld1List;
            }
        }

        private static List<string> _kundeFeld2List = [];

        public static List<string> KundeFeld2List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld2List;
            }
        }


        private static List<string> _kundeFeld3List = [];

        public static List<string> KundeFeld3List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld3List;
            }
        }

        private static List<string> _kundeFeld4List = [];

        public static List<string> KundeFeld4List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld4List;
            }
        }

        private static List<string> _kundeFeld5List = [];

        public static List<string> KundeFeld5List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld5List;
            }
        }

        private static List<string> _kundeFeld6List = [];

        public static List<string> KundeFeld6List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld6List;
            }
        }

        private static List<string> _kundeFeld7List = [];

        public static List<string> KundeFeld7List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld7List;
            }
        }

        private static List<string> _kundeFeld8List = [];

        public static List<string> KundeFeld8List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld8List;
            }
        }

        private static List<string> _kundeFeld9List = [];
        public static List<string> KundeFeld9List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld9List;
            }
        }

        private static List<string> _kundeFeld10List = [];
        public static List<string> KundeFeld10List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld10List;
            }
        }

        private static List<string> _kundeFeld11List = [];
        public static List<string> KundeFeld11List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld11List;
            }
        }

        private static List<string> _kundeFeld12List = [];
        public static List<string> KundeFeld12List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld12List;
            }
        }

        private static List<string> _kundeFeld13List = [];
        public static List<string> KundeFeld13List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld13List;
            }
        }

        private static List<string> _kundeFeld14List = [];
        public static List<string> KundeFeld14List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld14List;
            }
        }

        private static List<string> _kundeFeld15List = [];
        public static List<string> KundeFeld15List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld15List;
            }
        }

        private static List<string> _kundeFeld16List = [];
        public static List<string> KundeFeld16List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld16List;
            }
        }

        private static List<string> _kundeFeld17List = [];
        public static List<string> KundeFeld17List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld17List;
            }
        }

        private static List<string> _kundeFeld18List = [];
        public static List<string> KundeFeld18List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld18List;
            }
        }

        private static List<string> _kundeFeld19List = [];
        public static List<string> KundeFeld19List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld19List;
            }
        }

        /// <summary>
        /// The last customer field, filled by the twentieth SetKundeFeldList call in Refresh.
        /// </summary>
        private static List<string> _kundeFeld20List = [];
        public static List<string> KundeFeld20List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _kundeFeld20List;
            }
        }


        /// <summary>
        /// The twenty product field properties hold the lists filled by SetProdFeldList and
        /// likewise depend on _isInit.
        /// </summary>
        private static List<string> _produktFeld1List = [];
        public static List<string> ProduktFeld1List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld1List;
            }
        }

        private static List<string> _produktFeld2List = [];
        public static List<string> ProduktFeld2List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld2List;
            }
        }

        private static List<string> _produktFeld3List = [];
        public static List<string> ProduktFeld3List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld3List;
            }
        }

        private static List<string> _produktFeld4List = [];
        public static List<string> ProduktFeld4List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld4List;
            }
        }

        private static List<string> _produktFeld5List = [];
        public static List<string> ProduktFeld5List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld5List;
            }
        }

        private static List<string> _produktFeld6List = [];
        public static List<string> ProduktFeld6List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld6List;
            }
        }

        private static List<string> _produktFeld7List = [];
        public static List<string> ProduktFeld7List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld7List;
            }
        }

        private static List<string> _produktFeld8List = [];
        public static List<string> ProduktFeld8List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld8List;
            }
        }

        private static List<string> _produktFeld9List = [];
        public static List<string> ProduktFeld9List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld9List;
            }
        }


        private static List<string> _produktFeld10List = [];
        public static List<string> ProduktFeld10List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld10List;
            }
        }

        private static List<string> _produktFeld11List = [];
        public static List<string> ProduktFeld11List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld11List;
            }
        }

        private static List<string> _produktFeld12List = [];
        public static List<string> ProduktFeld12List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld12List;
            }
        }

        private static List<string> _produktFeld13List = [];
        public static List<string> ProduktFeld13List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld13List;
            }
        }

        private static List<string> _produktFeld14List = [];
        public static List<string> ProduktFeld14List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld14List;
            }
        }

        private static List<string> _produktFeld15List = [];
        public static List<string> ProduktFeld15List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld15List;
            }
        }

        private static List<string> _produktFeld16List = [];
        public static List<string> ProduktFeld16List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld16List;
            }
        }

        private static List<string> _produktFeld17List = [];
        public static List<string> ProduktFeld17List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld17List;
            }
        }

        private static List<string> _produktFeld18List = [];
        public static List<string> ProduktFeld18List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld18List;
            }
        }

        private static List<string> _produktFeld19List = [];
        public static List<string> ProduktFeld19List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld19List;
            }
        }

        /// <summary>
        /// The last product field, filled from the product column read's Feld20List.
        /// </summary>
        private static List<string> _produktFeld20List = [];
        public static List<string> ProduktFeld20List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _produktFeld20List;
            }
        }


        /// <summary>
        /// The twenty document field properties hold the lists filled by SetDokFeldList, under the
        /// same _isInit check.
        /// </summary>
        private static List<string> _dokumentFeld1List = [];
        public static List<string> DokumentFeld1List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }
                return _dokumentFeld1List;            
            }
        }

        private static List<string> _dokumentFeld2List = [];
        public static List<string> DokumentFeld2List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld2List;
            }
        }

        private static List<string> _dokumentFeld3List = [];
        public static List<string> DokumentFeld3List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld3List;
            }
        }

        private static List<string> _dokumentFeld4List = [];
        public static List<string> DokumentFeld4List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld4List;
            }
        }

        private static List<string> _dokumentFeld5List = [];
        public static List<string> DokumentFeld5List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld5List;
            }
        }

        private static List<string> _dokumentFeld6List = [];
        public static List<string> DokumentFeld6List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld6List;
            }
        }

        private static List<string> _dokumentFeld7List = [];
        public static List<string> DokumentFeld7List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld7List;
            }
        }

        private static List<string> _dokumentFeld8List = [];
        public static List<string> DokumentFeld8List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld8List;
            }
        }

        private static List<string> _dokumentFeld9List = [];
        public static List<string> DokumentFeld9List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld9List;
            }
        }

        private static List<string> _dokumentFeld10List = [];
        public static List<string> DokumentFeld10List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld10List;
            }
        }

        private static List<string> _dokumentFeld11List = [];
        public static List<string> DokumentFeld11List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld11List;
            }
        }

        private static List<string> _dokumentFeld12List = [];
        public static List<string> DokumentFeld12List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld12List;
            }
        }

        private static List<string> _dokumentFeld13List = [];
        public static List<string> DokumentFeld13List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld13List;
            }
        }

        private static List<string> _dokumentFeld14List = [];
        public static List<string> DokumentFeld14List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld14List;
            }
        }

        private static List<string> _dokumentFeld15List = [];
        public static List<string> DokumentFeld15List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld15List;
            }
        }

        private static List<string> _dokumentFeld16List = [];
        public static List<string> DokumentFeld16List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld16List;
            }
        }

        private static List<string> _dokumentFeld17List = [];
        public static List<string> DokumentFeld17List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld17List;
            }
        }

        private static List<string> _dokumentFeld18List = [];
        public static List<string> DokumentFeld18List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld18List;
            }
        }

        private static List<string> _dokumentFeld19List = [];
        public static List<string> DokumentFeld19List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld19List;
            }
        }

        /// <summary>
        /// The last document field list, filled from the Dokument selector Feld20.
        /// </summary>
        private static List<string> _dokumentFeld20List = [];
        public static List<string> DokumentFeld20List
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dokumentFeld20List;
            }
        }

        /// <summary>
        /// An expression-bodied property, so each read builds a new list. Changes a caller makes to
        /// the returned list are not seen by the next reader.
        /// </summary>
        public static List<string> SchemaList => [
                                                     "FACTUR-X_MINIMUM", "FACTUR-X_BASIC-WL", "FACTUR-X_BASIC",
                                                     "FACTUR-X_EN16931", "FACTUR-X_EXTENDED", "EN16931-CII"
                                                 ];

        /// <summary>
        /// Built once from localized legal-basis labels. The getter returns this same instance, so
        /// changes made through it are shared by all readers.
        /// </summary>
        private static List<string> _dsgvoList =
        [
            Localization.AppSettings.ErfüllungEinerRechtlichenVerpflichtung,
            Localization.AppSettings.EinwilligungVorhanden, Localization.AppSettings.ErfüllungEinesVertrags,
            Localization.AppSettings.SchutzLebenswichtigeInteressen,
            Localization.AppSettings.BerechtigtesInteresseDesVerantwortlichen, Localization.AppSettings.BerechtigtesInteresseDritter
        ];

        /// <summary>
        /// Not part of Refresh, so it needs no init flag.
        /// </summary>
        public static List<string> DsgvoList { get { return _dsgvoList; } }



        /// <summary>
        /// A fixed list of payment types. Each Value is the code shown at the start of its Name, so
        /// the text and the stored code must be edited together.
        /// </summary>
        private static List<NameValue> _zahlungsArten =
        [
            new()
            {
                Name = "30 - Überweisung (einschließlich SEPA-Überweisung für CHORUSPRO)",
                Value = "30"
            },
            new()
            {
                Name = "48 - Zahlung per Kreditkarte", Value = "48"
            },
            new()
            {
                Name = "49 - Lastschrift (einschließlich SEPA-Lastschrift für CHORUSPRO)",
                Value = "49"
            },
            new()
            {
                Name = "58 - SEPA-Überweisung (nicht für CHORUSPRO verwendet)",
                Value = "58"
            },
        ];

        /// <summary>
        /// Returns the same list instance on every read.
        /// </summary>
        public static List<NameValue> ZahlungsArten => _zahlungsArten;

        /// <summary>
        /// Builds a new list of localized period labels on each read.
        /// </summary>
        public static List<string> PeriodList => [
                                                     Localization.AppSettings.All, Localization.AppSettings.Today, Localization.AppSettings.Yesterday,
                                                     Localization.AppSettings
                                                        .ThisWeek, Localization.AppSettings.LastWeek, Localization.AppSettings.ThisMonth,
                                                     Localization.AppSettings
                                                        .LastMonth, Localization.AppSettings.LastLastMonth, Localization.AppSettings.ThisQuarter,
                                                     Localization.AppSettings
                                                        .LastQuarter, Localization.AppSettings.ThisYear, Localization.AppSettings.LastYear,
                                                     Localization.AppSettings.VorletztesJahr
                                                 ];

        /// <summary>
        /// https://learn.microsoft.com/en-us/dotnet/standard/base-types/standard-numeric-format-strings
        /// </summary>
        public static List<string> ZahlFormatTypeList => [
                                                             "n0", "n1", "n2", "n3", "n4", "n5", "n6", "c0", "c1",
                                                             "c2", "c3", "c4", "c5", "c6", "p0", "p1", "p2", "p3",
                                                             "p4"
                                                         ];

        /// <summary>
        /// https://learn.microsoft.com/en-us/dotnet/standard/base-types/custom-date-and-time-format-strings
        /// </summary>
        public static List<string> DatumFormatTypeList => [
                                                              "dd.MM.yyyy", "yyyy.MM.dd" 
                                                          ];


        /// <summary>
        /// Holds the entries built in Refresh: a blank entry with a null Value, followed by one
        /// entry per enum member.
        /// </summary>
        private static List<DisplayNameValue> _newsletterTyp = [];

        /// <summary>
        /// Same lazy _isInit pattern, although the enum-based contents do not depend on stored
        /// data.
        /// </summary>
        public static List<DisplayNameValue> NewsletterTyp
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _newsletterTyp;
            }
        }
        
        /// <summary>
        /// Holds the list built in Refresh, with the blank entry at index 0 and "key - name"
        /// entries after it.
        /// </summary>
        private static List<NameValue> _identifierSchemeCodes = [];

        /// <summary>
        /// The first read before initialization runs the full Refresh, including every
        /// database-backed list.
        /// </summary>
        public static List<NameValue> IdentifierSchemeCodes
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _identifierSchemeCodes;
            }
        }
        
        /// <summary>
        /// Holds the tax-category entries built in Refresh, with the blank entry first.
        /// </summary>
        private static List<NameValue> _dutyOrTaxOrFeeCategoryGermanList = [];

        /// <summary>
        /// Same lazy pattern: this is filled by Refresh rather than on its own, so it is rebuilt
        /// whenever the other lists are.
        /// </summary>
        public static List<NameValue> DutyOrTaxOrFeeCategoryGermanList
        {
            get
            {
                if (!_isInit)
                {
                    Refresh();
                }

                return _dutyOrTaxOrFeeCategoryGermanList;
            }
        }
    }
}
