/*
 * Document states that the expense screen leaves out of the open invoices it books under accrual
 * taxation, as values of Dokument.Status: a cancelled document (Storniert), one that is read in
 * but not yet saved (parked, TempAngelegt), and one still at the order stage, a state that no
 * DokumentStatus gives a document here.
 */
namespace SelteFen.Konfig;

public enum Status
{
    Best = -1,
    Park = DokumentStatus.TempAngelegt,
    Storno = DokumentStatus.Storniert
}
