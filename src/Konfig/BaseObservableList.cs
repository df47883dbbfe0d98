/*
 * The record states that the expense screen filters bookings and fixed assets by: Nothing for an
 * active record, Deleted for one in the recycle bin. The values are those the data layer stores in
 * Status (AnlangenBuchaltungDal creates and restores with 1, BuchungDal and AnlangenBuchaltungDal
 * delete with 200).
 */
namespace SelteFen.Konfig;

public static class BaseObservableList
{
    public enum StatusEnum
    {
        Nothing = 1,
        Deleted = DokumentStatus.Deleted
    }
}
