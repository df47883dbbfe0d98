/*
 * The one spell checker that all rich-text editors share. It is created on first use in the
 * current UI language; the editors take it through SetSpellChecker, and the check button hands
 * its editor to Check.
 */
using System;
using System.Globalization;
using DevExpress.Xpf.SpellChecker;

namespace SelteFen.Konfig
{
    public static class RechtschreibChecker
    {
        private static readonly Lazy<SpellChecker> _spellchecker =
            new Lazy<SpellChecker>(() => new SpellChecker { Culture = CultureInfo.CurrentUICulture });

        public static SpellChecker Spellchecker => _spellchecker.Value;

        public static void Check(object pControl)
        {
            Spellchecker.Check(pControl);
        }
    }
}
