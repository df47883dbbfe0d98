/*
 * Keeps three in-memory caches: customers keyed by ID, time-tracking entries in an observable list
 * with a lazily built view, and license keys grouped into per-product lists. Each cache has Fill,
 * which clears and repopulates it without telling listeners. Load does the same and then, except
 * for license keys, raises one Reset. ReNewItems merges a batch of newer items, removing an
 * existing copy before adding its update. Listeners learn of changes only through
 * CollectionChanged, and ReNewItems raises it only when pNotifyUi is true.
 */
namespace SelteFen.Konfig;

using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows.Data;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using DAL;

public interface IReNewItemsCollection<T>
{
    /// <summary>
    /// Kommt eine Menge von CloudItems aus der Cloude, dann werden einzelne Items / Entities gleichermaßen, insbesondere auch
    /// hier im Kunden-Verlaufscache schon bestehende, mit den neueren aktualisiert
    /// </summary>
    void ReNewItems(IEnumerable<T> pNewSource, bool pNotifyUi);
}

/// <summary>
/// Items are keyed by Kunde.ID through GetKeyForItem, so at most one customer exists per ID. The
/// base Add, Remove and Clear raise no CollectionChanged, so only Load and ReNewItems notify.
/// </summary>
public class SolmeRelKeyedKundeCollection : KeyedCollection<int, SelteFen.DAL.Kunde>, INotifyCollectionChanged, IReNewItemsCollection<SelteFen.DAL.Kunde>
{
    /// <summary>
    /// Builds a fresh email-to-customer map on each call and skips blank emails. Customers with
    /// Status 200 are skipped unless pDeletedNeed is true. When two customers share an email,
    /// compared case-sensitively, the first in dictionary order wins. Returns null while the lookup
    /// dictionary does not exist yet, as for an empty collection.
    /// </summary>
    public Dictionary<string, SelteFen.DAL.Kunde> GetDictionaryByEmail(bool pDeletedNeed = false)
    {
        if(pDeletedNeed)
            return Dictionary?.Values?.Where(x => !string.IsNullOrWhiteSpace(x.Email))?.GroupBy(x => x.Email)?.ToDictionary(y => y.Key, z => z.First());
        else
            return Dictionary?.Values?.Where(x => x.Status != (int)DokumentStatus.Deleted)?.Where(x => !string.IsNullOrWhiteSpace(x.Email))?.GroupBy(x => x.Email)?.ToDictionary(y => y.Key, z => z.First());

    }

    public SelteFen.DAL.Kunde GetById(int? pId)
    {
        // Dictionary is null before the first Add, so an empty cache returns null here instead of
        // throwing.
        if (!pId.HasValue || this.Dictionary == null)
            return null;

        this.Dictionary.TryGetValue(pId.Value, out SelteFen.DAL.Kunde vKunde);
        return vKunde;
    }

