/*
 * Small helpers for invoice import: one maps a payment type code to its configured display name,
 * the other returns the XmlEnum name of an enum value.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace SelteFen.Zugferd {
    public static class ZugferdHelper {
        public static string GetPaymentMeansTextFromTypeCode(string pPaymentTyp) {
            // Returns null when the list is missing or no entry has that code.
            return AppDataSettings.AppSettingsListBoxes.ZahlungsArten?.FirstOrDefault(x => x?.Value == pPaymentTyp)?.Name;
        }
    }
    internal static class ZugferdExtensions {
        /// <summary>
        /// Returns null for non-enum types, for values without a named member such as combined
        /// flags, and for members lacking XmlEnum.
        /// </summary>
        public static string GetXmlEnumAttributeValueFromEnum<TEnum>(this TEnum value)
            where TEnum : struct, IConvertible {
            Type type = typeof(TEnum);

            if(!type.IsEnum)
                return null;

            var memInfo = type.GetMember(value.ToString()).FirstOrDefault();
            if(memInfo == null)
                return null;

            var attribute = memInfo.GetCustomAttributes(false).OfType<XmlEnumAttribute>().FirstOrDefault();
            if(attribute == null)
                return null;

            return attribute.Name;
        }
    }
}
