/*
 * The distinct values of the product columns that the option lists offer (Einheit, Kategorie,
 * Feld1-Feld20), gathered from a list of products.
 */
using System.Collections.Generic;
using SelteFen.DAL;

namespace SelteFen.DataAccessLogic
{
    /// <summary>
    /// Each set keeps growing across calls to AddProduktListToResultLists, and nothing here clears
    /// it, so a second call adds to what the first collected. The sets use the default string
    /// comparer, which is ordinal and case-sensitive, and values are stored untrimmed: "Stk", "stk"
    /// and "Stk " are three separate entries.
    /// </summary>
    public class ProduktListHelper
    {
        /// <summary>
        /// The properties cannot be reassigned, but callers get the live sets and may add to them
        /// or clear them.
        /// </summary>
        public HashSet<string> EinheitList { get; } = new HashSet<string>();
        public HashSet<string> KategorieList { get; } = new HashSet<string>();
        public HashSet<string> Feld1List { get; } = new HashSet<string>();
        public HashSet<string> Feld2List { get; } = new HashSet<string>();
        public HashSet<string> Feld3List { get; } = new HashSet<string>();
        public HashSet<string> Feld4List { get; } = new HashSet<string>();
        public HashSet<string> Feld5List { get; } = new HashSet<string>();
        public HashSet<string> Feld6List { get; } = new HashSet<string>();
        public HashSet<string> Feld7List { get; } = new HashSet<string>();
        public HashSet<string> Feld8List { get; } = new HashSet<string>();
        public HashSet<string> Feld9List { get; } = new HashSet<string>();
        public HashSet<string> Feld10List { get; } = new HashSet<string>();
        public HashSet<string> Feld11List { get; } = new HashSet<string>();
        public HashSet<string> Feld12List { get; } = new HashSet<string>();
        public HashSet<string> Feld13List { get; } = new HashSet<string>();
        public HashSet<string> Feld14List { get; } = new HashSet<string>();
        public HashSet<string> Feld15List { get; } = new HashSet<string>();
        public HashSet<string> Feld16List { get; } = new HashSet<string>();
        public HashSet<string> Feld17List { get; } = new HashSet<string>();
        public HashSet<string> Feld18List { get; } = new HashSet<string>();
        public HashSet<string> Feld19List { get; } = new HashSet<string>();
        public HashSet<string> Feld20List { get; } = new HashSet<string>();

        /// <summary>
        /// Adds each product's non-empty values to the matching list; blank values are skipped.
        /// </summary>
        public void AddProduktListToResultLists(List<Produkt> pProdukte)
        {
            // A null list, or a null product inside it, throws NullReferenceException when it is
            // reached. Values added for the products before it stay in the sets.
            foreach (var vProdukt in pProdukte)
            {
                // These lines fix which column feeds which set, so a new Feld column needs both a
                // set above and a line here.
                Add(EinheitList, vProdukt.Einheit);
                Add(KategorieList, vProdukt.Kategorie);
                Add(Feld1List, vProdukt.Feld1);
                Add(Feld2List, vProdukt.Feld2);
                Add(Feld3List, vProdukt.Feld3);
                Add(Feld4List, vProdukt.Feld4);
                Add(Feld5List, vProdukt.Feld5);
                Add(Feld6List, vProdukt.Feld6);
                Add(Feld7List, vProdukt.Feld7);
                Add(Feld8List, vProdukt.Feld8);
                Add(Feld9List, vProdukt.Feld9);
                Add(Feld10List, vProdukt.Feld10);
                Add(Feld11List, vProdukt.Feld11);
                Add(Feld12List, vProdukt.Feld12);
                Add(Feld13List, vProdukt.Feld13);
                Add(Feld14List, vProdukt.Feld14);
                Add(Feld15List, vProdukt.Feld15);
                Add(Feld16List, vProdukt.Feld16);
                Add(Feld17List, vProdukt.Feld17);
                Add(Feld18List, vProdukt.Feld18);
                Add(Feld19List, vProdukt.Feld19);
                Add(Feld20List, vProdukt.Feld20);
            }
        }

        private static void Add(HashSet<string> pList, string pValue)
        {
            // Example: the Einheit values "Stk", null, "  " and "Stk" across four products leave
            // EinheitList holding only "Stk". The null and blank values fail the check, and for
            // the repeat HashSet.Add returns false, which is ignored.
            if (!string.IsNullOrWhiteSpace(pValue)) pList.Add(pValue);
        }
    }
}
