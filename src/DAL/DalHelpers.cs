/*
 * Builds a display name from a template by filling numbered placeholders.
 */
namespace SelteFen.DAL
{
    using System;

    public static class DalHelpers
    {
        /// <summary>
        /// Placeholders are checked in order: {2 gets number, date, date; {0 with {1 gets number
        /// and month; {0 alone gets the number. For example, "RE-{0}" with 12 gives "RE-12".
        /// Without placeholders the number is appended, and a format error returns the template.
        /// </summary>
        public static string MakeName(string pText, int? pNummer, DateTime pDateTime)
        {
            string vName;
            try
            {
                if (pText == null) vName = string.Empty;
                else
                    if (pText.Contains("{2"))
                        vName = string.Format(pText, pNummer ?? 0, pDateTime, pDateTime);
                    else
                        if (pText.Contains("{0") && pText.Contains("{1"))
                            vName = string.Format(pText, pNummer ?? 0, pDateTime.Month);
                        else
                            if (pText.Contains("{0"))
                                vName = string.Format(pText, pNummer ?? 0);
                            else
                                return pText + pNummer;
                
            }
            catch
            {
                vName = pText;
            }

            return vName;
        }
    }
}
