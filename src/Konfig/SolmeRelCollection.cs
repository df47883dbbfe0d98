/*
 * Keeps the application's records in memory as bindable lists, keyed collections and a
 * per-document grouping of line items, each raising INotifyCollectionChanged events so bound views
 * refresh. Data enters through Load (replace everything and signal Reset), Fill (replace
 * everything silently) or ReNewItems (insert or replace selected items), and keyed lookups go
 * through the ID returned by GetKeyForItem. Only the methods defined here raise events; the
 * inherited Add, Remove and Clear change contents without notifying, so any direct edit must be
 * followed by RaiseCollectionChanged or a Load for bound screens to see it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace SelteFen.Konfig
{
    /// <summary>
    /// Matches items by Equals rather than by key, so "same item" means whatever T's equality says;
    /// every add, remove or replace through List&lt;T&gt; members is silent.
    /// </summary>
    public class SolmeRelList<T> : List<T>, INotifyCollectionChanged, IReNewItemsCollection<T>
    {
        #region CTOR

        /// <summary>
        /// A null source throws, as List&lt;T&gt;.AddRange rejects null.
        /// </summary>
        public SolmeRelList(IEnumerable<T> pSource)
        {
            AddRange(pSource);
        }

        public SolmeRelList()
        {
            // ignore
        }


        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion

        #region Methoden

        /// <summary>
        /// Fill followed by a single Reset, so a bound view rebuilds once instead of once per item.
        /// </summary>
        public void Load(IEnumerable<T> pNewSource)
        {
            Fill(pNewSource);
            RaiseCollectionChanged();
        }

        /// <summary>
        /// Raises no event; callers use it for bulk work before a later RaiseCollectionChanged.
        /// </summary>
        public void Fill(IEnumerable<T> pNewSource)
        {
            Clear();
            AddRange(pNewSource);
        }

        /// <summary>
        /// Appends only items not already present by Equals and returns this same instance. A Reset
        /// is raised even when nothing was added.
        /// </summary>
        public IEnumerable<T> UnionItems(IEnumerable<T> pNewSource)
        {
            foreach (var vNewItem in pNewSource)
            {
                if (!Contains(vNewItem))
                {
                    Add(vNewItem);
                }
            }
            RaiseCollectionChanged();

            return this;
        }

        /// <summary>
        /// Each call to Remove drops only the first equal element, so duplicates in the list
        /// survive one pass; items not found are ignored. A Reset is raised in every case.
        /// </summary>
        public void DeleteRange(IEnumerable<T> pNewSource)
        {
            foreach (T vCompany in pNewSource)
            {
                Remove(vCompany);
            }
            RaiseCollectionChanged();
        }

        /// <summary>
        /// Upserts by Equals, then picks the notification from the two counters. Two or more
        /// incoming items give a Reset; one new item with no match (1 vs 0) gives Add; one item
        /// that replaced a match (1 vs 1) gives Replace. An empty source returns before any event,
        /// while a null source skips the loop and reaches the Replace branch with both lists empty.
        /// </summary>
        public void ReNewItems(IEnumerable<T> pNewSource, bool pNotifyUi)
        {
            List<T> vOldItemsToRemove = new List<T>();
            List<T> vNewItemsToUpdate = new List<T>();

            if (pNewSource != null)
            {
                // Materialises the source once so Any() and the loop do not enumerate a lazy query
                // twice.
                var pNewItems = pNewSource as T[] ?? pNewSource.ToArray();
                if (!pNewItems.Any())
                {
                    return;
                }

                foreach (T vNewItem in pNewItems)
                {
                    // Linear search per incoming item, so n incoming items against m stored ones
                    // cost about n·m Equals calls.
                    T vOldItem = this.FirstOrDefault(pX => pX.Equals(vNewItem) );
                    if (vOldItem != null)
                    {
                        // The replacement is appended at the end rather than put at the old index,
                        // so a renewed item changes position.
                        Remove(vOldItem);
                        vOldItemsToRemove.Add(vOldItem);
                    }
                    Add(vNewItem);

                    vNewItemsToUpdate.Add(vNewItem);
                }
            }

            // Auf Änderungen reagieren

            // Löschen und Reloaded wenn mehr als ein Eintrag
            if (vNewItemsToUpdate.Count > 1)
            {
                //force a Reset action
                if (pNotifyUi)
                {
                    // Reset is used because the events for several items would carry no indexes
                    // and the items are appended rather than kept in place.
                    CollectionChanged?.Invoke(
                        this
                        , new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
            else if (vNewItemsToUpdate.Count != vOldItemsToRemove.Count)
            {
                //Add
                if (pNotifyUi)
                {
                    CollectionChanged?.Invoke(
                        this
                        , new NotifyCollectionChangedEventArgs(
                              NotifyCollectionChangedAction.Add
                            , vNewItemsToUpdate));
                }
            }
            else if (pNotifyUi)
            {
                // Old and new items are passed without an index, so listeners must locate the item
                // themselves.
                CollectionChanged?.Invoke(
                    this
                    , new NotifyCollectionChangedEventArgs(
                          NotifyCollectionChangedAction.Replace
                        , vNewItemsToUpdate
                        , vOldItemsToRemove));
            }
        }

        /// <summary>
        /// Unlike ReNewItems, keeps each matched item at its index and ignores incoming items with
        /// no match, so the count never changes. A null source throws in ToArray instead of being
        /// skipped.
        /// </summary>
        public void ReplaceItems(IEnumerable<T> pNewSource, bool pNotifyUi)
        {
            var pNewItems = pNewSource as T[] ?? pNewSource.ToArray();
            if (!pNewItems.Any())
            {
                return;
            }

            foreach (T vNewItem in pNewItems)
            {
                T vOldItem = this.FirstOrDefault(pX => pX.Equals(vNewItem));
                if (vOldItem != null)
                {
                    // IndexOf finds the first element equal to the match, which is the same
                    // element FirstOrDefault returned.
                    var index = IndexOf(vOldItem);
                    this[index] = vNewItem;
                }
            }

            if (pNotifyUi)
            {
                CollectionChanged?.Invoke(
                    this
                    , new NotifyCollectionChangedEventArgs(
                          NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Appends every item with no duplicate check, then raises one Add event carrying the whole
        /// array.
        /// </summary>
        public void AddItems(IEnumerable<T> pNewSource, bool pNotifyUi)
        {
            var vNewItems = pNewSource as T[] ?? pNewSource.ToArray();
            if (!vNewItems.Any())
            {
                return;
            }

            foreach (T vNewItem in vNewItems)
            {
                Add(vNewItem);
            }

            if (pNotifyUi)
            {
                CollectionChanged?.Invoke(
                    this
                    , new NotifyCollectionChangedEventArgs(
                          NotifyCollectionChangedAction.Add, vNewItems));
            }
        }

        /// <summary>
        /// With one or two items each removal gets its own Remove event, raised even if the item
        /// was not in the list; with three or more the list is updated quietly and a single Reset
        /// follows.
        /// </summary>
        public void RemoveItems(IEnumerable<T> pNewSource, bool pNotifyUi)
        {
            var vItemsToRemove = pNewSource as T[] ?? pNewSource.ToArray();
            if (!vItemsToRemove.Any())
            {
                return;
            }


            if (vItemsToRemove.Length <= 2)
            {
                foreach (T vNewItem in vItemsToRemove)
                {
                    Remove(vNewItem);
                    if (pNotifyUi)
                    {
                        CollectionChanged?.Invoke(
                            this
                            , new NotifyCollectionChangedEventArgs(
                                  NotifyCollectionChangedAction.Remove, vNewItem));
                    }
                }
            }
            else
            {
                foreach (T vNewItem in vItemsToRemove)
                {
                    Remove(vNewItem);
                }

                if (pNotifyUi)
                {
                    CollectionChanged?.Invoke(
                        this
                        , new NotifyCollectionChangedEventArgs(
                              NotifyCollectionChangedAction.Reset));
                }
            }
        }

        /// <summary>
        /// Reset tells listeners to re-read the whole list, which covers any earlier silent change.
        /// </summary>
        public void RaiseCollectionChanged()
        {
            OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        #endregion
    }

    /// <summary>
    /// Keyed by Text.ID through GetKeyForItem, so Contains(int) and Remove(int) are dictionary
    /// lookups and Add throws on a duplicate ID.
    /// </summary>
    public class SolmeRelKeyedTexteCollection : KeyedCollection<int, DAL.Text>, INotifyCollectionChanged, IReNewItemsCollection<DAL.Text>
    {
        #region Methoden
        
        /// <summary>
        /// Returns null for a null ID or a missing key. The base Dictionary stays null until the
        /// first item is added, so it is checked before the lookup.
        /// </summary>
        public DAL.Text GetById(int? pId)
        {
            DAL.Text vReturn = null;

            if (pId != null)
            {
                var vId = pId.Value;

                if (Dictionary != null)
                {
                    Dictionary.TryGetValue(vId, out vReturn);
                }
            }

            return vReturn;
        }

        /// <summary>
        /// Skips null entries and IDs already present, so for duplicate IDs the first item in the
        /// source wins.
        /// </summary>
        public void AddRange(IEnumerable<DAL.Text> pSource)
        {
            foreach (var item in pSource)
            {
                if (item != null)
                    if (!Contains(item.ID))
                        Add(item);
            }
        }

        /// <summary>
        /// Clears, refills and then raises one Reset.
        /// </summary>
        public void Load(IEnumerable<DAL.Text> pNewSource)
        {
            Fill(pNewSource);
            OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Clear leaves the key dictionary allocated, so GetById keeps working on an empty
        /// collection after a refill.
        /// </summary>
        public void Fill(IEnumerable<DAL.Text> pNewSource)
        {
            this.Clear();
            AddRange(pNewSource);
        }

        /// <summary>
        /// Replaces by ID through Remove and then Add, so a renewed text moves to the end of the
        /// collection. An empty source changes nothing.
        /// </summary>
        public void ReNewItems(IEnumerable<DAL.Text> pNewSource, bool pNotifyUi)
        {
            if (pNewSource != null)
            {
                var pNewItems = pNewSource as DAL.Text[] ?? pNewSource.ToArray();
                if (!pNewItems.Any())
                {
                    return;
                }

                foreach (var vNewItem in pNewItems)
                {
                    if (Contains(vNewItem.ID))
                    {
                        Remove(vNewItem.ID);
                    }

                    Add(vNewItem);
                }
            }

            if (pNotifyUi)
            {
                OnCollectionChanged(
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
        #endregion

        #region Private Methoden
        /// <summary>
        /// The key is read once, on insertion; changing an item's ID afterwards leaves it filed
        /// under the old key.
        /// </summary>
        protected override int GetKeyForItem(DAL.Text item)
        {
            return item.ID;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
        #endregion
    }

    /// <summary>
    /// Groups line items by DokumentID, one list per document. Positions are held once, in the list
    /// of the document they were added under.
    /// </summary>
    public class SolmeRelPosDictionary : Dictionary<int, List<DAL.Position>>, INotifyCollectionChanged, IReNewItemsCollection<DAL.Position>
    {
        #region Methoden

        /// <summary>
        /// Returns the stored list itself, so changes to it change the dictionary. For an unknown
        /// ID a new empty list is returned that is not stored, so adding to it has no effect here.
        /// </summary>
        public List<DAL.Position> GetPositionsToDocument(int id)
        {
            return ContainsKey(id)
                ? this[id]
                : new List<DAL.Position>();
        }

        /// <summary>
        /// Lazy flattening of all buckets; changing the dictionary while the result is enumerated
        /// makes the enumeration throw.
        /// </summary>
        public IEnumerable<DAL.Position> GetAll()
        {
            return Values.SelectMany(pX => pX);
        }

        /// <summary>
        /// Appends to existing buckets without a duplicate check, except bucket 0, which is emptied
        /// first. Example: bucket 0 holds 3 positions and bucket 7 holds 2; adding one position for
        /// each leaves 1 in bucket 0 and 3 in bucket 7.
        /// </summary>
        public void AddRange(IEnumerable<DAL.Position> pSource)
        {

            if (ContainsKey(0))
            {
                // The null-conditional covers a key stored with a null list.
                this[0]?.Clear();
            }

            // New buckets are created on demand, so every DokumentID in the source ends up as a
            // key.
            foreach (var position in pSource)
            {
                if (!ContainsKey(position.DokumentID))
                {
                    Add(position.DokumentID, new List<DAL.Position>());
                }

                this[position.DokumentID].Add(position);
            }
        }

        public void Load(IEnumerable<DAL.Position> pNewSource)
        {
            Fill(pNewSource);
            CollectionChanged?.Invoke(
                this
                , new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Fill(IEnumerable<DAL.Position> pNewSource)
        {
            Clear();
            AddRange(pNewSource);
        }

        /// <summary>
        /// Removes by Equals from the bucket of the position's current DokumentID; an emptied
        /// bucket keeps its key.
        /// </summary>
        internal void Remove(DAL.Position pPosition)
        {
            if (Keys.Contains(pPosition.DokumentID))
            {
                this[pPosition.DokumentID].Remove(pPosition);
            }
        }

        /// <summary>
        /// For each incoming position, replaces the entry with the same ID inside its document's
        /// bucket or appends it, creating the bucket if needed. The Reset is raised after the loop
        /// only when pNotifyUi is set; an empty source returns before it.
        /// </summary>
        public void ReNewItems(IEnumerable<DAL.Position> pNewSource, bool pNotifyUi)
        {
            if (pNewSource != null)
            {
                var pNewItems = pNewSource as DAL.Position[] ?? pNewSource.ToArray();
                if (!pNewItems.Any())
                {
                    return;
                }

                foreach (var vNewItem in pNewItems)
                {
                    if (Keys.Contains(vNewItem.DokumentID))
                    {
                        var vPositions = this[vNewItem.DokumentID];
                        // IDs are compared only within the one bucket, so a match is found only if
                        // the stored position has the same DokumentID.
                        var vPosition = vPositions.FirstOrDefault(pX => pX.ID == vNewItem.ID);
                        if (vPosition != null)
                        {
                            vPositions.Remove(vPosition);
                        }
                        // A replaced position goes to the end of the bucket, so order inside a
                        // document can change.
                        vPositions.Add(vNewItem);
                    }
                    else
                    {
                        Add(vNewItem.DokumentID, new List<DAL.Position>(){vNewItem});
                    }
                }
            }

            if (pNotifyUi)
            {
                CollectionChanged?.Invoke(
                    this
                    , new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
        #endregion

        #region Private Methoden

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion
    }

    /// <summary>
    /// Products keyed by ID, with the same Load/Fill/ReNewItems pattern as the text collection plus
    /// key and predicate queries.
    /// </summary>
    public class SolmeRelKeyedProductCollection : KeyedCollection<int, DAL.Produkt>, INotifyCollectionChanged, IReNewItemsCollection<DAL.Produkt>
    {
        /// <summary>
        /// Returns a new set each call, or null while the key dictionary does not exist yet, that
        /// is before the first product is added.
        /// </summary>
        public HashSet<int> GetUniqueKeys()
        {
            return Dictionary?.Keys.ToHashSet();
        }

        public DAL.Produkt GetById(int? pId)
        {
            DAL.Produkt vReturn = null;

            if (pId != null)
            {
                var vId = pId.Value;

                if (Dictionary != null)
                {
                    Dictionary.TryGetValue(vId, out vReturn);
                }
            }

            return vReturn;
        }

        /// <summary>
        /// The expression is compiled on every call before the in-memory scan. Without a predicate
        /// the first product, or null when the collection is empty, is returned.
        /// </summary>
        public DAL.Produkt Get(System.Linq.Expressions.Expression<Func<DAL.Produkt, bool>> pRedicate = null)
        {
            if (pRedicate == null)
            {
                return this.FirstOrDefault();
            }

            return this.FirstOrDefault(pRedicate.Compile());
        }

        public void AddRange(IEnumerable<DAL.Produkt> pSource)
        {
            foreach (var item in pSource)
            {
                // The dictionary null check covers the empty collection; a product whose ID is
                // already stored is skipped.
                if (Dictionary == null || !Dictionary.ContainsKey(item.ID))
                    Add(item);
            }
        }

        public void Load(IEnumerable<DAL.Produkt> pNewSource)
        {
            Fill(pNewSource);
            RaiseCollectionChanged();
        }

        public void Fill(IEnumerable<DAL.Produkt> pNewSource)
        {
            this.Clear();
            AddRange(pNewSource);
        }

        /// <summary>
        /// Same upsert by ID as for texts, moving each renewed product to the end; a Reset follows
        /// only when pNotifyUi is set.
        /// </summary>
        public void ReNewItems(IEnumerable<DAL.Produkt> pNewSource, bool pNotifyUi)
        {
            if (pNewSource != null)
            {
                var pNewItems = pNewSource as DAL.Produkt[] ?? pNewSource.ToArray();
                if (!pNewItems.Any())
                {
                    return;
                }

                foreach (var pNewItem in pNewItems)
                {
                    if (Contains(pNewItem.ID))
                    {
                        Remove(pNewItem.ID);
                    }

                    Add(pNewItem);
                }
            }

            if (pNotifyUi)
            {
                RaiseCollectionChanged();
            }
        }

        #region Private Methoden

        protected override int GetKeyForItem(DAL.Produkt item)
        {
            return item.ID;
        }
        public void RaiseCollectionChanged()
        {
            OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset));
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
        #endregion
    }

    /// <summary>
    /// Documents keyed by ID, with a query that groups them by customer.
    /// </summary>
    public class SolmeRelKeyedDokumentCollection : KeyedCollection<int, DAL.Dokument>, INotifyCollectionChanged, IReNewItemsCollection<DAL.Dokument>
    {

        #region Methoden

        /// <summary>
        /// Builds a new dictionary on every call; changing it does not change the collection.
        /// Documents without a KundeID are left out. Example: documents 1 (customer 5), 2 (customer
        /// 5), 3 (none) and 4 (customer 9) give {5: [1, 2], 9: [4]}, with lists in collection
        /// order.
        /// </summary>
        public Dictionary<int, List<DAL.Dokument>> GetDictionaryByKundeID()
        {
            if (Dictionary?.Values == null)
            {
                return new Dictionary<int, List<DAL.Dokument>>();
            }

            return Dictionary?.Values
                .Where(x => x.KundeID != null)
                .GroupBy(x => x.KundeID.Value)
                .ToDictionary(y => y.Key, z => z.ToList());
        }

        /// <summary>
        /// Returns null for a null ID, for an unknown ID, or before any document has been added.
        /// </summary>
        public DAL.Dokument GetById(int? pId)
        {
            if (pId == null || Dictionary == null)
            {
                return null;
            }

            DAL.Dokument vReturn;
            Dictionary.TryGetValue(pId.Value, out vReturn);

            return vReturn;
        }

        /// <summary>
        /// Duplicate IDs in the source are skipped, so the first occurrence is kept.
        /// </summary>
        public void AddRange(IEnumerable<DAL.Dokument> pSource)
        {
            foreach (var item in pSource)
            {
                if(!Contains(item.ID))
                    Add(item);
            }
        }

        public void Load(IEnumerable<DAL.Dokument> pNewSource)
        {
            Fill(pNewSource);
            OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Fill(IEnumerable<DAL.Dokument> pNewSource)
        {
            this.Clear();
            AddRange(pNewSource);
        }

        /// <summary>
        /// Upsert by ID as in the other keyed collections; a Reset follows only when pNotifyUi is
        /// set, including for a null source.
        /// </summary>
        public void ReNewItems(IEnumerable<DAL.Dokument> pNewSource, bool pNotifyUi)
        {
            if (pNewSource != null)
            {
                var pNewItems = pNewSource as DAL.Dokument[] ?? pNewSource.ToArray();
                if (!pNewItems.Any())
                {
                    return;
                }

                foreach (var vNewItem in pNewItems)
                {
                    if (Contains(vNewItem.ID))
                    {
                        Remove(vNewItem.ID);
                    }

                    Add(vNewItem);
                }
            }

            if (pNotifyUi)
            {
                OnCollectionChanged(
                    new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Reset));
            }
        }

        public void RaiseCollectionChanged()
        {
            OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset));
        }
        #endregion

        #region Private Methoden
        protected override int GetKeyForItem(DAL.Dokument item)
        {
            return item.ID;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
        #endregion

    }

    /// <summary>
    /// Bookings keyed by ID, with a query that groups them by document.
    /// </summary>
    public class SolmeRelKeyedBuchungCollection : KeyedCollection<int, DAL.Buchung>, INotifyCollectionChanged, IReNewItemsCollection<DAL.Buchung>
    {

        #region Methoden

        /// <summary>
        /// Grouping works like the customer grouping of documents: bookings without a DokumentID
        /// are dropped, and when no key dictionary exists yet the ?? yields an empty dictionary.
        /// Example: bookings with document IDs 3, 3 and null give {3: [both]}.
        /// </summary>
        public Dictionary<int, List<DAL.Buchung>> GetDictionaryByDokumentId()
        {
            return Dictionary?.Values.Where(x => x.DokumentID != null)
                .GroupBy(x => x.DokumentID.Value)
                .ToDictionary(y => y.Key, z => z.ToList()) ?? new Dictionary<int, List<DAL.Buchung>>();
        }

        public DAL.Buchung GetById(int? pId)
        {
            if (pId == null || Dictionary == null)
            {
                return null;
            }

            DAL.Buchung vReturn;
            Dictionary.TryGetValue(pId.Value, out vReturn);

            return vReturn;
        }

        public void AddRange(IEnumerable<DAL.Buchung> pSource)
        {
            foreach (var item in pSource)
            {
                if (!Contains(item.ID))
                    Add(item);
            }
        }

        public void Load(IEnumerable<DAL.Buchung> pNewSource)
        {
            Fill(pNewSource);
            RaiseCollectionChanged();
        }

        public void Fill(IEnumerable<DAL.Buchung> pNewSource)
        {
            this.Clear();
            AddRange(pNewSource);
        }

        /// <summary>
        /// Each renewed booking is removed by ID and appended again, so it moves to the end; the
        /// Reset is raised only when pNotifyUi is set.
        /// </summary>
        public void ReNewItems(IEnumerable<DAL.Buchung> pNewSource, bool pNotifyUi)
        {
            if (pNewSource != null)
            {
                var pNewItems = pNewSource as DAL.Buchung[] ?? pNewSource.ToArray();
                if (!pNewItems.Any())
                {
                    return;
                }

                foreach (var vNewItem in pNewItems)
                {
                    if (Contains(vNewItem.ID))
                    {
                        Remove(vNewItem.ID);
                    }

                    Add(vNewItem);
                }
            }

            if (pNotifyUi)
            {
                RaiseCollectionChanged();
            }
        }

        public void RaiseCollectionChanged()
        {
            OnCollectionChanged(
                new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset));
        }
        #endregion

        #region Private Methoden

        protected override int GetKeyForItem(DAL.Buchung item)
        {
            return item.ID;
        }
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
        #endregion

    }

}
