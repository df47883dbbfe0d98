/*
 * Copies every value on the settings screen into the shared AppSettings and UserSettings objects,
 * saves them, then reloads the cached settings and redraws the preview. Save runs in a fixed
 * order. Multi-line boxes are turned into semicolon-joined strings, and the dunning editors go to
 * the level whose radio button is checked. The language tag is checked next, and the document and
 * dunning texts are saved before AppSettings.SaveAsync is called. After that come the list-box
 * refresh, applying the culture and RefreshEinstellungenAndReport, which reloads the settings
 * cache and picks the dunning or document preview from the selected panel. The dirty and
 * RTF-changed flags and IsLoading are reset only at the very end.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SelteFen.AppDataSettings;
using SelteFen.DAL;
using SelteFen.Konfig;
using SelteFen.SubControls;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpf.Editors;
using DevExpress.XtraReports.UI;

namespace SelteFen.UserControls
{
    public partial class SettingsUserControl
    {
        #region Save, RefreshEinstellungenAndReport

        /// <summary>
        /// Reads every editor and persists the results. With pRefreshReport false, the settings
        /// cache is still reloaded and the dirty flag still cleared, but the preview is not
        /// rebuilt. Each await runs in turn, so an exception from any step skips the remaining
        /// lines, including the flag resets and IsLoading = false.
        /// </summary>
        private async Task Save(bool pRefreshReport = true)
        {
            // Stays true for the whole save and is set back to false only at the last line of this
            // method.
            IsLoading = true;
            // Account-plan boxes hold one entry per line. Replacing Environment.NewLine ("\r\n" on
            // Windows) with ";" stores them as one string, so "4400\r\n4300" becomes "4400;4300".
            // Only full CRLF pairs are replaced; a lone "\n" stays in the stored text.
            AppSettings.KontenplanAusgaben = tbKontenplanAusgaben.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanAnfangBuchungen = tbKontenplanBuchungen.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanGutschrift = tbKontenplanGutschriften.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanZahlungsmittel = tbKontenplaZahlungsmittel.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanErtragskonto = tbKontenplanErtrag.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanSonstigeErtragskonto =
                tbKontenplanSonstigerErtrag.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanOffeneForderung =
                tbKontenplanOffeneForderung.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanGutschrift = tbKontenplanGutschriften.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanVerbindlichkeitGutschrift =
                tbKontenplanVerbindlichkeitenGutschrift.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanGebühr = tbKontenplanGebühren.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanPrivat = tbKontenplanPrivat.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanVorsteuer = tbKontenplanVorsteuer.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanUmsatzsteuer = tbKontenplanUmsatzsteuer.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanAnzahlungenBestellungen =
                tbGeleisteteAnzahlungen.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanErtragskontoAusland0Prozent =
                tbKontenplanErtragskontoAusland0Prozent.Text.Replace(Environment.NewLine, ";");
            AppSettings.KontenplanErtragskontoEu0Prozent =
                tbKontenplanErtragskontoEu0Prozent.Text.Replace(Environment.NewLine, ";");
            AppSettings.Anlagenkonten =
                tbAnlagenkonten.Text.Replace(Environment.NewLine, ";");
            // The pick lists are read through GetCurrentText and flattened the same way, one value
            // per line into a semicolon-joined string.
            AppSettings.Anrede = tEAndrede.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.Titel = TeTitel.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.Zahlungsziel = TeZahlungsziel.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.PLZ = TePLZ.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.Ort = TeOrt.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.Land = TeLand.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.Gruppe = TeGruppe.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.Kategorie = TeKategorie.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.Einheit = TeEinheit.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.Lieferbedingungen = TeLieferbedingungen.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.RabattFixbetragList = TeRabattFixbetrag.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.RabattPercentagesList = TeRabattPercentages.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.SachbearbeiterList = TeSachbearbeiter.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KontonummerList = TeKontonummer.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ZeiterfassungOrtList = TeZeiterfassungOrt.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ZeiterfassungBeschreibungList =
                TeZeiterfassungBeschreibung.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ZeiterfassungBetreffList = TeZeiterfassungBetreff.GetCurrentText.Replace(Environment.NewLine, ";");

            // The DokFeld, ProdFeld and KundeFeld blocks each map editor N to list setting N, for
            // N from 1 to 20. Adding a field means adding one line in the matching block.
            AppSettings.DokFeld1List = TeDokFeld1.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld2List = TeDokFeld2.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld3List = TeDokFeld3.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld4List = TeDokFeld4.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld5List = TeDokFeld5.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld6List = TeDokFeld6.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld7List = TeDokFeld7.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld8List = TeDokFeld8.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld9List = TeDokFeld9.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld10List = TeDokFeld10.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld11List = TeDokFeld11.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld12List = TeDokFeld12.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld13List = TeDokFeld13.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld14List = TeDokFeld14.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld15List = TeDokFeld15.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld16List = TeDokFeld16.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld17List = TeDokFeld17.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld18List = TeDokFeld18.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld19List = TeDokFeld19.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.DokFeld20List = TeDokFeld20.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld1List = TeProdFeld1.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld2List = TeProdFeld2.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld3List = TeProdFeld3.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld4List = TeProdFeld4.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld5List = TeProdFeld5.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld6List = TeProdFeld6.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld7List = TeProdFeld7.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld8List = TeProdFeld8.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld9List = TeProdFeld9.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld10List = TeProdFeld10.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld11List = TeProdFeld11.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld12List = TeProdFeld12.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld13List = TeProdFeld13.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld14List = TeProdFeld14.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld15List = TeProdFeld15.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld16List = TeProdFeld16.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld17List = TeProdFeld17.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld18List = TeProdFeld18.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld19List = TeProdFeld19.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.ProdFeld20List = TeProdFeld20.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld1List = TeKundeFeld1.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld2List = TeKundeFeld2.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld3List = TeKundeFeld3.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld4List = TeKundeFeld4.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld5List = TeKundeFeld5.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld6List = TeKundeFeld6.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld7List = TeKundeFeld7.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld8List = TeKundeFeld8.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld9List = TeKundeFeld9.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld10List = TeKundeFeld10.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld11List = TeKundeFeld11.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld12List = TeKundeFeld12.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld13List = TeKundeFeld13.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld14List = TeKundeFeld14.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld15List = TeKundeFeld15.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld16List = TeKundeFeld16.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld17List = TeKundeFeld17.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld18List = TeKundeFeld18.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld19List = TeKundeFeld19.GetCurrentText.Replace(Environment.NewLine, ";");
            AppSettings.KundeFeld20List = TeKundeFeld20.GetCurrentText.Replace(Environment.NewLine, ";");

            // Header and footer texts are stored exactly as typed, line breaks included; only the
            // payment-method and reason lists below are flattened to semicolons.
            AppSettings.RegistrierkasseKopftext = tbRegistrierkasseKopftext.Text;
            AppSettings.RegistrierkasseFusstext = tbRegistrierkasseFusstext.Text;

            AppSettings.RegKassenBezahlarten = tbRegKassaBezahlarten.Text.Replace(Environment.NewLine, ";");
            AppSettings.RegKassenBezahlGrund = tbRegKassenZahlGrund.Text.Replace(Environment.NewLine, ";");
            // The register number is taken from KassaMainDataControl's property, not from a text
            // box on this screen.
            AppSettings.RegKassennummer = KassaMainDataControl.RegKasseNummer;

            // Writes the shared dunning editors into whichever dunning level is selected, before
            // AppSettings is saved below.
            SaveMahnungData();

            // The typed tag is accepted only if it equals the IetfLanguageTag of some culture the
            // system knows. The == comparison is ordinal and case-sensitive, so "de-AT" matches,
            // while "de_AT", "DE-at" or "German" fall through to the else branch.
            if (CultureInfo.GetCultures(CultureTypes.AllCultures).Any(pCulture =>
                pCulture.IetfLanguageTag == tbKultur.Text))
            {
                UserSettings.CurrentLanguage = tbKultur.Text;
            }
            else
            {
                // Fallback to the current thread culture, so an unrecognised entry keeps the
                // language already in effect. Common.SetCulture later in Save then always receives
                // a tag taken from an existing culture.
                UserSettings.CurrentLanguage = Thread.CurrentThread.CurrentCulture.IetfLanguageTag;
            }

            AppSettings.FontName = cbFontName.Text;
            // An unchecked or indeterminate (null) checkbox is saved as false.
            AppSettings.MailPersoenlicheAnrede = cbMailPersoenlicheAnrede2.IsChecked.GetValueOrDefault(false);

            AppSettings.AnredeDefault = tbAnredeDefault.Text;
            AppSettings.AnredeFrau = tbAnredeFrau.Text;
            AppSettings.AnredeMann = tbAnredeMann.Text;

            AppSettings.VorlagenVerzeichnisPfad = tbVorlagenVerzeichnisPfad.Text;
            AppSettings.SicherungVerzeichnisPfad = tbSicherungVerzeichnisPfad.Text;
            AppSettings.AngebotVorlagePfad = tbAngebotVorlagenPfad.Text;
            AppSettings.RechnungVorlagePfad = tbRechnungVorlagenPfad.Text;
            // Invoice templates 2 to 10 are read from the tbRechnungVorlagenPfad box inside each
            // of the Rk2Control to Rk10Control child controls, not from boxes on this control.
            AppSettings.Rechnung2VorlagePfad = Rk2Control.tbRechnungVorlagenPfad.Text;
            AppSettings.Rechnung3VorlagePfad = Rk3Control.tbRechnungVorlagenPfad.Text;
            AppSettings.Rechnung4VorlagePfad = Rk4Control.tbRechnungVorlagenPfad.Text;
            AppSettings.Rechnung5VorlagePfad = Rk5Control.tbRechnungVorlagenPfad.Text;
            AppSettings.Rechnung6VorlagePfad = Rk6Control.tbRechnungVorlagenPfad.Text;
            AppSettings.Rechnung7VorlagePfad = Rk7Control.tbRechnungVorlagenPfad.Text;
            AppSettings.Rechnung8VorlagePfad = Rk8Control.tbRechnungVorlagenPfad.Text;
            AppSettings.Rechnung9VorlagePfad = Rk9Control.tbRechnungVorlagenPfad.Text;
            AppSettings.Rechnung10VorlagePfad = Rk10Control.tbRechnungVorlagenPfad.Text;
            AppSettings.ERechnungVorlagePfad = tbERechnungVorlagenPfad.Text;
            AppSettings.AuftragVorlagePfad = tbAuftragVorlagenPfad.Text;
            AppSettings.LieferscheinVorlagePfad = tbLieferscheinVorlagenPfad.Text;
            AppSettings.GutschriftVorlagePfad = tbGutschriftVorlagenPfad.Text;
            AppSettings.BestellungVorlagePfad = tbBestellungVorlagenPfad.Text;
            AppSettings.BriefVorlagePfad = tbBriefVorlagenPfad.Text;
            AppSettings.WareneingangVorlagePfad = tbWareneingangVorlagenPfad.Text;
            AppSettings.OffenerAuftragVorlagePfad = tbOffenerAuftragVorlagenPfad.Text;
            AppSettings.MahnungVorlagePfad = tbMahnungVorlagenPfad.Text;

            AppSettings.AmazonKopftextValue = CbAmazonKopftext.Text;
            AppSettings.AmazonHaupttextValue = CbAmazonHaupttext.Text;
            AppSettings.AmazonExtratextValue = CbAmazonExtratext2.Text;
            AppSettings.AmazonSchlusstextValue = CbAmazonSchlusstext.Text;

            // The database version text is written through EinstellungDal.SetVersionText rather
            // than through an AppSettings property.
            EinstellungDal.SetVersionText(tbDatenbankVersion.Text, false);

            AppSettings.FilterKasse = tbVorlagenFilterKasse.Text;
            AppSettings.FilterAusgaben = tbVorlagenFilterAusgaben.Text;
            AppSettings.FilterDokumente = tbVorlagenFilterDokumente.Text;
            AppSettings.FilterKunden = tbVorlagenFilterKunden.Text;
            AppSettings.FilterProdukte = tbVorlagenFilterProdukte.Text;
            AppSettings.FilterReports = tbVorlagenFilterReports.Text;

            AppSettings.RegistrierkasseVorlagePfadEntnahme = tbRegistrierkasseVorlagePfadEntnahme.Text;
            AppSettings.RegistrierkasseVorlagePfad = tbRegistrierkasseVorlagePfad.Text;
            // Stores the combo box's DisplayText, the text shown to the user, rather than its
            // EditValue.
            AppSettings.AmazonMarketplaceID = CbMarketplaceIds.DisplayText;

            // The five document texts and then the five dunning texts are saved one after another,
            // each awaited before the next starts, and all before AppSettings.SaveAsync below.
            // Every call receives false.
            await KopftextSaveAndStandard(false);
            await HaupttextSaveAndStandard(false);
            await ExtraTextSaveAndStandard(false);
            await SchlusstextSaveAndStandard(false);
            await EMailSaveAndStandard(false);

            await MahnungKopftextSaveAndStandard(false);
            await MahnungHaupttextSaveAndStandard(false);
            await MahnungExtratextSaveAndStandard(false);
            await MahnungSchlusstextSaveAndStandard(false);
            await MahnungEMailSaveAndStandard(false);

            // Persists all the values assigned above in one call. It must follow every assignment
            // and text save, or later changes would be missing from the stored settings.
            await AppSettings.SaveAsync(null);
            // Rebuilds the list-box sources and the time-tracking lists after the save, so they
            // reflect the semicolon strings just stored.
            await AppSettingsListBoxes.RefreshAsync(true);
            AppSettingsListBoxes.RefreshZeiterfassungen(true);
            // UserSettings is saved separately from AppSettings. The culture is applied only after
            // the language has been stored.
            UserSettings.Save();
            Common.SetCulture(UserSettings.CurrentLanguage);

            // Reloads the settings cache and, when requested, the preview; this also sets _isDirty
            // to false.
            await RefreshEinstellungenAndReport(pRefreshReport);

            // isDataNormModePreviousValue holds the mode seen at the previous save. Save never
            // assigns UserSettings.IsDataNormMode, so this branch runs only when something else
            // changed it, and then all data are reloaded.
            if (isDataNormModePreviousValue != UserSettings.IsDataNormMode)
            {
                await AppData.LoadAllDataAndNotifyAsync();
            }

            // Records the current mode, so the next save compares against this one and reloads all
            // data only on a new toggle.
            isDataNormModePreviousValue = UserSettings.IsDataNormMode;

            // Clears the dirty flag and the RTF-changed flags for the four text kinds. These lines
            // run only if every step above finished without throwing.
            _isDirty = false;
            _haupttextRtfChanged = false;
            _kopftextRtfChanged = false;
            _extratextRtfChanged = false;
            _schlusstextRtfChanged = false;

            IsLoading = false;
        }

        /// <summary>
        /// One set of editors (name, deadline, interest, fee) serves all three dunning levels. The
        /// first checked radio button chooses the target level, and if none is checked nothing is
        /// written. The `as` casts yield null when EditValue holds another type, so a boxed decimal
        /// 14m in tbMahnungFrist stores a null deadline.
        /// </summary>
        private void SaveMahnungData()
        {
            if (rbZahlungserinnerung.IsChecked.GetValueOrDefault(false))
            {
                // Payment-reminder level: the four editor values go to the
                // MahnungZahlungserinnerung settings.
                AppSettings.MahnungZahlungserinnerungBez = tbMahnungBezeichnung.EditValue as string;
                AppSettings.MahnungZahlungserinnerungFrist = tbMahnungFrist.EditValue as int?;
                AppSettings.MahnungZahlungserinnerungZinsen = tbMahnungZinsen.EditValue as decimal?;
                AppSettings.MahnungZahlungserinnerungGebühr = tbMahnungGebühr.EditValue as decimal?;
            }
            else if (rbErsteMahnung.IsChecked.GetValueOrDefault(false))
            {
                // First-dunning level: the same four editors go to the MahnungErsteMahnung
                // settings.
                AppSettings.MahnungErsteMahnungBez = tbMahnungBezeichnung.EditValue as string;
                AppSettings.MahnungErsteMahnungFrist = tbMahnungFrist.EditValue as int?;
                AppSettings.MahnungErsteMahnungZinsen = tbMahnungZinsen.EditValue as decimal?;
                AppSettings.MahnungErsteMahnungGebühr = tbMahnungGebühr.EditValue as decimal?;
            }
            else if (rbLetzteMahnung.IsChecked.GetValueOrDefault(false))
            {
                // Final-dunning level: the same four editors go to the MahnungLetzteMahnung
                // settings.
                AppSettings.MahnungLetzteMahnungBez = tbMahnungBezeichnung.EditValue as string;
                AppSettings.MahnungLetzteMahnungFrist = tbMahnungFrist.EditValue as int?;
                AppSettings.MahnungLetzteMahnungZinsen = tbMahnungZinsen.EditValue as decimal?;
                AppSettings.MahnungLetzteMahnungGebühr = tbMahnungGebühr.EditValue as decimal?;
            }
        }

        /// <summary>
        /// The counterpart of Save: puts into each editor that Save reads the value of the setting
        /// Save writes from it, so a Save without edits stores the settings unchanged. The
        /// semicolon lists are shown as stored; the dunning editors follow the checked level
        /// (MahnungChanged), the pick lists their bindings (BindListboxFillValues). The folder and
        /// connection boxes show the settings their buttons write before they call Init.
        /// </summary>
        private void FillFromSettings()
        {
            tbKontenplanAusgaben.Text = AppSettings.KontenplanAusgaben;
            tbKontenplanBuchungen.Text = AppSettings.KontenplanAnfangBuchungen;
            tbKontenplanGutschriften.Text = AppSettings.KontenplanGutschrift;
            tbKontenplaZahlungsmittel.Text = AppSettings.KontenplanZahlungsmittel;
            tbKontenplanErtrag.Text = AppSettings.KontenplanErtragskonto;
            tbKontenplanSonstigerErtrag.Text = AppSettings.KontenplanSonstigeErtragskonto;
            tbKontenplanOffeneForderung.Text = AppSettings.KontenplanOffeneForderung;
            tbKontenplanVerbindlichkeitenGutschrift.Text = AppSettings.KontenplanVerbindlichkeitGutschrift;
            tbKontenplanGebühren.Text = AppSettings.KontenplanGebühr;
            tbKontenplanPrivat.Text = AppSettings.KontenplanPrivat;
            tbKontenplanVorsteuer.Text = AppSettings.KontenplanVorsteuer;
            tbKontenplanUmsatzsteuer.Text = AppSettings.KontenplanUmsatzsteuer;
            tbGeleisteteAnzahlungen.Text = AppSettings.KontenplanAnzahlungenBestellungen;
            tbKontenplanErtragskontoAusland0Prozent.Text = AppSettings.KontenplanErtragskontoAusland0Prozent;
            tbKontenplanErtragskontoEu0Prozent.Text = AppSettings.KontenplanErtragskontoEu0Prozent;
            tbAnlagenkonten.Text = AppSettings.Anlagenkonten;

            tbRegistrierkasseKopftext.SetRtfText(AppSettings.RegistrierkasseKopftext);
            tbRegistrierkasseFusstext.SetRtfText(AppSettings.RegistrierkasseFusstext);
            tbRegKassaBezahlarten.Text = AppSettings.RegKassenBezahlarten;
            tbRegKassenZahlGrund.Text = AppSettings.RegKassenBezahlGrund;
            KassaMainDataControl.tbRegKassennummer.Text = AppSettings.RegKassennummer;

            tbKultur.Text = UserSettings.CurrentLanguage;
            cbMailPersoenlicheAnrede2.IsChecked = AppSettings.MailPersoenlicheAnrede;
            tbAnredeDefault.Text = AppSettings.AnredeDefault;
            tbAnredeFrau.Text = AppSettings.AnredeFrau;
            tbAnredeMann.Text = AppSettings.AnredeMann;

            tbVorlagenVerzeichnisPfad.Text = AppSettings.VorlagenVerzeichnisPfad;
            tbSicherungVerzeichnisPfad.Text = AppSettings.SicherungVerzeichnisPfad;
            tbAngebotVorlagenPfad.Text = AppSettings.AngebotVorlagePfad;
            tbRechnungVorlagenPfad.Text = AppSettings.RechnungVorlagePfad;
            Rk2Control.tbRechnungVorlagenPfad.Text = AppSettings.Rechnung2VorlagePfad;
            Rk3Control.tbRechnungVorlagenPfad.Text = AppSettings.Rechnung3VorlagePfad;
            Rk4Control.tbRechnungVorlagenPfad.Text = AppSettings.Rechnung4VorlagePfad;
            Rk5Control.tbRechnungVorlagenPfad.Text = AppSettings.Rechnung5VorlagePfad;
            Rk6Control.tbRechnungVorlagenPfad.Text = AppSettings.Rechnung6VorlagePfad;
            Rk7Control.tbRechnungVorlagenPfad.Text = AppSettings.Rechnung7VorlagePfad;
            Rk8Control.tbRechnungVorlagenPfad.Text = AppSettings.Rechnung8VorlagePfad;
            Rk9Control.tbRechnungVorlagenPfad.Text = AppSettings.Rechnung9VorlagePfad;
            Rk10Control.tbRechnungVorlagenPfad.Text = AppSettings.Rechnung10VorlagePfad;
            tbERechnungVorlagenPfad.Text = AppSettings.ERechnungVorlagePfad;
            tbAuftragVorlagenPfad.Text = AppSettings.AuftragVorlagePfad;
            tbLieferscheinVorlagenPfad.Text = AppSettings.LieferscheinVorlagePfad;
            tbGutschriftVorlagenPfad.Text = AppSettings.GutschriftVorlagePfad;
            tbBestellungVorlagenPfad.Text = AppSettings.BestellungVorlagePfad;
            tbBriefVorlagenPfad.Text = AppSettings.BriefVorlagePfad;
            tbWareneingangVorlagenPfad.Text = AppSettings.WareneingangVorlagePfad;
            tbOffenerAuftragVorlagenPfad.Text = AppSettings.OffenerAuftragVorlagePfad;
            tbMahnungVorlagenPfad.Text = AppSettings.MahnungVorlagePfad;

            CbAmazonKopftext.Text = AppSettings.AmazonKopftextValue;
            CbAmazonHaupttext.Text = AppSettings.AmazonHaupttextValue;
            CbAmazonExtratext2.Text = AppSettings.AmazonExtratextValue;
            CbAmazonSchlusstext.Text = AppSettings.AmazonSchlusstextValue;

            tbVorlagenFilterKasse.Text = AppSettings.FilterKasse;
            tbVorlagenFilterAusgaben.Text = AppSettings.FilterAusgaben;
            tbVorlagenFilterDokumente.Text = AppSettings.FilterDokumente;
            tbVorlagenFilterKunden.Text = AppSettings.FilterKunden;
            tbVorlagenFilterProdukte.Text = AppSettings.FilterProdukte;
            tbVorlagenFilterReports.Text = AppSettings.FilterReports;

            tbRegistrierkasseVorlagePfadEntnahme.Text = AppSettings.RegistrierkasseVorlagePfadEntnahme;
            tbRegistrierkasseVorlagePfad.Text = AppSettings.RegistrierkasseVorlagePfad;
            CbMarketplaceIds.EditValue = AppSettings.AmazonMarketplaceID;

            tbAttachmentsVerzeichnis.Text = AppSettings.AttachmentsFolder;
            tbBelegeVerzeichnis.Text = AppSettings.BelegeVerzeichnis;
            tbERechnungVerzeichnis.Text = AppSettings.ERechnungFolder;
            tbWorkingPfadApp.Text = AppSettings.WorkingPath;
            tbAttachmentsVerzeichnis2.Text = UserSettings.AttachmentsFolder;
            tbSicherungVerzeichnisPfad2.Text = UserSettings.SicherungVerzeichnisPfad;
            tbBelegeVerzeichnis2.Text = UserSettings.BelegeVerzeichnis;
            tbWorkingPfad.Text = UserSettings.WorkingPath;
            tbAgbsPath.Text = AppSettings.AgbPath;
            tbDatabasePath.Text = AppSettings.SqlCePath;
            TeSqlLocalDConnString.Text = AppSettings.SqlLocalDbPath;
        }

        /// <summary>
        /// Gives every pick-list control the ListBoxName its fill button switches on and binds its
        /// list to the setting that button and Save write, so the stored list shows and a filled
        /// list appears at once.
        /// </summary>
        private void BindListboxFillValues()
        {
            BindListbox(tEAndrede, "Anrede", nameof(AppSettings.Anrede));
            BindListbox(TeTitel, "Titel", nameof(AppSettings.Titel));
            BindListbox(TeZahlungsziel, "Zahlungsziel", nameof(AppSettings.Zahlungsziel));
            BindListbox(TePLZ, "PLZ", nameof(AppSettings.PLZ));
            BindListbox(TeOrt, "Ort", nameof(AppSettings.Ort));
            BindListbox(TeLand, "Land", nameof(AppSettings.Land));
            BindListbox(TeGruppe, "Gruppe", nameof(AppSettings.Gruppe));
            BindListbox(TeKategorie, "Kategorie", nameof(AppSettings.Kategorie));
            BindListbox(TeEinheit, "Einheit", nameof(AppSettings.Einheit));
            BindListbox(TeLieferbedingungen, "Lieferbedingungen", nameof(AppSettings.Lieferbedingungen));
            BindListbox(TeRabattFixbetrag, "RabattFixbetrag", nameof(AppSettings.RabattFixbetragList));
            BindListbox(TeRabattPercentages, "RabattPercentages", nameof(AppSettings.RabattPercentagesList));
            BindListbox(TeSachbearbeiter, "Sachbearbeiter", nameof(AppSettings.SachbearbeiterList));
            BindListbox(TeKontonummer, "Kontonummer", nameof(AppSettings.KontonummerList));
            BindListbox(TeZeiterfassungOrt, "ZeiterfassungOrt", nameof(AppSettings.ZeiterfassungOrtList));
            BindListbox(TeZeiterfassungBeschreibung, "ZeiterfassungBeschreibung", nameof(AppSettings.ZeiterfassungBeschreibungList));
            BindListbox(TeZeiterfassungBetreff, "ZeiterfassungBetreff", nameof(AppSettings.ZeiterfassungBetreffList));

            var vDokFelder = new[] { TeDokFeld1, TeDokFeld2, TeDokFeld3, TeDokFeld4, TeDokFeld5, TeDokFeld6, TeDokFeld7,
                TeDokFeld8, TeDokFeld9, TeDokFeld10, TeDokFeld11, TeDokFeld12, TeDokFeld13, TeDokFeld14, TeDokFeld15,
                TeDokFeld16, TeDokFeld17, TeDokFeld18, TeDokFeld19, TeDokFeld20 };
            var vProdFelder = new[] { TeProdFeld1, TeProdFeld2, TeProdFeld3, TeProdFeld4, TeProdFeld5, TeProdFeld6,
                TeProdFeld7, TeProdFeld8, TeProdFeld9, TeProdFeld10, TeProdFeld11, TeProdFeld12, TeProdFeld13,
                TeProdFeld14, TeProdFeld15, TeProdFeld16, TeProdFeld17, TeProdFeld18, TeProdFeld19, TeProdFeld20 };
            var vKundeFelder = new[] { TeKundeFeld1, TeKundeFeld2, TeKundeFeld3, TeKundeFeld4, TeKundeFeld5,
                TeKundeFeld6, TeKundeFeld7, TeKundeFeld8, TeKundeFeld9, TeKundeFeld10, TeKundeFeld11, TeKundeFeld12,
                TeKundeFeld13, TeKundeFeld14, TeKundeFeld15, TeKundeFeld16, TeKundeFeld17, TeKundeFeld18,
                TeKundeFeld19, TeKundeFeld20 };
            for (int i = 0; i < 20; i++)
            {
                BindListbox(vDokFelder[i], $"DokumentFeld{i + 1}", $"DokFeld{i + 1}List");
                BindListbox(vProdFelder[i], $"ProduktFeld{i + 1}", $"ProdFeld{i + 1}List");
                BindListbox(vKundeFelder[i], $"KundeFeld{i + 1}", $"KundeFeld{i + 1}List");
            }
        }

        private static void BindListbox(ListboxFillValuesControl pControl, string pListBoxName, string pSetting)
        {
            pControl.ListBoxName = pListBoxName;
            pControl.SetBinding(ListboxFillValuesControl.TextOfListProperty, SettingBinding(pSetting, System.Windows.Data.BindingMode.OneWay));
        }

        /// <summary>
        /// Always reloads the Einstellung cache first, so both previews read the settings that were
        /// just saved. When pRefreshReport is false, only the cache reload and the dirty reset run.
        /// </summary>
        private async Task RefreshEinstellungenAndReport(bool pRefreshReport = true)
        {
            await AppData.RefreshAsync(AppData.CacheToRefresh.Einstellung);

            if (pRefreshReport)
            {
                // The dunning panel dpMahnungen gets the dunning preview; any other selected panel
                // gets the document preview.
                if (Equals(panelsDocumentGroup.SelectedItem, dpMahnungen))
                {
                    await RefreshReportWithTextsMahnung();
                }
                else
                {
                    await RefreshReportWithTexts();
                }
            }

            // Runs whether or not the preview was rebuilt, so a save always ends with _isDirty
            // false.
            SetDirty(false);
        }

        #endregion

        #region Methoden

        /// <summary>
        /// The parameter defaults to true, so a plain SetDirty() marks unsaved changes and
        /// SetDirty(false) clears them.
        /// </summary>
        private void SetDirty(bool pIsDirty = true)
        {
            _isDirty = pIsDirty;
        }

        #endregion
    }
}
