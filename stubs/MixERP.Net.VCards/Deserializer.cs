/*
 * Stand-in for MixERP.Net.VCards (a vCard library), which no registry serves. This file: the
 * reader of vCard 3.0/4.0 files (one or more cards a file): folded lines are joined, group
 * prefixes, parameters and escapes are read, and the properties the customer import reads are
 * filled (names, title, organisation, note, UID, URL, gender, addresses, telephones, e-mails).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MixERP.Net.VCards.Models;
using MixERP.Net.VCards.Types;

namespace MixERP.Net.VCards
{
    public static class Deserializer
    {
        public static IEnumerable<VCard> Deserialize(string pFilePath)
        {
            var vText = File.ReadAllText(pFilePath, Encoding.UTF8);
            var vCards = new List<VCard>();
            VCard vCard = null;
            foreach (var vLine in vText.Replace("\r\n ", "").Replace("\r\n\t", "").Replace("\n ", "").Replace("\n\t", "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var vColon = IndexOutsideQuotes(vLine, ':');
                if (vColon < 0)
                    continue;
                var vHead = SplitOutsideQuotes(vLine.Substring(0, vColon), ';');
                var vName = vHead[0].Substring(vHead[0].IndexOf('.') + 1).Trim().ToUpperInvariant();
                var vValue = vLine.Substring(vColon + 1);

                if (vName == "BEGIN" && vValue.Trim().Equals("VCARD", StringComparison.OrdinalIgnoreCase))
                    vCard = new VCard();
                else if (vName == "END" && vCard != null)
                {
                    vCards.Add(vCard);
                    vCard = null;
                }
                else if (vCard != null)
                    Read(vCard, vName, Parameters(vHead.Skip(1)), vValue);
            }
            return vCards;
        }

        private static void Read(VCard pCard, string pName, Dictionary<string, string> pParameters, string pValue)
        {
            var vTypes = pParameters.TryGetValue("TYPE", out var vType) ? vType.ToLowerInvariant().Split(',') : new string[0];
            var vParts = SplitOutsideQuotes(pValue, ';', true).Select(Unescape).ToArray();
            string Part(int pIndex) => pIndex < vParts.Length && vParts[pIndex].Length > 0 ? vParts[pIndex] : null;

            // Only the properties below are read; FN, ROLE, CATEGORIES, CLASS, REV, LABEL and
            // every other line are skipped, so FormattedName, for example, stays null here,
            // whereas MixERP.Net.VCards reads them as well.
            switch (pName)
            {
                case "N":
                    pCard.LastName = Part(0);
                    pCard.FirstName = Part(1);
                    pCard.Prefix = Part(3);
                    break;
                case "NICKNAME": pCard.NickName = Unescape(pValue); break;
                case "GENDER":
                    var vSex = (Part(0) ?? string.Empty).ToUpperInvariant();
                    pCard.Gender = vSex == "F" ? Gender.Female : vSex == "M" ? Gender.Male : Gender.Unknown;
                    break;
                case "TITLE": pCard.Title = Unescape(pValue); break;
                case "ORG":
                    pCard.Organization = Part(0);
                    pCard.OrganizationalUnit = Part(1);
                    break;
                case "NOTE": pCard.Note = Unescape(pValue); break;
                case "UID": pCard.UniqueIdentifier = Unescape(pValue); break;
                case "URL":
                    if (Uri.TryCreate(Unescape(pValue), UriKind.RelativeOrAbsolute, out var vUri))
                        pCard.Url = vUri;
                    break;
                case "ADR":
                    pCard.Addresses = (pCard.Addresses ?? Enumerable.Empty<Address>()).Concat(new[]
                    {
                        new Address
                        {
                            // Parts 1 (extended address) and 4 (region) are not read, so Region
                            // stays null after reading.
                            Type = vTypes.Contains("home") ? AddressType.Home : AddressType.WorkPreferred,
                            PoBox = Part(0),
                            Street = Part(2),
                            Locality = Part(3),
                            PostalCode = Part(5),
                            Country = Part(6)
                        }
                    }).ToList();
                    break;
                case "TEL":
                    var vNumber = Unescape(pValue);
                    if (vNumber.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
                        vNumber = vNumber.Substring(4);
                    pCard.Telephones = (pCard.Telephones ?? Enumerable.Empty<Telephone>())
                        .Concat(new[] { new Telephone { Number = vNumber, Type = vTypes.Contains("fax") ? TelephoneType.Fax : vTypes.Contains("cell") ? TelephoneType.Cell : TelephoneType.Main } }).ToList();
                    break;
                case "EMAIL":
                    pCard.Emails = (pCard.Emails ?? Enumerable.Empty<Email>())
                        .Concat(new[] { new Email { EmailAddress = Unescape(pValue), Type = EmailType.Home } }).ToList();
                    break;
            }
        }

        /// <summary>
        /// NAME=value parameters (TYPE lists from several TYPE parameters are joined); a bare word,
        /// as vCard 2.1 writes types, counts as a TYPE.
        /// </summary>
        private static Dictionary<string, string> Parameters(IEnumerable<string> pParts)
        {
            var vResult = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var vPart in pParts)
            {
                var vEquals = vPart.IndexOf('=');
                var vName = vEquals < 0 ? "TYPE" : vPart.Substring(0, vEquals).Trim();
                var vValue = (vEquals < 0 ? vPart : vPart.Substring(vEquals + 1)).Trim().Trim('"');
                vResult[vName] = vResult.TryGetValue(vName, out var vOld) && vName == "TYPE" ? vOld + "," + vValue : vValue;
            }
            return vResult;
        }

        private static string Unescape(string pValue)
        {
            var vText = new StringBuilder();
            for (var vI = 0; vI < pValue.Length; vI++)
            {
                if (pValue[vI] == '\\' && vI + 1 < pValue.Length)
                {
                    var vNext = pValue[++vI];
                    vText.Append(vNext == 'n' || vNext == 'N' ? '\n' : vNext);
                }
                else
                    vText.Append(pValue[vI]);
            }
            return vText.ToString();
        }

        private static int IndexOutsideQuotes(string pText, char pSeparator)
        {
            var vQuoted = false;
            for (var vI = 0; vI < pText.Length; vI++)
            {
                if (pText[vI] == '"')
                    vQuoted = !vQuoted;
                else if (pText[vI] == pSeparator && !vQuoted)
                    return vI;
            }
            return -1;
        }

        /// <summary>Splits at separators outside double quotes (in values: not escaped with a backslash).</summary>
        private static List<string> SplitOutsideQuotes(string pText, char pSeparator, bool pValue = false)
        {
            var vParts = new List<string>();
            var vStart = 0;
            var vQuoted = false;
            for (var vI = 0; vI < pText.Length; vI++)
            {
                if (pValue && pText[vI] == '\\')
                    vI++;
                else if (!pValue && pText[vI] == '"')
                    vQuoted = !vQuoted;
                else if (pText[vI] == pSeparator && !vQuoted)
                {
                    vParts.Add(pText.Substring(vStart, vI - vStart));
                    vStart = vI + 1;
                }
            }
            vParts.Add(pText.Substring(vStart));
            return vParts;
        }
    }
}
