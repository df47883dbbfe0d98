/*
 * Row model for a list that mixes documents and positions. Plain auto-properties carry
 * identifiers, names, amounts and generic Feld, Zahl and Datum slots, while Menge and Preis have
 * backing fields and raise PropertyChanged so bound views refresh. Betrag2 is computed on every
 * read from those two values, and setting Menge or Preis also notifies listeners of Betrag2.
 */
namespace SelteFen.Windows;

/// <summary>
///     Wird für DkumentOrPositionWindow verwendet.
/// </summary>
public class DokumentOrPositionViewItem : System.ComponentModel.INotifyPropertyChanged
{
    private                  System.Nullable<decimal> _menge;
    private                  System.Nullable<decimal> _preis;
    /// <summary>
    /// Positions- oder Dokumentnummer
    /// </summary>
    public                   int                      Nummer           { get; set; }
    public                   System.Nullable<System.DateTime> Datum           { get; set; }
    /// <summary>
    /// Debitorname
    /// </summary>
    public                   string? Name           { get; set; }
    public                   string? PosName        { get; set; }
    public                   string? Betreff        { get; set; }

    public System.Nullable<decimal> Menge {
        get => _menge;
        set {
            // The equality check suppresses the event when a binding writes back the same value;
            // null compared with null counts as equal.
            if(_menge != value)
            {
                _menge = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(Betrag2));
            }
        }
    }

    /// <summary>
    /// Stored amount, kept apart from the computed Betrag2; it raises no change notification.
    /// </summary>
    public System.Nullable<decimal> Betrag { get; set; }
    /// <summary>
    /// A missing quantity counts as 1 and a missing price as 0: Menge null with Preis 12.50 gives
    /// 12.50, and Menge 3 with Preis null gives 0, so the result is never null.
    /// </summary>
    public System.Nullable<decimal> Betrag2 => (Menge ?? 1) * (Preis ?? 0);
    public System.Nullable<decimal> UStProzent { get; set; }
    public System.Nullable<int>     PosId      { get; set; }
    public DAL.Produkt? Produkt    { get; set; }
    public string? Kunde { get; set; }
    public int                   DokumentId { get; set; }

    public System.Nullable<decimal> Preis {
        get => _preis;
        set {
            if(_preis != value)
            {
                _preis = value;
                OnPropertyChanged();
                // Betrag2 has no setter, so its change is announced here by name.
                OnPropertyChanged(nameof(Betrag2));
            }
        }
    }

    /// <summary>
    /// Generic text slots; like the other auto-properties they raise no PropertyChanged, so a view
    /// shows a new value only after it reads the item again.
    /// </summary>
    public string? Feld1  { get; set; }
    public string? Feld2  { get; set; }
    public string? Feld3  { get; set; }
    public string? Feld4  { get; set; }
    public string? Feld5  { get; set; }
    public string? Feld6  { get; set; }
    public string? Feld7  { get; set; }
    public string? Feld8  { get; set; }
    public string? Feld9  { get; set; }
    public string? Feld10 { get; set; }
    public string? Feld11 { get; set; }
    public string? Feld12 { get; set; }
    public string? Feld13 { get; set; }
    public string? Feld14 { get; set; }
    public string? Feld15 { get; set; }
    public string? Feld16 { get; set; }
    public string? Feld17 { get; set; }
    public string? Feld18 { get; set; }
    public string? Feld19 { get; set; }
    public string? Feld20 { get; set; }

    public System.Nullable<decimal> Zahl1 { get; set; }
    public System.Nullable<decimal> Zahl2 { get; set; }
    public System.Nullable<decimal> Zahl3 { get; set; }
    public System.Nullable<decimal> Zahl4 { get; set; }
    public System.Nullable<decimal> Zahl5 { get; set; }
    public System.Nullable<decimal> Zahl6 { get; set; }
    public System.Nullable<decimal> Zahl7 { get; set; }
    public System.Nullable<decimal> Zahl8 { get; set; }
    public System.Nullable<decimal> Zahl9 { get; set; }
    public System.Nullable<decimal> Zahl10 { get; set; }

    public System.Nullable<System.DateTime> Datum1 { get; set; }
    public System.Nullable<System.DateTime> Datum2 { get; set; }
    public System.Nullable<System.DateTime> Datum3 { get; set; }
    public System.Nullable<System.DateTime> Datum4 { get; set; }
    public System.Nullable<System.DateTime> Datum5 { get; set; }
    public System.Nullable<System.DateTime> Datum6 { get; set; }

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Raises the <see cref="E:PropertyChanged" /> event.
    /// </summary>
    /// <param name="pPropertyName">Name of the property.</param>
    protected virtual void OnPropertyChanged (
        [System.Runtime.CompilerServices.CallerMemberName] string? pPropertyName = null)
    {
        // The name comes from CallerMemberName when a setter calls without arguments; the
        // null-conditional call makes raising the event with no subscribers do nothing.
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(pPropertyName));
    }
}
