/*
 * Turns enum values and their stored int codes into localized display text for several kinds of
 * value: withdrawal and deposit entries, dunning states, document states, document types and
 * document text types. Each enum overload casts to int and passes the value to the matching
 * nullable-int overload. That overload casts it back to the enum and picks a resource string in a
 * switch. Values with no case give an empty string or a "no matching type" text, depending on the
 * method. Only the dunning method accepts null. The others read .Value, so a null argument throws
 * InvalidOperationException.
 */
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL;
using SelteFen.UserControls.Localization;
using SelteFen.Windows;
using SelteFen.Windows.Localization;

namespace SelteFen.Konfig
{
    public static class LanguageHelper
    {
        public static string GetEntnahmeWindowStatusName(EntnahmeWindowStatus pEntnahmeWindowStatus)
        {
            // The int result of the cast converts implicitly to int?, so the call binds to the
            // overload below.
            return GetEntnahmeWindowStatusName((int)pEntnahmeWindowStatus);
        }
        public static string GetEntnahmeWindowStatusName(int? pEntnahmeWindowStatus)
        {
            // Precondition: the argument must not be null, because .Value throws
            // InvalidOperationException.
            EntnahmeWindowStatus type = (EntnahmeWindowStatus)pEntnahmeWindowStatus.Value;

            // Any value outside the three listed cases returns this empty string.
            string typeText = "";
            switch (type)
            {
                case EntnahmeWindowStatus.Ausgabe:
                    typeText = AusgabenUserControlResource.Ausgabe;
                    break;
                case EntnahmeWindowStatus.Einlage:
                    typeText = AusgabenUserControlResource.Einlage;
                    break;
                case EntnahmeWindowStatus.Entnahme:
                    typeText = AusgabenUserControlResource.Entnahme;
                    break;
                default:
                    break;
            }
            return typeText;
        }


        public static string GetMahnStatusName(MahnStatus pDokumentStatus)
        {
            return GetMahnStatusName((int)pDokumentStatus);
        }
        public static string GetMahnStatusName(int? pDokumentStatus)
        {
            // Null is the only input mapped to the "empty" text; none of the other methods here
            // handle null.
            if (pDokumentStatus == null)
                return AppDataSettings.Localization.AppSettings.Leer;

            // The explicit cast from int? to the enum is safe here only because of the null check
            // above.
            MahnStatus iType = (MahnStatus)pDokumentStatus;

            string typeText = "";
            switch (iType)
            {
                case MahnStatus.Storniert:
                    typeText = AppDataSettings.Localization.AppSettings.Storniert;
                    break;
                case MahnStatus.ErsteMahnung:
                    typeText = AppDataSettings.Localization.AppSettings.ErsteMahnung;
                    break;
                case MahnStatus.KeineMahnung:
                    // KeineMahnung and LetzteMahnung read from the dunning window's resources, not
                    // from AppSettings as the other states do.
                    typeText = MahnungWindowRes.KeineMahnung;
                    break;
                case MahnStatus.LetzteMahnung:
                    typeText = MahnungWindowRes.LetzteMahnung;
                    break;
                case MahnStatus.Zahlungserinnerung:
                    typeText = AppDataSettings.Localization.AppSettings.Zahlungserinnerung;
                    break;
                default:
                    break;
            }
            return typeText;
        }

