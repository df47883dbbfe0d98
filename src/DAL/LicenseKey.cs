/*
 * Entity for one stored license key, holding its text, an optional product and an optional
 * document position, plus spare text, number and date fields.
 */
using SelteFen.AppDataSettings;
using SelteFen.Konfig;
using System;
using System.Linq;

namespace SelteFen.DAL
{
    [System.Diagnostics.DebuggerDisplay("{Key} {Datum} {Dokument.Name}")]
    public class LicenseKey
    {
        public int ID { get; set; }
        public DateTime? Datum { get; set; }
        /// <summary>
        /// Read compares against this stamp to fetch only the keys changed since the last refresh.
        /// </summary>
        public DateTime LastDateChanged { get; set; }
        public string Key { get; set; }
        public string Data { get; set; }
        public int? ProduktID { get; set; }
        public int? PositionID { get; set; }
        public string Feld1 { get; set; }
        public string Feld2 { get; set; }
        public decimal? Zahl1 { get; set; }
        public decimal? Zahl2 { get; set; }
        public DateTime? Datum1 { get; set; }
        public DateTime? Datum2 { get; set; }

        /// <summary>
        /// Navigation property
        /// </summary>
        public virtual Produkt Produkt { get; set; }
        /// <summary>
        /// Navigation property
        /// </summary>
        public virtual Position Position { get; set; }

        /// <summary>
        /// A key counts as used exactly while it is assigned to a position.
        /// </summary>
        public bool AlreadyUsed
        {
            get
            {
                return this.PositionID != null;
            }
            
        }

        /// <summary>
        /// Scans the cached AppData.DokumentList on every access for the document whose positions
        /// include PositionID. It returns null when the key is unassigned or when no cached
        /// document holds that position.
        /// </summary>
        public Dokument Dokument
        {
            get
            {
                if (this.PositionID != null)
                    return AppData.DokumentList.FirstOrDefault(
                        pX => pX.PositionList.Select(x => x.ID).Contains(this.PositionID.Value));

                return null;
            }
        }
    }
}
