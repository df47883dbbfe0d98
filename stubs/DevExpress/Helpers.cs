// Stand-in for two DevExpress helpers the program's shared code calls (DevExpress is not served by
// any package registry): the application theme name (DevExpress.Xpf.Core.ApplicationThemeHelper)
// and the editor value converters (DevExpress.Xpf.Editors.Helpers). The stand-in controls have no
// themes, so the theme name is only kept; the converters read numbers and dates in the current
// culture and give null for anything else.
using System;
using System.Globalization;

namespace DevExpress.Xpf.Core
{
    /// <summary>The name of the theme the whole application uses.</summary>
    public static class ApplicationThemeHelper
    {
        public static string ApplicationThemeName { get; set; }
    }
}

namespace DevExpress.Xpf.Editors.Helpers
{
    /// <summary>An editor value as a decimal, or null.</summary>
    public static class ObjectToDecimalConverter
    {
        public static decimal? TryConvertToDecimal(object pValue)
        {
            switch (pValue)
            {
                case null:
                    return null;
                case decimal vDecimal:
                    return vDecimal;
                case string vText:
                    return decimal.TryParse(vText, NumberStyles.Number, CultureInfo.CurrentCulture, out var vResult) ? vResult : (decimal?)null;
                case IConvertible vConvertible:
                    try
                    {
                        return vConvertible.ToDecimal(CultureInfo.CurrentCulture);
                    }
                    catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                    {
                        return null;
                    }
                default:
                    return null;
            }
        }
    }

    /// <summary>An editor value as a date, or null.</summary>
    public static class ObjectToDateTimeConverter
    {
        public static DateTime? TryConvertToDateTime(object pValue)
        {
            switch (pValue)
            {
                case null:
                    return null;
                case DateTime vDate:
                    return vDate;
                case string vText:
                    return DateTime.TryParse(vText, CultureInfo.CurrentCulture, DateTimeStyles.None, out var vResult) ? vResult : (DateTime?)null;
                default:
                    return null;
            }
        }
    }
}