        public static string GetDokumentStatusName(DokumentStatus pDokumentStatus)
        {
            return GetDokumentStatusName((int)pDokumentStatus);
        }
        public static string GetDokumentStatusName(int? pDokumentStatus)
        {
            // Precondition: the argument must not be null, because .Value throws.
            DokumentStatus iType = (DokumentStatus)pDokumentStatus.Value;

            // Values with no case, including any int outside the enum, return an empty string.
            string typeText = "";
            switch (iType)
            {
                case DokumentStatus.Bezahlt:
                    typeText = DokumentUserControlResource.Paid;
                    break;
                case DokumentStatus.Fällig:
                    typeText = DokumentUserControlResource.Due;
                    break;
                case DokumentStatus.Offen:
                    typeText = DokumentUserControlResource.Open;
                    break;
                case DokumentStatus.Storniert:
                    typeText = SelteFen.AppDataSettings.Localization.AppSettings.Storniert;
                    break;
                // Each Gesperrt variant shows the same text as its plain counterpart, so
                // GesperrtBezahlt and Bezahlt display identically. Callers that must tell them
                // apart cannot rely on this text.
                case DokumentStatus.GesperrtBezahlt:
                    typeText = DokumentUserControlResource.Paid;
                    break;
                case DokumentStatus.GesperrtFällig:
                    typeText = DokumentUserControlResource.Due;
                    break;
                case DokumentStatus.GesperrtOffen:
                    typeText = DokumentUserControlResource.Open;
                    break;
                case DokumentStatus.GesperrtStorniert:
                    typeText = SelteFen.AppDataSettings.Localization.AppSettings.Storniert;
                    break;
                // Deleted uses the general "deleted" setting text, not a document control
                // resource.
                case DokumentStatus.Deleted:
                    typeText = AppDataSettings.Localization.AppSettings.Gelöscht;
                    break;
                default:
                    break;
            }
            return typeText;
        }

        /// <summary>
        /// With the default false, every invoice type collapses to the one generic invoice label.
        /// </summary>
        public static string GetDokumentName(DokumentTyp pDokumentTyp, bool pDistinguishInvoices = false)
        {
            return GetDokumentName((int)pDokumentTyp, pDistinguishInvoices);
        }
        public static string GetDokumentName(int? pTyp, bool pDistinguishInvoices = false)
        {
            // Precondition: the argument must not be null, because .Value throws.
            DokumentTyp iType = (DokumentTyp)pTyp.Value;


            // Unlike the status methods, unmatched values fall back to this "no matching type"
            // text instead of an empty string.
            string typeText = SelteFen.AppDataSettings.Localization.AppSettings.KeinTypPassend;
            switch (iType)
            {
                case DokumentTyp.Angebot:
                    typeText = AppDataSettings.Localization.AppSettings.Offer;
                    break;
                case DokumentTyp.Rechnung:
                    typeText = AppDataSettings.Localization.AppSettings.Invoice;
                    break;
                // Rechnung2 to Rechnung10 each have their own configurable name, used only when
                // invoices are to be told apart. For example, Rechnung3 with true gives Rk3Name,
                // and with false it gives the generic invoice text. Plain Rechnung always gives
                // the generic text.
                case DokumentTyp.Rechnung2:
                    typeText = (pDistinguishInvoices ? AppDataSettings.AppSettings.Rk2Name : AppDataSettings.Localization.AppSettings.Invoice);
                    break;
                case DokumentTyp.Rechnung3:
                    typeText = (pDistinguishInvoices ? AppDataSettings.AppSettings.Rk3Name : AppDataSettings.Localization.AppSettings.Invoice);
                    break;
                case DokumentTyp.Rechnung4:
                    typeText = (pDistinguishInvoices ? AppDataSettings.AppSettings.Rk4Name : AppDataSettings.Localization.AppSettings.Invoice);
                    break;
                case DokumentTyp.Rechnung5:
                    typeText = (pDistinguishInvoices ? AppDataSettings.AppSettings.Rk5Name : AppDataSettings.Localization.AppSettings.Invoice);
                    break;
                case DokumentTyp.Rechnung6:
                    typeText = (pDistinguishInvoices ? AppDataSettings.AppSettings.Rk6Name : AppDataSettings.Localization.AppSettings.Invoice);
                    break;
                case DokumentTyp.Rechnung7:
                    typeText = (pDistinguishInvoices ? AppDataSettings.AppSettings.Rk7Name : AppDataSettings.Localization.AppSettings.Invoice);
                    break;
                case DokumentTyp.Rechnung8:
                    typeText = (pDistinguishInvoices ? AppDataSettings.AppSettings.Rk8Name : AppDataSettings.Localization.AppSettings.Invoice);
                    break;
                case DokumentTyp.Rechnung9:
                    typeText = (pDistinguishInvoices ? AppDataSettings.AppSettings.Rk9Name : AppDataSettings.Localization.AppSettings.Invoice);
                    break;
                case DokumentTyp.Rechnung10:
                    typeText = (pDistinguishInvoices ? AppDataSettings.AppSettings.Rk10Name : AppDataSettings.Localization.AppSettings.Invoice);
                    break;
                case DokumentTyp.Auftragsbestätigung:
                    typeText = AppDataSettings.Localization.AppSettings.OrderConfirmation;
                    break;
                case DokumentTyp.Lieferschein:
                    typeText = AppDataSettings.Localization.AppSettings.DeliveryNote;
                    break;
                case DokumentTyp.Gutschrift:
                    typeText = AppDataSettings.Localization.AppSettings.Credit;
                    break;
                case DokumentTyp.Vertrag:
                    typeText = AppDataSettings.Localization.AppSettings.Agreement;
                    break;
                case DokumentTyp.Bestellung:
                    typeText = AppDataSettings.Localization.AppSettings.Order;
                    break;
                case DokumentTyp.Zahlungserinnerung:
                    typeText = AppDataSettings.Localization.AppSettings.Zahlungserinnerung;
                    break;
                case DokumentTyp.ErsteMahnung:
                    typeText = AppDataSettings.Localization.AppSettings.ErsteMahnung;
                    break;
                case DokumentTyp.LetzteMahnung:
                    // This uses the same resource as LetzteMahnung in the dunning status method,
                    // so document type and dunning state read identically.
                    typeText = MahnungWindowRes.LetzteMahnung;
                    break;
                case DokumentTyp.Brief:
                    typeText = AppDataSettings.Localization.AppSettings.Letter;
                    break;
                case DokumentTyp.Alle:
                    typeText = AppDataSettings.Localization.AppSettings.AlleDokument;
                    break;
                case DokumentTyp.Wareneingang:
                    typeText = AppDataSettings.Localization.AppSettings.IncomingGoods;
                    break;
                case DokumentTyp.OffenerAuftrag:
                    typeText = AppDataSettings.Localization.AppSettings.OpenOrder;
                    break;
                case DokumentTyp.Registrierkasse:
                    typeText = AppDataSettings.Localization.AppSettings.CashRegister;
                    break;
                case DokumentTyp.ERechnung:
                    // This literal is not localized and appears the same in every language.
                    typeText = "E-Rechnung";
                    break;
                default:
                    break;
            }
            return typeText;
        }

