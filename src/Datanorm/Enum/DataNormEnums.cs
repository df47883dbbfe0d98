/*
 * The enum values that EnumParser reads from a file line and EnumKonverter writes back: the
 * processing flag of a record, the price unit and the price flag.
 */
namespace SelteFen.Datanorm.Enum
{
    /// <summary>
    /// Processing flag of a record: N, A or L in the file.
    /// </summary>
    public enum DataNormVerarbeitung
    {
        Neuanlage,
        Änderung,
        Löschung
    }

    /// <summary>
    /// Price unit: the price is quoted per 1, 10, 100 or 1000 units (codes 0 to 3).
    /// </summary>
    public enum DataNormMengenEinheit
    {
        Per1,
        Per10,
        Per100,
        Per1000
    }

    /// <summary>
    /// Price flag: 1 list price, 2 purchase price.
    /// </summary>
    public enum PreisKennzeichen
    {
        Listenpreis,
        Einkaufspreis
    }
}
