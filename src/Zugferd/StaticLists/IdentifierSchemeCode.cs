/*
 * Identifier schemes of an e-invoice party or item identifier (ISO/IEC 6523 ICD, the schemeID of a
 * GlobalID), code to scheme name, for the selection lists of the settings.
 */
using System.Collections.Generic;

namespace SelteFen.Zugferd.StaticLists
{
    /// <summary>
    /// Holds one fixed table of identifier scheme codes. Nothing in the class reads or changes it
    /// after the constructor.
    /// </summary>
    public class IdentifierSchemeCode
    {
        /// <summary>
        /// Code to scheme name, in the order written.
        /// </summary>
        public Dictionary<string, string> CodeToScheme { get; set; }

        /// <summary>
        /// Every instance builds its own dictionary. A caller that edits or replaces CodeToScheme
        /// on one instance leaves other and later instances unchanged.
        /// </summary>
        public IdentifierSchemeCode()
        {
            // The keys are four-digit codes kept as strings, so leading zeros survive: "0002"
            // stays "0002", where an int key would become 2 and no longer match a schemeID read as
            // text. A key written twice would make the initializer's Add throw ArgumentException
            // each time an instance is created. Lookups are exact and case-sensitive, so "88"
            // finds nothing under "0088".
            CodeToScheme = new Dictionary<string, string>
            {
                { "0002", "SIRENE (System Information et Repertoire des Entreprise et des Etablissements)" },
                { "0007", "Organisationsnummer (Swedish legal entities)" },
                { "0009", "SIRET-CODE" },
                { "0037", "LY-tunnus (Finnish Organization Identifier)" },
                { "0060", "Data Universal Numbering System (D-U-N-S Number)" },
                { "0088", "Global Location Number (GLN)" },
                { "0096", "DANISH CHAMBER OF COMMERCE Scheme (EDIRA compliant)" },
                { "0106", "Vereniging van Kamers van Koophandel en Fabrieken in Nederland" },
                { "0130", "Directorates of the European Commission" },
                { "0135", "SIA Object Identifiers" },
                { "0142", "SECETI Object Identifiers" },
                { "0151", "Australian Business Number (ABN) Scheme" },
                { "0160", "Global Trade Item Number (GTIN)" },
                { "0183", "Swiss Unique Business Identification Number (UIDB)" },
                { "0184", "DIGSTORG (Danish organisations)" },
                { "0188", "Corporate Number of The Social Security and Tax Number System" },
                { "0190", "Dutch Originator's Identification Number" },
                { "0192", "Enhetsregisteret ved Bronnoysundregisterne (Norway)" },
                { "0195", "Singapore UEN identifier" },
                { "0196", "Kennitala - Iceland legal id for individuals and legal entities" },
                { "0198", "ERSTORG (Danish VAT registrations)" },
                { "0199", "Legal Entity Identifier (LEI)" },
                { "0200", "Legal entity code (Lithuania)" },
                { "0204", "Leitweg-ID" },
                { "0208", "Numero d'entreprise / ondernemingsnummer / Unternehmensnummer (Belgium)" },
                { "0209", "GS1 identification keys" },
                { "0211", "PARTITA IVA" },
                { "0212", "Finnish Organization Identifier" },
                { "0213", "Finnish Organization Value Add Tax Identifier" },
                { "0215", "Net service ID" },
                { "0216", "OVTcode" },
                { "0221", "The registered number of the qualified invoice issuer (Japan)" },
                { "0230", "National e-Invoicing Framework (Malaysia)" },
            };
        }
    }
}
