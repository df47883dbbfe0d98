/*
 * Booking status values that the report data sources compare with Buchung.Status.
 */
namespace SelteFen.Reports.DataSources;

public enum BuchungTypen
{
    /// <summary>
    /// A cancelled booking: BuchungDal.Delete sets this status instead of removing the row.
    /// </summary>
    Storniert = 200
}
