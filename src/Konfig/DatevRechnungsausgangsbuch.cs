/*
 * The sales ledger of the chosen documents as a DATEV booking batch: each document becomes the
 * booking the data layer makes from it (open receivable against the first revenue account, credit
 * notes against the credit-note accounts, gross amount, number as voucher), and the batch covers
 * the first to the last document date.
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
            var vBuchungen = pDokumente.Select(x => new Buchung(x)).ToList();
            DatevExtfMapper.MakeFile(vBuchungen, null, null).Write(pPath);
        }
    }
}
