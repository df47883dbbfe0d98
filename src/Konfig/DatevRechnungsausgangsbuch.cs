/*
 * The sales ledger of the chosen documents as a DATEV booking batch: each VAT rate of a document
 * becomes the booking the data layer makes from it (open receivable against the revenue account
 * for that rate, credit notes against the credit-note accounts, gross amount, number as voucher),
 * and the batch covers the first to the last document date.
 */
using System.Collections.Generic;
using System.Linq;
using SelteFen.DAL;
using SelteFen.Konfig.Export;

namespace SelteFen.Konfig
{
    public static class DatevRechnungsausgangsbuch
    {
        public static void WriteToFile(string pPath, List<Dokument> pDokumente)
        {
            pDokumente.ForEach(x => x.CalcUStItemList());
            var vBuchungen = pDokumente.SelectMany(x => x.UStItemList.Select(u => new Buchung(x, u))).ToList();
            DatevExtfMapper.MakeFile(vBuchungen, null, null).Write(pPath);
        }
    }
}
