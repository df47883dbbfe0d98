/*
 * Holds every user setting as a static property backed by SimpleCache. Each getter passes the
 * cache a fallback value for when nothing is stored. Each setter writes the new value under the
 * property's own name, taken from nameof, and then raises StaticPropertyChanged so that WPF
 * bindings to the static property re-read it. Many module-visibility getters also AND the stored
 * flag with a VersionSettings edition check, so a stored true can still read as false. Load fills
 * the cache and then announces that everything changed, Save hands pending changes to the cache,
 * and Refresh only re-announces. ShowRechnungen writes through to UseRK1, and ShowRechnungsKreise
 * is computed from, and writes through to, ShowRechnungen2 to ShowRechnungen10.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SelteFen.Konfig;
using System.Windows;
using System.Windows.Forms;
using Application = System.Windows.Application;


namespace SelteFen.AppDataSettings
{
  /// <summary>
  /// Every member is static and all values live in SimpleCache, so each process has exactly one
  /// settings set and no instance carries data. Code that reads a property before Load gets
  /// whatever the cache already holds, or the getter's fallback when the cache has no entry for it.
  /// </summary>
  public class UserSettings
  {
    /// <summary>
    /// WPF finds change notification for static properties by looking for a public static event
    /// with exactly this name and this handler signature. Renaming it or changing its type stops
    /// bound views from refreshing after any setter below runs.
    /// </summary>
    public static event System.EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name when a setter calls this with no
    /// argument, so each setter announces itself. The sender is null because there is no instance.
    /// Passing string.Empty, as Load and Refresh do, tells WPF bindings that every property
    /// changed. Passing nameof explicitly, as the ShowRechnungen2 to ShowRechnungen10 setters do,
    /// announces a different property. With no subscribers, the null-conditional invoke does
    /// nothing.
    /// </summary>
    public static void NotifyStaticPropertyChanged([CallerMemberName] string pPropertyName = null) => StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(pPropertyName));

    /// <summary>
    /// This is the pattern every plain property follows. The getter's argument is only the fallback
    /// for a missing entry. The nameof string in the setter is the key the value is written under,
    /// so renaming a property leaves previously stored values under the old key. Setters only call
    /// AddOrUpdate and notify. The single SaveChanges call in this class is in Save.
    /// </summary>
    public static bool UseHoverOverOnMainMenu
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(UseHoverOverOnMainMenu), value); NotifyStaticPropertyChanged(); }
    }
    public static string VorlagenVerzeichnisPfad
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(VorlagenVerzeichnisPfad), value); NotifyStaticPropertyChanged(); }
    }
    public static string BelegeVerzeichnis
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(BelegeVerzeichnis), value); NotifyStaticPropertyChanged(); }
    }
    public static string WorkingPath
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(WorkingPath), value); NotifyStaticPropertyChanged(); }
    }
    public static string SicherungVerzeichnisPfad
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(SicherungVerzeichnisPfad), value); NotifyStaticPropertyChanged(); }
    }
    public static string AttachmentsFolder
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(AttachmentsFolder), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// The fallback is today's date at midnight minus 30 days. Because it is computed on every
    /// read, the import window's start moves forward with the clock until the user stores a value.
    /// Once a value is stored, it stays fixed.
    /// </summary>
    public static DateTime? WooCommerceDateFrom
    {
      get => SimpleCache.Get(DateTime.Now.Date.AddDays(-30));
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceDateFrom), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// Pairs with WooCommerceDateFrom: the default window ends at today's midnight, so with both
    /// defaults a read always spans exactly 30 days back. This value is also recomputed per read
    /// while no value is stored.
    /// </summary>
    public static DateTime? WooCommerceDateTo
    {
      get => SimpleCache.Get(DateTime.Now.Date);
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceDateTo), value); NotifyStaticPropertyChanged(); }
    }
    public static string WooCommerceWebsiteUrl
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceWebsiteUrl), value); NotifyStaticPropertyChanged(); }
    }
    public static string WooCommerceUserKey
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceUserKey), value); NotifyStaticPropertyChanged(); }
    }
    public static string WooCommerceUserSecret
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceUserSecret), value); NotifyStaticPropertyChanged(); }
    }
    public static bool WooCommerceImportProducts
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceImportProducts), value); NotifyStaticPropertyChanged(); }
    }
    public static bool WooCommerceImportMetadata
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceImportMetadata), value); NotifyStaticPropertyChanged(); }
    }
    public static bool WooCommerceImportReferenz
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceImportReferenz), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// Ordinary text setting with a non-empty fallback; the setter accepts any string, including an
    /// empty one, and stores it as given.
    /// </summary>
    public static string WooCommerceVersandText
    {
      get => SimpleCache.Get("Versand");
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceVersandText), value); NotifyStaticPropertyChanged(); }
    }
    public static string WooCommerceArtikelText
    {
      get => SimpleCache.Get("Artikel");
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceArtikelText), value); NotifyStaticPropertyChanged(); }
    }
    public static bool WooCommerceImportCustomers
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceImportCustomers), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ERechnungImportProducts
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(ERechnungImportProducts), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// The cast makes the fallback an int? like the property itself, so the default is 0 rather
    /// than null while a stored null remains possible through the setter.
    /// </summary>
    public static int? ERechnungImportVerkaufer
    {
      get => SimpleCache.Get((int?)0);
      set { SimpleCache.AddOrUpdate(nameof(ERechnungImportVerkaufer), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ERechnungImportZahlung
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(ERechnungImportZahlung), value); NotifyStaticPropertyChanged(); }
    }
    public static bool WooCommerceTakeCompleted
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceTakeCompleted), value); NotifyStaticPropertyChanged(); }
    }
    public static bool WooCommerceZahlung
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(WooCommerceZahlung), value); NotifyStaticPropertyChanged(); }
    }
    public static bool MahnungOpenMahnungWindow
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(MahnungOpenMahnungWindow), value); NotifyStaticPropertyChanged(); }
    }
    public static bool GenerateNewKopfFussZeile
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(GenerateNewKopfFussZeile), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowAngebote
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(ShowAngebote), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// Reads true only when the stored flag is true and VersionSettings.HasERechnung is true. The
    /// setter still stores whatever it is given. A user's choice therefore survives on an edition
    /// without the feature and takes effect again once HasERechnung becomes true.
    /// </summary>
    public static bool ShowERechnung
    {
      get => SimpleCache.Get(true) && VersionSettings.HasERechnung;
      set { SimpleCache.AddOrUpdate(nameof(ShowERechnung), value); NotifyStaticPropertyChanged(); }
    }
    
    public static bool ShowRechnungen // mit 'als RK1' belegt und kann eher als 'anzeigen' verstanden werden, die UseRK1 setzen wir einfach gleich
    {
      get => SimpleCache.Get(true);
      // The order matters for listeners. The ShowRechnungen value is stored first, then the UseRK1
      // setter stores the same value and raises its own UseRK1 notification, and only then is
      // ShowRechnungen announced. The link runs one way: setting UseRK1 directly leaves
      // ShowRechnungen untouched.
      set { SimpleCache.AddOrUpdate(nameof(ShowRechnungen), value); UseRK1 = value; NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// Needs both a stored true, which defaults to false, and at least one of ShowRechnungen2 to
    /// ShowRechnungen10 reading true. For example, on an edition where HasRechnungsKreis is false,
    /// all nine of those read false, so ShowLizenz reads false even if true was stored.
    /// </summary>
    public static bool ShowLizenz
    {
      get => SimpleCache.Get(false) && ShowRechnungsKreise;
      set { SimpleCache.AddOrUpdate(nameof(ShowLizenz), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowDatev
    {
      get => SimpleCache.Get(true) && VersionSettings.HasDatev;
      set { SimpleCache.AddOrUpdate(nameof(ShowDatev), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// Has no cache entry of its own. The getter ORs the nine flags ShowRechnungen2 to
    /// ShowRechnungen10 and stops at the first true one. Since each of those is ANDed with
    /// HasRechnungsKreis, this property is always false on an edition without that feature.
    /// </summary>
    public static bool ShowRechnungsKreise
    {
      get => ShowRechnungen2 || ShowRechnungen3 || ShowRechnungen4 || ShowRechnungen5 || ShowRechnungen6 || ShowRechnungen7 || ShowRechnungen8 || ShowRechnungen9 || ShowRechnungen10;
      // Writes the same value into all nine flags in turn. Each write raises its own notification
      // plus one for ShowRechnungsKreise, and the final call raises one more, so a single
      // assignment produces 19 change events. Reading it back afterwards can still give false if
      // HasRechnungsKreis is false.
      set { ShowRechnungen2 = value; ShowRechnungen3 = value; ShowRechnungen4 = value; ShowRechnungen5 = value; ShowRechnungen6 = value; ShowRechnungen7 = value; ShowRechnungen8 = value; ShowRechnungen9 = value; ShowRechnungen10 = value; NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// ShowRechnungen2 to ShowRechnungen10 share this shape: the stored value defaults to true and
    /// is gated by HasRechnungsKreis. The setter also announces ShowRechnungsKreise, because that
    /// computed property has no setter call of its own when a single flag changes.
    /// </summary>
    public static bool ShowRechnungen2
    {
      get => SimpleCache.Get(true) && VersionSettings.HasRechnungsKreis;
      set { SimpleCache.AddOrUpdate(nameof(ShowRechnungen2), value); NotifyStaticPropertyChanged(); NotifyStaticPropertyChanged(nameof(ShowRechnungsKreise)); }
    }
    public static bool ShowRechnungen3
    {
      get => SimpleCache.Get(true) && VersionSettings.HasRechnungsKreis;
      set { SimpleCache.AddOrUpdate(nameof(ShowRechnungen3), value); NotifyStaticPropertyChanged(); NotifyStaticPropertyChanged(nameof(ShowRechnungsKreise)); }
    }
    public static bool ShowRechnungen4
    {
      get => SimpleCache.Get(true) && VersionSettings.HasRechnungsKreis;
      set { SimpleCache.AddOrUpdate(nameof(ShowRechnungen4), value); NotifyStaticPropertyChanged(); NotifyStaticPropertyChanged(nameof(ShowRechnungsKreise)); }
    }
    public static bool ShowRechnungen5
    {
      get => SimpleCache.Get(true) && VersionSettings.HasRechnungsKreis;
      set { SimpleCache.AddOrUpdate(nameof(ShowRechnungen5), value); NotifyStaticPropertyChanged(); NotifyStaticPropertyChanged(nameof(ShowRechnungsKreise)); }
    }
    public static bool ShowRechnungen6
    {
      get => SimpleCache.Get(true) && VersionSettings.HasRechnungsKreis;
      set { SimpleCache.AddOrUpdate(nameof(ShowRechnungen6), value); NotifyStaticPropertyChanged(); NotifyStaticPropertyChanged(nameof(ShowRechnungsKreise)); }
    }
    public static bool ShowRechnungen7
    {
      get => SimpleCache.Get(true) && VersionSettings.HasRechnungsKreis;
      set { SimpleCache.AddOrUpdate(nameof(ShowRechnungen7), value); NotifyStaticPropertyChanged(); NotifyStaticPropertyChanged(nameof(ShowRechnungsKreise)); }
    }
    public static bool ShowRechnungen8
    {
      get => SimpleCache.Get(true) && VersionSettings.HasRechnungsKreis;
      set { SimpleCache.AddOrUpdate(nameof(ShowRechnungen8), value); NotifyStaticPropertyChanged(); NotifyStaticPropertyChanged(nameof(ShowRechnungsKreise)); }
    }
    public static bool ShowRechnungen9
    {
      get => SimpleCache.Get(true) && VersionSettings.HasRechnungsKreis;
      set { SimpleCache.AddOrUpdate(nameof(ShowRechnungen9), value); NotifyStaticPropertyChanged(); NotifyStaticPropertyChanged(nameof(ShowRechnungsKreise)); }
    }
    public static bool ShowRechnungen10
    {
      get => SimpleCache.Get(true) && VersionSettings.HasRechnungsKreis;
      set { SimpleCache.AddOrUpdate(nameof(ShowRechnungen10), value); NotifyStaticPropertyChanged(); NotifyStaticPropertyChanged(nameof(ShowRechnungsKreise)); }
    }
    /// <summary>
    /// Gated by VersionSettings.HasKasse. UseRegistrierkasse further down is a separate key with no
    /// edition gate, so the two can disagree.
    /// </summary>
    public static bool ShowRegistrierkasse
    {
      get => SimpleCache.Get(true) && VersionSettings.HasKasse;
      set { SimpleCache.AddOrUpdate(nameof(ShowRegistrierkasse), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// Uses the same HasRechnungsKreis gate as the numbered ShowRechnungen flags, so an edition
    /// without it hides this module together with them.
    /// </summary>
    public static bool ShowAmazon
    {
      get => SimpleCache.Get(true) && VersionSettings.HasRechnungsKreis;
      set { SimpleCache.AddOrUpdate(nameof(ShowAmazon), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// The Ultimate-gated flags (Zeiterfassung, Ausgaben, Bestellungen, Wareneingang,
    /// OffenerAuftrag, Vertrage, Mahnung) and the Premium-gated ones (Auftrag, Lieferschein,
    /// Gutschrift, Briefe) all default to true. Each one follows only the user's stored choice once
    /// its edition check holds.
    /// </summary>
    public static bool ShowZeiterfassung
    {
      get => SimpleCache.Get(true) && VersionSettings.HasUltimate;
      set { SimpleCache.AddOrUpdate(nameof(ShowZeiterfassung), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowRtfTextOnPosition
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(ShowRtfTextOnPosition), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowAuftrag
    {
      get => SimpleCache.Get(true) && VersionSettings.HasPremium;
      set { SimpleCache.AddOrUpdate(nameof(ShowAuftrag), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowAusgaben
    {
      get => SimpleCache.Get(true) && VersionSettings.HasUltimate;
      set { SimpleCache.AddOrUpdate(nameof(ShowAusgaben), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowLieferschein
    {
      get => SimpleCache.Get(true) && VersionSettings.HasPremium;
      set { SimpleCache.AddOrUpdate(nameof(ShowLieferschein), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowGutschrift
    {
      get => SimpleCache.Get(true) && VersionSettings.HasPremium;
      set { SimpleCache.AddOrUpdate(nameof(ShowGutschrift), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowBestellungen
    {
      get => SimpleCache.Get(true) && VersionSettings.HasUltimate;
      set { SimpleCache.AddOrUpdate(nameof(ShowBestellungen), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowBriefe
    {
      get => SimpleCache.Get(true) && VersionSettings.HasPremium;
      set { SimpleCache.AddOrUpdate(nameof(ShowBriefe), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowWareneingang
    {
      get => SimpleCache.Get(true) && VersionSettings.HasUltimate;
      set { SimpleCache.AddOrUpdate(nameof(ShowWareneingang), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowOffenerAuftrag
    {
      get => SimpleCache.Get(true) && VersionSettings.HasUltimate;
      set { SimpleCache.AddOrUpdate(nameof(ShowOffenerAuftrag), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowVertrage
    {
      get => SimpleCache.Get(true) && VersionSettings.HasUltimate;
      set { SimpleCache.AddOrUpdate(nameof(ShowVertrage), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// Umsatz, Kunde, Produkt, Reports, Kalkulation, Angebote and RtfTextOnPosition have no edition
    /// gate: they read exactly what is stored, or true when nothing is.
    /// </summary>
    public static bool ShowUmsatz
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(ShowUmsatz), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowKunde
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(ShowKunde), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowProdukt
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(ShowProdukt), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowMahnung
    {
      get => SimpleCache.Get(true) && VersionSettings.HasUltimate;
      set { SimpleCache.AddOrUpdate(nameof(ShowMahnung), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowReports
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(ShowReports), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// Unlike the other gated flags, this one defaults to false. It therefore reads true only after
    /// the user stores true and the edition also passes HasRechnungsKreis.
    /// </summary>
    public static bool ShowDatabaseCreate
    {
      get => SimpleCache.Get(false) && VersionSettings.HasRechnungsKreis;
      set { SimpleCache.AddOrUpdate(nameof(ShowDatabaseCreate), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowKalkulation
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(ShowKalkulation), value); NotifyStaticPropertyChanged(); }
    }
    public static string CurrentTheme
    {
      // The theme is kept as a plain name string with a non-empty fallback. Nothing here checks
      // that a stored name matches an existing theme.
      get => SimpleCache.Get("Office2016Colorful");
      set { SimpleCache.AddOrUpdate(nameof(CurrentTheme), value); NotifyStaticPropertyChanged(); }
    }
    public static string CurrentLanguage
    {
      // The culture name is stored as a string. The setter only stores it and notifies, so
      // anything that applies the language has to react to the change event or read the property
      // again.
      get => SimpleCache.Get("de-DE");
      set { SimpleCache.AddOrUpdate(nameof(CurrentLanguage), value); NotifyStaticPropertyChanged(); }
    }
    public static bool AutoBackupEnabled
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(AutoBackupEnabled), value); NotifyStaticPropertyChanged(); }
    }
    public static string FontSize
    {
      // Common.UppercaseFirst runs on every read, including on the "middle" fallback, while the
      // setter stores the value exactly as given. What is read back can therefore differ in letter
      // case from what was written.
      get => Common.UppercaseFirst(SimpleCache.Get("middle"));
      set { SimpleCache.AddOrUpdate(nameof(FontSize), value); NotifyStaticPropertyChanged(); }
    }
    public static bool SaveLayout
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(SaveLayout), value); NotifyStaticPropertyChanged(); }
    }
    public static bool RestoreLayout
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(RestoreLayout), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowStatistikBruttoPreise // fuer Kunden & Artikel
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(ShowStatistikBruttoPreise), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// The cast gives the call a nullable type, so the fallback is null rather than a number.
    /// </summary>
    public static int? ShowDokumentStatus
    {
      get => SimpleCache.Get((int?)null);
      set { SimpleCache.AddOrUpdate(nameof(ShowDokumentStatus), value); NotifyStaticPropertyChanged(); }  // filter card must reload
    }
    public static double DetailsDocumentPreviewZoom
    {
      // If the cache yields null, the ?? falls back to 1.0, so callers always get a plain double.
      // For example, with nothing stored, or a stored null, the zoom reads as 1.0, while a stored
      // 1.5 reads as 1.5.
      get => SimpleCache.Get((double?)1.0) ?? 1.0;                          // Preview (document)
      set { SimpleCache.AddOrUpdate(nameof(DetailsDocumentPreviewZoom), value); NotifyStaticPropertyChanged(); }
    }
    public static int? MaxDokumentInQuestionBox
    {
      get => SimpleCache.Get((int?)5);
      set { SimpleCache.AddOrUpdate(nameof(MaxDokumentInQuestionBox), value); NotifyStaticPropertyChanged(); }
    }
    public static int DatumFilterIndex
    {
      // Same approach as the preview zoom: a null from the cache becomes 10, so the property can
      // be exposed as a non-nullable int.
      get => SimpleCache.Get((int?)10) ?? 10;
      set { SimpleCache.AddOrUpdate(nameof(DatumFilterIndex), value); NotifyStaticPropertyChanged(); }
    }
    public static string Serial
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(Serial), value); NotifyStaticPropertyChanged(); }
    }
    public static string OwnerName
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(OwnerName), value); NotifyStaticPropertyChanged(); }
    }
    public static string SqlServerConnTimeout
    {
      // The timeout is held as text with fallback "12", not as a number. Whoever builds a
      // connection from it has to parse it, and the setter accepts any string, including
      // non-numeric ones.
      get => SimpleCache.Get("12");
      set { SimpleCache.AddOrUpdate(nameof(SqlServerConnTimeout), value); NotifyStaticPropertyChanged(); }
    }
    public static bool SqlServerAuth
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(SqlServerAuth), value); NotifyStaticPropertyChanged(); }
    }
    public static bool SqlActiveMultipleResultSet
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(SqlActiveMultipleResultSet), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// DatenbankSqlServerAddress, DbName, UserId and Pwd form one group, and the EF1-suffixed
    /// properties below form a second group under separate keys. Changing one group leaves the
    /// other as it was.
    /// </summary>
    public static string DatenbankSqlServerAddress
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(DatenbankSqlServerAddress), value); NotifyStaticPropertyChanged(); }
    }
    public static string DatenbankSqlServerDbName
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(DatenbankSqlServerDbName), value); NotifyStaticPropertyChanged(); }
    }
    public static string DatenbankSqlServerUserId
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(DatenbankSqlServerUserId), value); NotifyStaticPropertyChanged(); }
    }
    public static string DatenbankSqlServerPwd
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(DatenbankSqlServerPwd), value); NotifyStaticPropertyChanged(); }
    }
    public static string DatenbankSqlServerAddressEF1
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(DatenbankSqlServerAddressEF1), value); NotifyStaticPropertyChanged(); }
    }
    public static string DatenbankSqlServerDbNameEF1
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(DatenbankSqlServerDbNameEF1), value); NotifyStaticPropertyChanged(); }
    }
    public static string DatenbankSqlServerUserIdEF1
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(DatenbankSqlServerUserIdEF1), value); NotifyStaticPropertyChanged(); }
    }
    public static string DatenbankSqlServerPwdEF1
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(DatenbankSqlServerPwdEF1), value); NotifyStaticPropertyChanged(); }
    }
    public static string Sachbearbeiter
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(Sachbearbeiter), value); NotifyStaticPropertyChanged(); }
    }
    public static bool SaldoWithUst
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(SaldoWithUst), value); NotifyStaticPropertyChanged(); }
    }
    public static bool SaldoSelectEinnahmen
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(SaldoSelectEinnahmen), value); NotifyStaticPropertyChanged(); }
    }
    public static bool SaldoSelectAusgaben
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(SaldoSelectAusgaben), value); NotifyStaticPropertyChanged(); }
    }

    /// <summary>
    /// Mirrors ShowRechnungen whenever that setter runs, because it assigns this property. Setting
    /// UseRK1 on its own leaves ShowRechnungen unchanged.
    /// </summary>
    public static bool UseRK1
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(UseRK1), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// UseRK2 to UseRK10 are independent keys that all default to true. Unlike UseRK1, nothing in
    /// this class ties them to the ShowRechnungen2 to ShowRechnungen10 flags.
    /// </summary>
    public static bool UseRK2
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(UseRK2), value); NotifyStaticPropertyChanged(); }
    }
    public static bool UseRK3
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(UseRK3), value); NotifyStaticPropertyChanged(); }
    }
    public static bool UseRK4
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(UseRK4), value); NotifyStaticPropertyChanged(); }
    }
    public static bool UseRK5
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(UseRK5), value); NotifyStaticPropertyChanged(); }
    }
    public static bool UseRK6
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(UseRK6), value); NotifyStaticPropertyChanged(); }
    }
    public static bool UseRK7
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(UseRK7), value); NotifyStaticPropertyChanged(); }
    }
    public static bool UseRK8
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(UseRK8), value); NotifyStaticPropertyChanged(); }
    }
    public static bool UseRK9
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(UseRK9), value); NotifyStaticPropertyChanged(); }
    }
    public static bool UseRK10
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(UseRK10), value); NotifyStaticPropertyChanged(); }
    }
    public static bool UseAnlagen
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(UseAnlagen), value); NotifyStaticPropertyChanged(); }
    }

    public static bool UseRegistrierkasse
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(UseRegistrierkasse), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// Stored and read like any other string; this class does no comparison or checking with it.
    /// </summary>
    public static string PasswordShowModules
    {
      get => SimpleCache.Get(String.Empty);
      set { SimpleCache.AddOrUpdate(nameof(PasswordShowModules), value); NotifyStaticPropertyChanged(); }
    }
    public static string CurrentMandantName
    {
      get => SimpleCache.Get("Standard");
      set { SimpleCache.AddOrUpdate(nameof(CurrentMandantName), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// The cast keeps the fallback typed as int?, matching the property, so the setter can also
    /// store null.
    /// </summary>
    public static int? SelectedVersion
    {
      get => SimpleCache.Get((int?)6);
      set { SimpleCache.AddOrUpdate(nameof(SelectedVersion), value); NotifyStaticPropertyChanged(); }
    }
    public static bool IsDataNormMode
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(IsDataNormMode), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ProduktSearchArtikelnummerOrBarcode
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(ProduktSearchArtikelnummerOrBarcode), value); NotifyStaticPropertyChanged(); }
    }
    public static int? ProduktTakeRows
    {
      // The nullable type lets null be stored through the setter; the fallback when no entry
      // exists is 1000.
      get => SimpleCache.Get((int?)1000);
      set { SimpleCache.AddOrUpdate(nameof(ProduktTakeRows), value); NotifyStaticPropertyChanged(); }
    }
    public static bool AnhangKopieren
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(AnhangKopieren), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ReduceOffenerAuftrag
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(ReduceOffenerAuftrag), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// Three parallel connection groups are kept side by side:
    /// SqlServer/SqlUserId/SqlPassword/SqlDatabase, their Ef2 twins, and the Lic-prefixed pair of
    /// groups. Each property has its own key, so they are never copied into one another here.
    /// </summary>
    public static string SqlServerAddress
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(SqlServerAddress), value); NotifyStaticPropertyChanged(); }
    }
    public static string SqlUserId
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(SqlUserId), value); NotifyStaticPropertyChanged(); }
    }
    public static string SqlPassword
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(SqlPassword), value); NotifyStaticPropertyChanged(); }
    }
    public static string SqlDatabase
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(SqlDatabase), value); NotifyStaticPropertyChanged(); }
    }
    public static string SqlServerAddressEf2
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(SqlServerAddressEf2), value); NotifyStaticPropertyChanged(); }
    }
    public static string SqlUserIdEf2
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(SqlUserIdEf2), value); NotifyStaticPropertyChanged(); }
    }
    public static string SqlPasswordEf2
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(SqlPasswordEf2), value); NotifyStaticPropertyChanged(); }
    }
    public static string SqlDatabaseEf2
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(SqlDatabaseEf2), value); NotifyStaticPropertyChanged(); }
    }
    public static string LicSqlServerAddress
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(LicSqlServerAddress), value); NotifyStaticPropertyChanged(); }
    }
    public static string LicSqlUserId
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(LicSqlUserId), value); NotifyStaticPropertyChanged(); }
    }
    public static string LicSqlPassword
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(LicSqlPassword), value); NotifyStaticPropertyChanged(); }
    }
    public static string LicSqlDatabase
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(LicSqlDatabase), value); NotifyStaticPropertyChanged(); }
    }
    public static string LicSqlServerAddressEf2
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(LicSqlServerAddressEf2), value); NotifyStaticPropertyChanged(); }
    }
    public static string LicSqlUserIdEf2
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(LicSqlUserIdEf2), value); NotifyStaticPropertyChanged(); }
    }
    public static string LicSqlPasswordEf2
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(LicSqlPasswordEf2), value); NotifyStaticPropertyChanged(); }
    }
    public static string LicSqlDatabaseEf2
    {
      get => SimpleCache.Get("");
      set { SimpleCache.AddOrUpdate(nameof(LicSqlDatabaseEf2), value); NotifyStaticPropertyChanged(); }
    }
    public static bool AusgabenPreiseSindBrutto
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(AusgabenPreiseSindBrutto), value); NotifyStaticPropertyChanged(); }
    }
    public static bool AusgabenFilterByDatum
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(AusgabenFilterByDatum), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// EmailSettingsRechnung1 to EmailSettingsRechnung10 form a numbered set of independent string
    /// entries, all empty by default. This class places no format on their content.
    /// </summary>
    public static string EmailSettingsRechnung1
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(EmailSettingsRechnung1), value); NotifyStaticPropertyChanged(); }
    }
    public static string EmailSettingsRechnung2
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(EmailSettingsRechnung2), value); NotifyStaticPropertyChanged(); }
    }
    public static string EmailSettingsRechnung3
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(EmailSettingsRechnung3), value); NotifyStaticPropertyChanged(); }
    }
    public static string EmailSettingsRechnung4
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(EmailSettingsRechnung4), value); NotifyStaticPropertyChanged(); }
    }
    public static string EmailSettingsRechnung5
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(EmailSettingsRechnung5), value); NotifyStaticPropertyChanged(); }
    }
    public static string EmailSettingsRechnung6
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(EmailSettingsRechnung6), value); NotifyStaticPropertyChanged(); }
    }
    public static string EmailSettingsRechnung7
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(EmailSettingsRechnung7), value); NotifyStaticPropertyChanged(); }
    }
    public static string EmailSettingsRechnung8
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(EmailSettingsRechnung8), value); NotifyStaticPropertyChanged(); }
    }
    public static string EmailSettingsRechnung9
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(EmailSettingsRechnung9), value); NotifyStaticPropertyChanged(); }
    }
    public static string EmailSettingsRechnung10
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(EmailSettingsRechnung10), value); NotifyStaticPropertyChanged(); }
    }
    public static bool IntelCore11thVgaAcceleration
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(IntelCore11thVgaAcceleration), value); NotifyStaticPropertyChanged(); }
    }
    public static bool CopyDatum
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(CopyDatum), value); NotifyStaticPropertyChanged(); }
    }
    public static bool AttachmentsFolderByCustomer
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(AttachmentsFolderByCustomer), value); NotifyStaticPropertyChanged(); }
    }
    public static bool AttachmentsNameUseTimestamp
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(AttachmentsNameUseTimestamp), value); NotifyStaticPropertyChanged(); }
    }
    /// <summary>
    /// Stored as a whole string under its own key. Nothing in this class assembles it from, or
    /// keeps it in step with, the separate address, database, user and password properties.
    /// </summary>
    public static string ConnectionString
    {
      get => SimpleCache.Get(string.Empty);
      set { SimpleCache.AddOrUpdate(nameof(ConnectionString), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ResetMengeRabatt
    {
      get => SimpleCache.Get(true);
      set { SimpleCache.AddOrUpdate(nameof(ResetMengeRabatt), value); NotifyStaticPropertyChanged(); }
    }
    public static bool NotfallModus
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(NotfallModus), value); NotifyStaticPropertyChanged(); }
    }
    public static bool ShowGlobalIdForProdukt
    {
      get => SimpleCache.Get(false);
      set { SimpleCache.AddOrUpdate(nameof(ShowGlobalIdForProdukt), value); NotifyStaticPropertyChanged(); }
    }
    
    /// <summary>
    /// The one place in this class that calls SimpleCache.SaveChanges. Values set since the last
    /// call are handed over only when this runs, and no change notification is raised because no
    /// value changes.
    /// </summary>
    public static void Save()
    {
      SimpleCache.SaveChanges();
    }
    /// <summary>
    /// The cache must be read before announcing, because WPF responds to the event by calling the
    /// getters again. Raising the event first would refresh views with the old values.
    /// </summary>
    public static void Load()
    {
      SimpleCache.ReadItems();
      // An empty property name makes every binding to this class re-read, which also picks up
      // edition-gated results that depend on VersionSettings.
      NotifyStaticPropertyChanged(string.Empty);
    }
    /// <summary>
    /// Re-announces all properties without touching the cache. This is useful when something
    /// outside the cache, such as the VersionSettings edition checks used by the gated getters, may
    /// have changed what the getters return.
    /// </summary>
    public static void Refresh()
    {
      NotifyStaticPropertyChanged(string.Empty);
    }
 


  }
}