    public void AddRange(IEnumerable<SelteFen.DAL.Kunde> pSource)
    {
        foreach (SelteFen.DAL.Kunde item in pSource)
        {
            // An ID already present keeps its existing customer, and within pSource the first item
            // with a given ID wins: IDs 7, 7 leave only the first 7.
            if (!this.Contains(item.ID))
            {
                this.Add(item);
            }
        }
    }
    public void Load(IEnumerable<SelteFen.DAL.Kunde> pNewSource)
    {
        this.Fill(pNewSource);
        // Raised after Fill so listeners re-read the complete new contents once.
        this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
    public void Fill(IEnumerable<SelteFen.DAL.Kunde> pNewSource)
    {
        this.Clear();
        this.AddRange(pNewSource);
    }
    public void ReNewItems(IEnumerable<SelteFen.DAL.Kunde> pNewSource, bool pNotifyUi)
    {
        if (pNewSource != null)
        {
            // Materialised once so the batch is enumerated a single time.
            SelteFen.DAL.Kunde[] vNewItems = pNewSource as SelteFen.DAL.Kunde[] ?? pNewSource.ToArray();

            if (vNewItems.Any())
            {
                foreach (SelteFen.DAL.Kunde vNewItem in vNewItems)
                {
                    // Remove then Add replaces the customer with the same ID and moves it to the
                    // end. A later duplicate in the batch overwrites an earlier one.
                    if (this.Contains(vNewItem.ID))
                    {
                        this.Remove(vNewItem.ID);
                    }
                    this.Add(vNewItem);
                }

                if (pNotifyUi)
                {
                    // One Reset covers added and replaced customers alike, so listeners re-read
                    // the complete contents.
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
            }
        }

    }
    protected override int GetKeyForItem(SelteFen.DAL.Kunde item)
    {
        return item.ID;
    }
    protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        this.CollectionChanged?.Invoke(this, e);
    }

    public event NotifyCollectionChangedEventHandler CollectionChanged;
}

public class ViewableCollection<T> : ObservableCollection<T>, IReNewItemsCollection<T> where T : SelteFen.DAL.Zeiterfassung
{
    // Held as ICollectionView (WindowsBase), so the collection can be created where
    // PresentationFramework is not loaded, as in the tests.
    private System.ComponentModel.ICollectionView _View;
    /// <summary>
    /// While true, CollectionChanged from Clear, Add and Remove is swallowed so a bulk change ends
    /// in a single Reset. PropertyChanged for Count still goes out.
    /// </summary>
    private bool _suppressNotification = false;

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        if (!_suppressNotification)
            base.OnCollectionChanged(e);
    }

    public ListCollectionView View
    {
        get
        {
            // Created on first access over this collection and then reused, so sorting or
            // filtering set on it persists across reloads.
            if (_View == null)
                _View = new ListCollectionView(this);
            return (ListCollectionView)_View;
        }
    }

