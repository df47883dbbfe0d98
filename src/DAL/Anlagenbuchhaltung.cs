/*
 * Holds one fixed-asset record as mapped by Entity Framework, plus read-only properties that
 * recompute the depreciation figures from the stored life, value and in-service date on every
 * read. JahresAfA and Restjahre feed Buchwert, and a missing input makes the derived result null.
 * Equality and hashing use only ID.
 */
using System;
using System.Diagnostics;
using SelteFen.Konfig;

namespace SelteFen.DAL;

[DebuggerDisplay("{Nummer} {Name} {NameIntern}")]
public class Anlagenbuchhaltung : IEquatable<Anlagenbuchhaltung>
{
    #region Propertys

    public int ID { get; set; }
    public DateTime? Datum { get; set; }
    public DateTime? Anschaffung { set; get; }
    public DateTime? Inbetriebnahme { set; get; }
    public DateTime LastDateChanged { get; set; }
    public string Beschreibung { get; set; }
    public string Feld1 { get; set; }
    public string Feld2 { get; set; }
    public string Feld3 { get; set; }
    public string Feld4 { get; set; }
    public string Feld5 { get; set; }
    public string Name { get; set; }
    public int? Nummer { get; set; }
    public decimal? NutzungsdauerJahr { get; set; }
    public int? AbschreibungType { get; set; }
    public decimal? Anschaffungswert { get; set; }
    public decimal? VorzeitigeAfa { get; set; }
    public decimal? IFBBetrag { get; set; }
    public int? Status { get; set; }
    public string Ort { get; set; }
    public string NameIntern { get; set; }
    public string Konto { get; set; }
    public DateTime? Abgang { get; set; }

    // Angaben der Bilanzansicht, nicht gespeichert.
    public int KontoNr { get; set; }
    public string PAfA { get; set; }
    public string UnterkontoAfa { get; set; }
    public string AfASachkonto { get; set; }
    public string AfABezeichnung { get; set; }
    public string AfAAufwandskonto { get; set; }
    public bool Inventar { get; set; }
    public bool Deleted { get; set; }
    public DateTime? AnlagenDatum { get; set; }

    /// <summary>
    /// Gives the yearly rate as a fraction, not a percentage: a 5-year life gives 100 / 5 = 20, and
    /// 20 / 100 = 0.2.
    /// </summary>
    public decimal? AfASatz
    {
        get
        {
            if (NutzungsdauerJahr == null) return null;
            return Helpers.Divide(100m, NutzungsdauerJahr.Value, null) / 100;
        }
    }

    /// <summary>
    /// Only the calendar years are compared, so month and day are ignored: a 10-year life put in
    /// service three years before the current year gives 7.
    /// </summary>
    public decimal? Restjahre
    {
        get
        {
            if (NutzungsdauerJahr == null || Inbetriebnahme == null) return null;
            return decimal.Round(
                (decimal)NutzungsdauerJahr - (DateTime.Now.Year - ((DateTime)Inbetriebnahme).Year), 2);
        }
    }

    public decimal? JahresAfA
    {
        get
        {
            if (Anschaffungswert == null || NutzungsdauerJahr == null) return null;
            return Extensions.GetRounded2(Helpers.Divide(Anschaffungswert, NutzungsdauerJahr.Value, null));
        }
    }

    /// <summary>
    /// Subtracts the depreciation for the elapsed years. For a value of 10000, a life of 5 and
    /// Restjahre of 3, JahresAfA is 2000 and the result is 10000 - 2 * 2000 = 6000. A null
    /// Restjahre, as with no Inbetriebnahme, makes the result null.
    /// </summary>
    public decimal? Buchwert
    {
        get
        {
            if (Anschaffungswert == null || NutzungsdauerJahr == null) return null;
            var restjahre = Restjahre < 0 ? 0 : Restjahre;
            return Anschaffungswert - ((decimal)NutzungsdauerJahr - restjahre) * JahresAfA;
        }
    }

    #endregion

    #region Equals

    /// <summary>
    /// Records are equal when their IDs match, so a detached copy equals the stored row it came
    /// from.
    /// </summary>
    public bool Equals(Anlagenbuchhaltung other)
    {
        if (other == null) return false;
        if (ReferenceEquals(this, other)) return true;
        return ID.Equals(other.ID);
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((Anlagenbuchhaltung)obj);
    }

    public override int GetHashCode()
    {
        return ID.GetHashCode();
    }

    #endregion
}
