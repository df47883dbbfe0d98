/*
 * Builds selection lists of ID and localized text for contract states and repeat intervals. It
 * also maps contract status, repeat interval and billing-point enum values to resource strings.
 * Each list builder goes through every enum name, parses it back to its value and calls the
 * matching GetResxStringByEnum overload. As a result, list entries always show the same text as
 * single lookups. The billing-point enum has a text lookup but no list builder in this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelteFen.AppDataSettings.Localization;
using SelteFen.DAL.ViewItems;
using SelteFen.UserControls.Localization;

namespace SelteFen.Konfig
{
    public static class VertragHelper
    {
        public static List<SelectableItem> GetListFromEnum()
        {
            // Enum.GetNames returns names ordered by their underlying value, so the list follows
            // numeric order. Each name is parsed twice, once for the ID and once for the text. Two
            // names sharing one value would give two entries with the same ID.
            return Enum.GetNames(typeof(VertragStatus)).Select(x => new SelectableItem()
                                                                    {
                                                                        ID = (int)Enum.Parse(typeof(VertragStatus), x),
                                                                        Text = GetResxStringByEnum((VertragStatus)Enum.Parse(typeof(VertragStatus), x))
                                                                    }).ToList();
        }
        /// <summary>
        /// Unknown values are labeled with the "active" text, not left empty.
        /// </summary>
        public static string GetResxStringByEnum(VertragStatus pStatus)
        {
            string text = "";
            switch (pStatus)
            {
                case SelteFen.DAL.ViewItems.VertragStatus.Aktiv:
                    text = SelteFen.Windows.Localization.VertragWindowRes.Aktiv;
                    break;
                case SelteFen.DAL.ViewItems.VertragStatus.Beendet:
                    text = SelteFen.Windows.Localization.VertragWindowRes.Beendet;
                    break;
                case SelteFen.DAL.ViewItems.VertragStatus.Storniert:
                    text = SelteFen.Windows.Localization.VertragWindowRes.Storniert;
                    break;
                // An undefined cast value, for example (VertragStatus)99, lands here and shows as
                // active.
                default:
                    text = SelteFen.Windows.Localization.VertragWindowRes.Aktiv;
                    break;
            }
            return text;
        }



        public static List<SelectableItem> GetWiederholungIntervalTypen()
        {
            // The same pattern as the contract status list: value order, and text from the
            // matching overload below.
            return Enum.GetNames(typeof (WiederholungIntervalTyp)).Select(pX => new SelectableItem
                                                                                   {
                                                                                       ID = (int) Enum.Parse(typeof (WiederholungIntervalTyp), pX),
                                                                                       Text = GetResxStringByEnum((WiederholungIntervalTyp) Enum.Parse(typeof (WiederholungIntervalTyp), pX))
                                                                                   }).ToList();
        }
        /// <summary>
        /// Unlike the contract status overload, a value with no case returns an empty string.
        /// </summary>
        public static string GetResxStringByEnum(WiederholungIntervalTyp pStatus)
        {
            string text = "";
            switch (pStatus)
            {
                case WiederholungIntervalTyp.Jahr:
                    text = DokumentUserControlResource.Year;
                    break;
                case WiederholungIntervalTyp.Monat:
                    text = DokumentUserControlResource.Month;
                    break;
                case WiederholungIntervalTyp.Quartal:
                    text = AppSettings.Quartal;
                    break;
                case WiederholungIntervalTyp.Tag:
                    text = AppSettings.Day;
                    break;
                case WiederholungIntervalTyp.Woche:
                    text = AusgabenUserControlResource.Woche;
                    break;
            }
            return text;
        }
        /// <summary>
        /// Only the six listed billing points have text; any other value returns an empty string.
        /// </summary>
        public static string GetResxStringByEnum(VertragAbbrechnungStatus pStatus)
        {
            string text = "";
            switch (pStatus)
            {
                case VertragAbbrechnungStatus.Jahresbeginn:
                    text = AppSettings.Jahresbeginn;
                    break;
                case VertragAbbrechnungStatus.Jahresende:
                    text = AppSettings.Jahresende;
                    break;
                case VertragAbbrechnungStatus.Monatsbeginn:
                    text = AppSettings.Monatsbeginn;
                    break;
                case VertragAbbrechnungStatus.Monatsende:
                    text = AppSettings.Monatsende;
                    break;
                case VertragAbbrechnungStatus.Vertragbeginn:
                    text = AppSettings.Vertragbeginn;
                    break;
                case VertragAbbrechnungStatus.Vertragsende:
                    text = AppSettings.Vertragsende;
                    break;
            }
            return text;
        }
    }
}