    public void AddRange(IEnumerable<T> pSource)
    {
        foreach (T item in pSource)
        {
            // Duplicates are found by T's equality in a linear scan, so adding m items to n costs
            // about n times m comparisons. Called on its own, each Add raises its own event.
            if (!this.Contains(item))
            {
                this.Add(item);
            }
        }
    }
    public void Load(IEnumerable<T> pNewSource)
    {
        this.Fill(pNewSource);
        this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
    public void Fill(IEnumerable<T> pNewSource)
    {
        // Fill alone leaves listeners uninformed; Load follows it with a Reset.
        _suppressNotification = true;
        this.Clear();
        this.AddRange(pNewSource);
        _suppressNotification = false;
    }

    public void ReNewItems(IEnumerable<T> pNewSource, bool pNotifyUi)
    {
        if (pNewSource == null)
            return;

        T[] vNewItems = pNewSource as T[] ?? pNewSource.ToArray();

        if (!vNewItems.Any())
            return;

        _suppressNotification = true;

        foreach (T vNewItem in vNewItems)
        {
            // Matching uses equality rather than an ID, so an update that is not equal to its
            // older copy is added beside it.
            if (this.Contains(vNewItem))
            {
                this.Remove(vNewItem);
            }
            this.Add(vNewItem);
        }

        _suppressNotification = false;

        if (pNotifyUi)
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

}



/// <summary>
/// Maps a product ID to the list of its license keys; keys without a ProduktID are never stored.
/// </summary>
public class SolmeRelLicenceDictionary : Dictionary<int, List<SelteFen.DAL.LicenseKey>>, IReNewItemsCollection<SelteFen.DAL.LicenseKey>, INotifyCollectionChanged
{
    public SolmeRelLicenceDictionary(IEnumerable<SelteFen.DAL.LicenseKey> pSource)
    {
        this.AddRange(pSource);
    }

    public SolmeRelLicenceDictionary()
    {
    }

    public List<SelteFen.DAL.LicenseKey> Get(int? pId)
    {
        if (!pId.HasValue)
            return null;
        // Returns the stored list itself, so a caller's changes alter the cache. Returns null for
        // an unknown or missing ID.
        this.TryGetValue(pId.Value, out List<SelteFen.DAL.LicenseKey> vEntitiesList);
        return vEntitiesList;
    }

    public IEnumerable<SelteFen.DAL.LicenseKey> GetAll()
    {
        return this.Values.SelectMany(pX => pX);
    }

    public bool LicenseKeyUsedAlready(SelteFen.DAL.LicenseKey pLicenseKey)
    {
        // Searches every product's list by ID and throws InvalidOperationException if no key has
        // that ID.
        return this.GetAll().First(x => x.ID == pLicenseKey.ID).AlreadyUsed;
    }

    public bool ProductHasLicenseKey(int pRoduktId)
    {
        return this.ContainsKey(pRoduktId);
    }

    public SelteFen.DAL.LicenseKey ProductHasFreeLicenseKey(int pRoduktId)
    {
        if (this.ProductHasLicenseKey(pRoduktId))
        {
            // Picks the first unused key in the order keys were added. Returns null when all are
            // used or the product has none.
            SelteFen.DAL.LicenseKey vFirstFreeKey = this[pRoduktId].FirstOrDefault(pX => pX.AlreadyUsed == false);
            if (vFirstFreeKey != null)
                return vFirstFreeKey;
        }
        return null;
    }


    public new void AddRange(IEnumerable<SelteFen.DAL.LicenseKey> pSource)
    {
        foreach (SelteFen.DAL.LicenseKey vKey in pSource)
        {
            if (!vKey.ProduktID.HasValue)
                continue;

            int vProduktId = vKey.ProduktID.Value;

            if (!ContainsKey(vProduktId))
                Add(vProduktId, new List<SelteFen.DAL.LicenseKey>());

            this[vProduktId].Add(vKey);
        }
    }

    /// <summary>
    /// Unlike the other caches' Load, raises no CollectionChanged.
    /// </summary>
    public void Load(IEnumerable<SelteFen.DAL.LicenseKey> pNewSource)
    {
        this.Fill(pNewSource);
    }

    public new void Fill(IEnumerable<SelteFen.DAL.LicenseKey> pNewSource)
    {
        this.Clear();
        this.AddRange(pNewSource);
    }

    internal void Remove(SelteFen.DAL.LicenseKey pLicenceKey)
    {
        // List.Remove compares by equality. When a product's last key goes, the product entry is
        // dropped too, so ProductHasLicenseKey turns false.
        if (pLicenceKey.ProduktID.HasValue && this.Keys.Contains(pLicenceKey.ProduktID.Value))
        {
            this[pLicenceKey.ProduktID.Value].Remove(pLicenceKey);
            if (this[pLicenceKey.ProduktID.Value].Count == 0)
            {
                // Resolves to the dictionary's Remove by product ID.
                this.Remove(pLicenceKey.ProduktID.Value);
            }
        }
    }

    public void ReNewItems(IEnumerable<SelteFen.DAL.LicenseKey> pNewSource, bool pNotifyUi = false)
    {
        SelteFen.DAL.LicenseKey[] vNewItems = pNewSource as SelteFen.DAL.LicenseKey[] ?? pNewSource.ToArray();
        if (!vNewItems.Any())
            return;

        foreach (SelteFen.DAL.LicenseKey vNewItem in vNewItems)
        {
            if (!vNewItem.ProduktID.HasValue)
                continue;

            if (this.Keys.Contains(vNewItem.ProduktID.Value))
            {
                List<SelteFen.DAL.LicenseKey> vItemList = this[vNewItem.ProduktID.Value];

                // Only the new key's product list is searched, so a key whose ProduktID differs
                // from its stored copy leaves the old copy under the old product.
                SelteFen.DAL.LicenseKey vOldItem = vItemList.FirstOrDefault(pX => pX.ID == vNewItem.ID);
                if (vOldItem != null)
                    vItemList.Remove(vOldItem);

                vItemList.Add(vNewItem);
            }
            else
            {
                this.Add(vNewItem.ProduktID.Value, new List<SelteFen.DAL.LicenseKey>() { vNewItem });
            }
        }

        if (pNotifyUi)
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        this.CollectionChanged?.Invoke(this, e);
    }

    public new event NotifyCollectionChangedEventHandler CollectionChanged;
}
