/*
 * Stand-in for MixERP.Net.VCards (a vCard library), which no registry serves. This file: the
 * writer of vCard 4.0 text (RFC 6350): one property a line, text values escaped, lines folded
 * at 75 characters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using MixERP.Net.VCards.Types;

namespace MixERP.Net.VCards.Serializer
{
    public static class VCardSerializer
    {
        public static string Serialize(VCard pCard)
        {
            var vLines = new List<string> { "BEGIN:VCARD", "VERSION:4.0" };
            vLines.Add("FN:" + Escape(pCard.FormattedName));
            vLines.Add("N:" + Structured(pCard.LastName, pCard.FirstName, null, pCard.Prefix, null));
            AddText(vLines, "NICKNAME", pCard.NickName);
            vLines.Add("KIND:" + pCard.Kind.ToString().ToLowerInvariant());
            vLines.Add("GENDER:" + (pCard.Gender == Gender.Female ? "F" : pCard.Gender == Gender.Male ? "M" : "U"));
            AddText(vLines, "TITLE", pCard.Title);
            AddText(vLines, "ROLE", pCard.Role);
            if (!string.IsNullOrEmpty(pCard.Organization) || !string.IsNullOrEmpty(pCard.OrganizationalUnit))
                vLines.Add("ORG:" + Structured(pCard.Organization, pCard.OrganizationalUnit));
            if (pCard.Categories != null && pCard.Categories.Any())
                vLines.Add("CATEGORIES:" + string.Join(",", pCard.Categories.Select(Escape)));
            vLines.Add("CLASS:" + pCard.Classification.ToString().ToUpperInvariant());
            AddText(vLines, "NOTE", pCard.Note);
            AddText(vLines, "UID", pCard.UniqueIdentifier);
            if (pCard.Url != null)
                vLines.Add("URL:" + pCard.Url);
            if (pCard.LastRevision != null)
                vLines.Add("REV:" + pCard.LastRevision.Value.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture));

            foreach (var vAddress in pCard.Addresses ?? Enumerable.Empty<Models.Address>())
            {
                var vLabel = string.IsNullOrEmpty(vAddress.Label) ? string.Empty : ";LABEL=\"" + vAddress.Label.Replace("\"", "'") + "\"";
                vLines.Add("ADR" + AddressTypeParameter(vAddress.Type) + vLabel + ":" +
                           Structured(vAddress.PoBox, null, vAddress.Street, vAddress.Locality, vAddress.Region, vAddress.PostalCode, vAddress.Country));
            }
            if (pCard.DeliveryAddress != null)
                vLines.Add("LABEL" + AddressTypeParameter(pCard.DeliveryAddress.Type) + ":" + Escape(pCard.DeliveryAddress.Address));
            foreach (var vTelephone in pCard.Telephones ?? Enumerable.Empty<Models.Telephone>())
                vLines.Add("TEL;TYPE=" + (vTelephone.Type == TelephoneType.Fax ? "fax" : vTelephone.Type == TelephoneType.Cell ? "cell" : "voice") + ":" + Escape(vTelephone.Number));
            foreach (var vEmail in pCard.Emails ?? Enumerable.Empty<Models.Email>())
                vLines.Add("EMAIL;TYPE=home:" + Escape(vEmail.EmailAddress));
            vLines.Add("END:VCARD");

            var vText = new StringBuilder();
            foreach (var vLine in vLines)
                vText.Append(Fold(vLine)).Append("\r\n");
            return vText.ToString();
        }

        private static string AddressTypeParameter(AddressType pType) => pType == AddressType.Home ? ";TYPE=home" : ";TYPE=work;PREF=1";

        private static void AddText(List<string> pLines, string pName, string pValue)
        {
            if (!string.IsNullOrEmpty(pValue))
                pLines.Add(pName + ":" + Escape(pValue));
        }

        private static string Structured(params string[] pParts) => string.Join(";", pParts.Select(Escape));

        internal static string Escape(string pValue) => (pValue ?? string.Empty)
            .Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");

        /// <summary>Lines longer than 75 characters go on in lines that start with a space.</summary>
        private static string Fold(string pLine)
        {
            if (pLine.Length <= 75)
                return pLine;
            var vText = new StringBuilder(pLine.Substring(0, 75));
            for (var vI = 75; vI < pLine.Length; vI += 74)
                vText.Append("\r\n ").Append(pLine.Substring(vI, Math.Min(74, pLine.Length - vI)));
            return vText.ToString();
        }
    }
}
