/*
 * Wraps one position of a customer's document together with that document, its customer and the
 * product, for a history list. The constructor resolves the product and the document's display
 * name and status once. Revenue values and the service date are computed from the wrapped objects
 * on every read.
 */
using System;
using System.Diagnostics;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DataAccessLogic;
using SelteFen.Konfig;

namespace SelteFen.DAL.ViewItems
{
    [Serializable]
    [DebuggerDisplay("{Dokument.Nummer} {Dokument.Name} {Dokument.ID}")]
    public class KundePositionHistorieViewItem
    {
        public Dokument Dokument { get; set; }
        
        public Kunde Kunde { get; set; }

        public Produkt Produkt { get; set; }
        public Position Position { get; set; }

        /// <summary>
        /// pDokument must not be null, because KundeMem and its fields are read directly. A missing
        /// product is loaded through ProduktID when the position has one and otherwise stays null.
        /// </summary>
        public KundePositionHistorieViewItem(Dokument pDokument, Position pPosition, Produkt pProdukt)
        {
            Dokument = pDokument;
            Position = pPosition;
            Produkt = pProdukt;
            if (Produkt == null && Position?.ProduktID != null)
            {
                Produkt = ProduktDataAccess.Get((int) Position.ProduktID);
            }

            Kunde = pDokument.KundeMem;
            SetValue(Dokument);
        }

        private void SetValue(Dokument pDokument)
        {
            if (pDokument.Typ != null)
                DokumentBezeichnung = LanguageHelper.GetDokumentName(pDokument.Typ, true);

            if (pDokument.Status != null)
            {
                // The stored status is mapped together with Nextmahnung before the text and the
                // number are taken from the result. When Typ or Status is null, the matching
                // properties stay null.
                var s = Common.DokumentStatusToDokumentStatus((DokumentStatus)pDokument.Status, pDokument.Nextmahnung);
                StatusText = LanguageHelper.GetDokumentStatusName(s);
                Status = (int)s;
            }
        }

        public string DokumentBezeichnung { get; set; }

        public string StatusText { get; set; }

        public int? Status { get; set; }

        /// <summary>
        /// A null quantity counts as 1. Menge 3 at a discounted price of 10 gives 30, Menge null
        /// gives 10, and a null price gives null.
        /// </summary>
        public decimal? Umsatz => (Position.Menge ?? 1) * Position.PreisRabattiert;
        public decimal? UmsatzNetto => (Position.Menge ?? 1) * Position.NettoRabattiert;
        public decimal? UmsatzBrutto => (Position.Menge ?? 1) * Position.BruttoRabattiert;

        /// <summary>
        /// Falls back from Leistungsdatum to LeistungsdatumBis and then to the document date. The
        /// result is null when there is no document.
        /// </summary>
        public DateTime? Leistungsdatum => Dokument?.Leistungsdatum ?? Dokument?.LeistungsdatumBis ?? Dokument?.Datum;
    }
}
