/*
 * Recalculates a document in a fixed order: CalcAll calls Init, then Calc and CalcUStItemList with
 * the same positions flag, then CalcZahlungen with the booking list. Init copies defaults through
 * DokumentDal.SetZugferdMandantFields only when the document has none of these fields set yet.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using static SelteFen.DAL.DokumentDal;

#endregion

namespace SelteFen.DAL {
    public partial class Dokument : IEquatable<Dokument> {

        #region =========================================ORM

        /// <summary>
        /// Both parameters are optional: the booking list goes only to CalcZahlungen, and the flag
        /// goes only to the two calculation steps.
        /// </summary>
        public void CalcAll(List<Buchung> pBuchungList = null,bool pPositionsAttached = false ) {
            Init();
            Calc(pPositionsAttached);
            CalcUStItemList(pPositionsAttached);
            CalcZahlungen(pBuchungList);
        }

        #endregion

        #region Methoden

        public void Init() {
            // This is an all-or-nothing test: if even one field is set (for example only ZfIban),
            // nothing is copied, so values already on a document are never mixed with defaults.
            // The two Skonto amounts are nullable and are checked with HasValue.
            if (this.ZfAnschrift == null &&
                this.ZfBankName == null &&
                this.ZfBic == null &&
                this.ZfEmail == null &&
                this.ZfIban == null &&
                this.ZfIncludeNote == null &&
                this.ZfZahlungTyp == null &&
                this.ZfName == null &&
                this.ZfLieferantennummer == null &&
                this.ZfOrt == null &&
                this.ZfLand == null &&
                this.ZfPostfach == null &&
                this.ZfPlz == null &&
                this.ZfTelefon == null &&
                this.ZfKontakt == null &&
                this.ZfKontoInhaber == null &&
                this.ZfKuerzel == null &&
                this.ZfUid == null &&
                this.ZfSteuernummer == null
                && this.ZfSkonto1Text == null &&
                !ZfSkonto1Betrag.HasValue &&
                this.ZfSkonto2Text == null &&
                !ZfSkonto2Betrag.HasValue &&
                this.ZfFeld1 == null &&
                this.ZfFeld2 == null &&
                this.ZfFeld3 == null &&
                this.ZfFeld4 == null &&
                this.ZfFeld5 == null &&
                this.ZfElectronicAddress == null &&
                this.ZfEmail == null)
                DokumentDal.SetZugferdMandantFields(this);
        }

        #endregion
    }
}
