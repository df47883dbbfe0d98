/*
 * Enumerations of the data layer whose numbers are stored in the database columns named in each
 * summary (DokText.TextTyp, Kunde.Typ as name, Kunde.Newsletter, Buchung.Typ/Status) or passed
 * between the data classes (LagerMode).
 */
namespace SelteFen.DAL
{
    using Konfig;

    /// <summary>Text kind of a document text, stored in DokText.TextTyp.</summary>
    public enum DokumentTextTyp
    {
        Kopftext = 1,
        Haupttext = 2,
        Extratext = 3,
        Schlusstext = 4,
        EMail = 5
    }

    /// <summary>The same text kinds under their older name; the payment terms use the Extratext slot.</summary>
    public enum DokTextTyp
    {
        Kopftext = DokumentTextTyp.Kopftext,
        Haupttext = DokumentTextTyp.Haupttext,
        Extratext = DokumentTextTyp.Extratext,
        Zahlungsziel = DokumentTextTyp.Extratext,
        Schlusstext = DokumentTextTyp.Schlusstext,
        EMail = DokumentTextTyp.EMail
    }

    /// <summary>Customer kind; its name is stored in Kunde.Typ.</summary>
    public enum KundeTyp
    {
        Privat = 0,
        Firma = 1,
        Lieferant = 2,
        Privatperson = Privat
    }

    /// <summary>Newsletter state stored in Kunde.Newsletter.</summary>
    public enum NewsletterTyp
    {
        Angemeldet = 1,
        Abgemeldet = 2
    }

    /// <summary>How DokumentDal.MakeLager changes the stock of a position's product.</summary>
    public enum LagerMode
    {
        Add,
        Subtract,
        Renew
    }

    /// <summary>Booking kinds that count as payments of a document, by their BuchungTyp numbers.</summary>
    public enum BuchungsartTyp
    {
        Zahlung = BuchungTyp.Zahlung,
        SkontoAbzug = BuchungTyp.Skonto,
        ZahlungGutschrift = BuchungTyp.ZahlungGutschrift,
        Mahngebuhr = BuchungTyp.Mahnung,
        UstAnmeldung = 30,
        MahngebuhrOhneMWST = 31
    }

    /// <summary>Booking status stored in Buchung.Status: a draft booking does not count.</summary>
    public enum BuchungsStatus
    {
        Entwurf = 3,
        Gebucht = 8
    }

    /// <summary>
    /// Status of a booking or document that the payment sums pass over: a booking in the recycle
    /// bin (BuchungDal.Delete sets 200), as for documents.
    /// </summary>
    public enum BuchungsartStatus
    {
        Ignoriert = DokumentStatus.Deleted
    }

    /// <summary>
    /// Document status as compared with Dokument.Status in the turnover panels: each base status
    /// and its locked variant (base + 10), which can only be reversed by a cancellation.
    /// </summary>
    public enum EDokumentStatus
    {
        Neu = DokumentStatus.Offen,
        Fällig = DokumentStatus.Fällig,
        Bezahlt = DokumentStatus.Bezahlt,
        Storniert = DokumentStatus.Storniert,
        NeuZumStorno = DokumentStatus.GesperrtOffen,
        FälligZumStorno = DokumentStatus.GesperrtFällig,
        BezahltZumStorno = DokumentStatus.GesperrtBezahlt,
        Teilstorno = DokumentStatus.GesperrtStorniert
    }
}
