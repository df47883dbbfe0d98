/*
 * The XPO session that the fixed-asset queries of the expense screen written for the XPO object
 * layer (XPQuery) run on. The program keeps its data in the Entity Framework model (DbDal); no
 * XPO data store is attached, so those queries find no objects.
 */
using DevExpress.Xpo;

namespace SelteFen.DAL;

public static class DataLayerAdmin
{
    public static Session Session { get; } = new Session();
}