        /// <summary>
        /// Enum overload that forwards to the int? version below, like the other pairs in this
        /// class.
        /// </summary>
        public static string GetDokumentTextTypName(SelteFen.DAL.DokumentTextTyp pDokumentTextTyp)
        {
            return GetDokumentTextTypName((int)pDokumentTextTyp);
        }
        public static string GetDokumentTextTypName(int? pTyp)
        {
            // Precondition: the argument must not be null, because .Value throws.
            DokumentTextTyp iType = (DokumentTextTyp)pTyp.Value;


            // There is no default branch; unmatched values keep this initial "no matching type"
            // text.
            string typeText = SelteFen.AppDataSettings.Localization.AppSettings.KeinTypPassend;
            switch (iType)
            {
                case DokumentTextTyp.EMail:
                    typeText = SelteFen.UserControls.Localization.KundenResource.Email;
                    break;
                case DokumentTextTyp.Schlusstext:
                    typeText = SelteFen.UserControls.Localization.DokumentUserControlResource.Schlusstext;
                    break;
                case DokumentTextTyp.Extratext:
                    typeText = SelteFen.UserControls.Localization.DokumentUserControlResource.Extratext2;
                    break;
                case DokumentTextTyp.Haupttext:
                    typeText = SelteFen.UserControls.Localization.DokumentUserControlResource.Haupttext;
                    break;
                case DokumentTextTyp.Kopftext:
                    typeText = SelteFen.UserControls.Localization.DokumentUserControlResource.Kopftext;
                    break;
            }
            return typeText;
        }
    }
}
