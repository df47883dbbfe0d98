/*
 * Carries the totals for one printed document as nullable values, so any amount can stay unset
 * (null) rather than zero. Callers fill the settable totals. The early-payment figures and the
 * tax-display flag are read-only and are worked out on every read from OffeneSumme and the three
 * per-rate tax amounts, so they follow any later change to those values.
 */
using System;

namespace SelteFen.Reports
{
    /// <summary>
    /// Binary serialization copies fields only, so the backing fields of the settable properties
    /// travel with the object, while the computed Skonto values and ExtraAusweisUSt are rebuilt
    /// from them after it is read back.
    /// </summary>
    [Serializable]
    public class ReportSummen
    {
        public decimal? ArtikelNettoBetrag { get; set; }
        public decimal? ArtikelRabattBetrag { get; set; }
        public decimal? ArtikelRabattBetragNetto { get; set; }
        public decimal? ArtikelRabattBetragBrutto { get; set; }
        public decimal? ArtikelRabattProzent { get; set; }
        public decimal? ArtikelMwStBetrag { get; set; }
        public decimal? ArtikelBruttoBetrag { get; set; }


        /// <summary>
        /// Five numbered slots each pair a text with an amount; only slots 1, 2 and 5 have a
        /// percentage, and only slots 1 to 4 have a tax amount.
        /// </summary>
        public string ZuAbschlagSummeText { get; set; }
        public decimal? ZuAbschlagSummeBetrag { get; set; }
        public string ZuAbschlagText1 { get; set; }
        public decimal? ZuAbschlagBetrag1 { get; set; }
        public decimal? ZuAbschlagProzent1 { get; set; }
        public decimal? ZuAbschlagProzent2 { get; set; }
        public decimal? ZuAbschlagUStBetrag1 { get; set; }
        public decimal? ZuAbschlagUStBetrag3 { get; set; }
        public decimal? ZuAbschlagUStBetrag4 { get; set; }
        public string ZuAbschlagText2 { get; set; }
        public decimal? ZuAbschlagBetrag2 { get; set; }
        public decimal? ZuAbschlagUStBetrag2 { get; set; }
        public string ZuAbschlagText3 { get; set; }
        public decimal? ZuAbschlagBetrag3 { get; set; }
        public string ZuAbschlagText4 { get; set; }
        public decimal? ZuAbschlagBetrag4 { get; set; }
        public string ZuAbschlagText5 { get; set; }
        public decimal? ZuAbschlagProzent5 { get; set; }
        public decimal? ZuAbschlagBetrag5 { get; set; }

        public decimal? OffenBetrag { get; set; }
        public decimal? OffeneSumme { get; set; }

        public decimal? GesamtNettoBetrag { get; set; }
        public decimal? GesamtRabattBetrag { get; set; }
        public decimal? GesamtRabattBetragNetto { get; set; }
        public decimal? GesamtRabattBetragBrutto { get; set; }
        public decimal? GesamtRabattProzent { get; set; }
        public decimal? GesamtMwStSumme { get; set; }
        public decimal? GesamtMwStBetrag { get; set; }
        public decimal? GesamtMwStProzent { get; set; }
        public decimal? GesamtBruttoBetrag { get; set; }
        public decimal? GesamtMwSt1Betrag { get; set; }
        public decimal? GesamtMwSt2Betrag { get; set; }
        public decimal? GesamtMwSt3Betrag { get; set; }
        public decimal? GesamtMwSt1Summe { get; set; }
        public decimal? GesamtMwSt2Summe { get; set; }
        public decimal? GesamtMwSt3Summe { get; set; }
        public decimal? GesamtMwSt1Prozent { get; set; }
        public decimal? GesamtMwSt2Prozent { get; set; }
        public decimal? GesamtMwSt3Prozent { get; set; }
        public decimal? USt1Summe { get; set; }
        public decimal? USt1Prozent { get; set; }
        public decimal? USt1Betrag { get; set; }
        public decimal? USt2Summe { get; set; }
        public decimal? USt2Prozent { get; set; }
        public decimal? USt2Betrag { get; set; }
        public decimal? USt3Summe { get; set; }
        public decimal? USt3Prozent { get; set; }
        public decimal? USt3Betrag { get; set; }

        public decimal? SaldoRK { get; set; }
        /// <summary>
        /// True as soon as any of the three per-rate tax amounts is set, even to 0, because the
        /// test is against null and not against zero.
        /// </summary>
        public bool ExtraAusweisUSt => GesamtMwSt1Betrag != null || GesamtMwSt2Betrag != null || GesamtMwSt3Betrag != null;

        public decimal? IstLohnBrutto { get; set; }
        public decimal? IstLohnNetto { get; set; }
        public decimal? IstLohnUst { get; set; }

        #region SKonto

        /// <summary>
        /// Each rate multiplies OffeneSumme, not OffenBetrag, with no rounding, and a null
        /// OffeneSumme gives null through lifted decimal arithmetic. Example: OffeneSumme 250.00
        /// gives Skonto3 = 7.5000, since decimal multiplication adds the scales of both operands.
        /// </summary>
        public decimal? Skonto1 => OffeneSumme * 0.01M;
        public decimal? Skonto2 => OffeneSumme * 0.02M;
        public decimal? Skonto3 => OffeneSumme * 0.03M;
        public decimal? Skonto4 => OffeneSumme * 0.04M;
        public decimal? Skonto5 => OffeneSumme * 0.05M;
        public decimal? Skonto6 => OffeneSumme * 0.06M;
        public decimal? Skonto7 => OffeneSumme * 0.07M;
        public decimal? Skonto8 => OffeneSumme * 0.08M;
        public decimal? Skonto9 => OffeneSumme * 0.09M;
        public decimal? Skonto10 => OffeneSumme * 0.1M;
        public decimal? Skonto11 => OffeneSumme * 0.11M;
        public decimal? Skonto12 => OffeneSumme * 0.12M;
        public decimal? Skonto13 => OffeneSumme * 0.13M;
        public decimal? Skonto14 => OffeneSumme * 0.14M;


        /// <summary>
        /// Each remainder subtracts the matching discount, so it equals OffeneSumme times one minus
        /// the rate and stays null when OffeneSumme is null. Example: 250.00 - 7.5000 gives
        /// Skonto3Rest = 242.5000.
        /// </summary>
        public decimal? Skonto1Rest => OffeneSumme - Skonto1;
        public decimal? Skonto2Rest => OffeneSumme - Skonto2;
        public decimal? Skonto3Rest => OffeneSumme - Skonto3;
        public decimal? Skonto4Rest => OffeneSumme - Skonto4;
        public decimal? Skonto5Rest => OffeneSumme - Skonto5;
        public decimal? Skonto6Rest => OffeneSumme - Skonto6;
        public decimal? Skonto7Rest => OffeneSumme - Skonto7;
        public decimal? Skonto8Rest => OffeneSumme - Skonto8;
        public decimal? Skonto9Rest => OffeneSumme - Skonto9;
        public decimal? Skonto10Rest => OffeneSumme - Skonto10;
        public decimal? Skonto11Rest => OffeneSumme - Skonto11;
        public decimal? Skonto12Rest => OffeneSumme - Skonto12;
        public decimal? Skonto13Rest => OffeneSumme - Skonto13;
        public decimal? Skonto14Rest => OffeneSumme - Skonto14;

        #endregion

    }
}
