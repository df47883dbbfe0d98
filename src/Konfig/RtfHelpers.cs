/*
 * Helpers for the RTF texts of documents and text templates: filling the "[Name]" and
 * "[Kunde.Name]" placeholders of a text from the report objects (as Helpers.ReplaceText does, with
 * the values escaped for RTF), reading the plain text out of RTF, telling RTF from plain text, and
 * wrapping a plain text as RTF in a given font and alignment.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using SelteFen.DAL;
using SelteFen.Reports;

namespace SelteFen.Konfig
{
    public static class RtfHelpers
    {
        private static readonly Regex PlaceholderRegex = new Regex(@"\[\w*(\.)?\w*\]");

        /// <summary>
        /// Destinations whose content is no visible text.
        /// </summary>
        private static readonly string[] SkippedDestinations =
        {
            "fonttbl", "colortbl", "stylesheet", "info", "pict", "object", "header", "footer", "headerl", "headerr",
            "footerl", "footerr", "listtable", "listoverridetable", "rsidtbl", "generator", "xmlnstbl", "themedata",
            "colorschememapping", "latentstyles", "datastore", "fldinst", "bkmkstart", "bkmkend", "field"
        };

        #region Platzhalter

        /// <summary>
        /// Fills the placeholders from the dunning data, the report document, its document data and
        /// the customer; for equal names the first object wins.
        /// </summary>
        public static string ReplaceTextRtf(string pText, ReportMahnung pMahnung, ReportDokument pReportDokument, ReportDaten pDokument, Kunde pKunde)
        {
            return Replace(pText, pMahnung, pReportDokument, pDokument, pKunde);
        }

        /// <summary>
        /// Fills the placeholders from the report document, its document data and the customer
        /// (texts without dunning data, such as register receipts).
        /// </summary>
        public static string ReplaceTextRtf(string pText, ReportDokument pReportDokument, ReportDaten pDokument, Kunde pKunde)
        {
            return Replace(pText, pReportDokument, pDokument, pKunde);
        }

        /// <summary>
        /// Fills the placeholders from the report document, the customer and the dunning data.
        /// </summary>
        public static string ReplaceTextRtf(string pText, ReportDokument pReportDokument, Kunde pKunde, ReportMahnung pMahnung)
        {
            return Replace(pText, pReportDokument, pKunde, pMahnung);
        }

        private static string Replace(string pText, params object[] pObjects)
        {
            if (string.IsNullOrEmpty(pText))
                return pText;

            if (!IsRtfText(pText))
                return Helpers.ReplaceText(pText, pObjects);

            var vProperties = Helpers.MakeDictionaryFromRootObject(pObjects);
            return PlaceholderRegex.Replace(pText, pMatch =>
            {
                var vName = pMatch.Value.Substring(1, pMatch.Value.Length - 2);
                return vProperties.TryGetValue(vName, out var vValue) ? EscapeRtf(vValue) : pMatch.Value;
            });
        }

        #endregion

        #region RTF

        /// <summary>
        /// True for a text in RTF ("{\rtf...").
        /// </summary>
        public static bool IsRtfText(string pText)
        {
            return pText != null && pText.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal);
        }

        /// <summary>
        /// The visible text of an RTF text; a plain text comes back unchanged. The rich edit
        /// control some callers keep for this is not needed.
        /// </summary>
        public static string GetPlainTextFromRtf(string pRtf, RichEditControl pRichEditControl = null)
        {
            if (!IsRtfText(pRtf))
                return pRtf;

            var vText = new StringBuilder();
            var vSkipStack = new System.Collections.Generic.Stack<(bool Skip, int UnicodeSkip)>();
            var vSkip = false;
            var vUnicodeSkip = 1;
            var vPendingSkip = 0;
            var vEncoding = Encoding.GetEncoding(1252);

            for (var i = 0; i < pRtf.Length; i++)
            {
                var vChar = pRtf[i];
                switch (vChar)
                {
                    case '{':
                        vSkipStack.Push((vSkip, vUnicodeSkip));
                        vPendingSkip = 0;
                        break;
                    case '}':
                        if (vSkipStack.Count > 0)
                            (vSkip, vUnicodeSkip) = vSkipStack.Pop();
                        vPendingSkip = 0;
                        break;
                    case '\\':
                        i = ReadControl(pRtf, i, out var vWord, out var vParameter, out var vSymbol);
                        if (vSymbol != null)
                        {
                            if (vSymbol == '*' )
                                vSkip = true;
                            else if (vSymbol == '\'')
                            {
                                if (vPendingSkip > 0)
                                    vPendingSkip--;
                                else if (!vSkip)
                                    vText.Append(vEncoding.GetString(new[] { (byte)vParameter }));
                            }
                            else if (!vSkip && vPendingSkip == 0)
                                vText.Append(vSymbol == '~' ? ' ' : vSymbol == '-' || vSymbol == '_' ? '-' : vSymbol.Value);
                            else if (vPendingSkip > 0)
                                vPendingSkip--;
                            break;
                        }

                        if (SkippedDestinations.Contains(vWord))
                            vSkip = true;
                        else if (vWord == "uc")
                            vUnicodeSkip = vParameter;
                        else if (vWord == "u")
                        {
                            if (!vSkip)
                                vText.Append((char)(vParameter < 0 ? vParameter + 65536 : vParameter));
                            vPendingSkip = vUnicodeSkip;
                        }
                        else if (!vSkip)
                        {
                            if (vWord == "par" || vWord == "line" || vWord == "sect" || vWord == "row")
                                vText.Append(Environment.NewLine);
                            else if (vWord == "tab" || vWord == "cell")
                                vText.Append('\t');
                        }
                        break;
                    case '\r':
                    case '\n':
                        break;
                    default:
                        if (vPendingSkip > 0)
                            vPendingSkip--;
                        else if (!vSkip)
                            vText.Append(vChar);
                        break;
                }
            }

            return vText.ToString().TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Reads the control word or symbol at pStart ('\') and returns the index of its last
        /// character.
        /// </summary>
        private static int ReadControl(string pRtf, int pStart, out string pWord, out int pParameter, out char? pSymbol)
        {
            pWord = null;
            pParameter = 0;
            pSymbol = null;
            var i = pStart + 1;
            if (i >= pRtf.Length)
                return i;

            if (!char.IsLetter(pRtf[i]))
            {
                pSymbol = pRtf[i];
                if (pSymbol == '\'' && i + 2 < pRtf.Length)
                {
                    pParameter = int.Parse(pRtf.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    return i + 2;
                }

                if (pSymbol == '\r' || pSymbol == '\n')
                    pSymbol = '\n';
                return i;
            }

            var vStart = i;
            while (i < pRtf.Length && char.IsLetter(pRtf[i]))
                i++;
            pWord = pRtf.Substring(vStart, i - vStart);

            var vNumberStart = i;
            if (i < pRtf.Length && pRtf[i] == '-')
                i++;
            while (i < pRtf.Length && char.IsDigit(pRtf[i]))
                i++;
            if (i > vNumberStart)
                int.TryParse(pRtf.Substring(vNumberStart, i - vNumberStart), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out pParameter);

            // A space ends the control word and belongs to it.
            if (i < pRtf.Length && pRtf[i] == ' ')
                return i;

            return i - 1;
        }

        /// <summary>
        /// The plain text as RTF in one paragraph format: font, size in points and alignment.
        /// </summary>
        public static string RtfText(string pText, ParagraphAlignment pAlignment, string pFontName, int pFontSize)
        {
            // By name, as ParagraphAlignment is DevExpress's enum.
            var vAlignment = pAlignment.ToString() switch
            {
                "Center" => @"\qc",
                "Right" => @"\qr",
                "Justify" => @"\qj",
                _ => @"\ql"
            };

            var vBuilder = new StringBuilder();
            vBuilder.Append(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0 ").Append(EscapeRtf(pFontName ?? "Segoe UI")).Append(";}}");
            vBuilder.Append(@"\pard").Append(vAlignment).Append(@"\f0\fs").Append(pFontSize * 2).Append(' ');
            vBuilder.Append(EscapeRtf(pText ?? string.Empty));
            vBuilder.Append(@"\par}");
            return vBuilder.ToString();
        }

        /// <summary>
        /// Backslash and braces escaped, line breaks as \par, characters beyond ASCII as \u with a
        /// '?' fallback.
        /// </summary>
        private static string EscapeRtf(string pValue)
        {
            if (string.IsNullOrEmpty(pValue))
                return pValue;

            var vBuilder = new StringBuilder(pValue.Length);
            foreach (var vChar in pValue)
            {
                if (vChar == '\\' || vChar == '{' || vChar == '}')
                    vBuilder.Append('\\').Append(vChar);
                else if (vChar == '\n')
                    vBuilder.Append(@"\par ");
                else if (vChar == '\r')
                    continue;
                else if (vChar > 127)
                    vBuilder.Append(@"\u").Append(((short)vChar).ToString(CultureInfo.InvariantCulture)).Append('?');
                else
                    vBuilder.Append(vChar);
            }

            return vBuilder.ToString();
        }

        #endregion
    }
}
