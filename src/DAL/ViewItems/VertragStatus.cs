/*
 * State of a contract and the point of its billing period from which it is billed, as shown by
 * VertragViewItem.
 */
namespace SelteFen.DAL.ViewItems
{
    public enum VertragStatus
    {
        Aktiv,
        Beendet,
        Storniert
    }

    public enum VertragAbbrechnungStatus
    {
        Individuell,
        IndividuellEnde,
        Monatsbeginn,
        Monatsende,
        Jahresbeginn,
        Jahresende,
        Vertragbeginn,
        Vertragsende
    }
}
