/*
 * Two plain data holders. ImportViewItem carries one file's path, name, date, subject, amounts,
 * raw XML and a UStItem list. WorkerParameter bundles a list of such items with Konto, Kategorie
 * and an IstEinnahme flag.
 */
using System;
using System.Collections.Generic;
using SelteFen.Reports;

namespace SelteFen.Windows.Import
{
    class ImportViewItem
    {
        public string Pfad { get; set; }
        public string Datei { get; set; }
        public string Name { get; set;}
        public DateTime? Datum { get; set; }
        public string Betreff { get; set; }
        /// <summary>
        /// Nullable, so a missing amount stays null rather than becoming zero.
        /// </summary>
        public decimal? Betrag { get; set; }
        public decimal? Ust { get; set; }
        public string Xml { get; set; }

        public List<UStItem> UStItemList { get; set; }
    }

    class WorkerParameter
    {
        public List<ImportViewItem> FilenameList { get; set; }
        public string Konto { get; set; }
        public string Kategorie { get; set; }
        public bool IstEinnahme { get; set; }
    }
}
