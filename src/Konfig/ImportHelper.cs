/*
 * Builds the list of import fields for a type from its writable public properties. Each display
 * name is looked up in the given resource manager under the property's name, and the list is
 * sorted by display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Reflection;
using System.Resources;
using SelteFen.Import;

namespace SelteFen.Konfig
{
    class ImportHelper
    {
        public static List<ImportFieldsMappingItem> GetProperties(Type pType, ResourceManager pManager, bool pAlwaysAddProperty = false)
        {
            List<ImportFieldsMappingItem> mShow = new List<ImportFieldsMappingItem>();
            // This sets the flag on the caller's manager instance, so later lookups through it
            // also ignore case.
            pManager.IgnoreCase = true;
            // LINQ's OrderBy is stable, so the reversal only decides the order among entries that
            // share a display name.
            foreach (var lItem in pType.GetProperties().Reverse())
            {
                if (lItem.CanWrite == false)
                    continue;
                string lValue = pManager.GetString(lItem.Name);

                if (String.IsNullOrEmpty(lValue) == false)
                {
                    mShow.Add(new ImportFieldsMappingItem() { Name = lItem.Name, DisplayName = lValue });
                }
                else if (pAlwaysAddProperty)
                {
                    // Without a resource text the raw property name stands in, so such fields
                    // still sort among the localized ones.
                    mShow.Add(new ImportFieldsMappingItem() { Name = lItem.Name, DisplayName = lItem.Name });
                }
            }
            return mShow.OrderBy(pX => pX.DisplayName).ToList();
        }
    }
}
