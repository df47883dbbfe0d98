/*
 * Tests the static helpers in Common: free-text matching with SearchFields over strings, integers,
 * decimals and dates, password hashing and comparison, turning a percent text into a fraction, and
 * reading the day count from a payment term. Only the SearchFields test needs setup. It switches
 * the thread culture to German because decimals and dates are matched in German form. It puts the
 * previous culture back in a finally block, so later tests on the same thread are not affected.
 */
using System;
using System.Globalization;
using System.Threading;
using SelteFen.Konfig;
using Xunit;

namespace SelteFen.Tests.Core
{
    public class CommonTests
    {
        [Fact]
        public void SearchFields_MatchesTextNumbersAndDatesAsShown()
        {
            // Kept so the finally block can restore the caller's culture even when an assert
            // fails.
            var vCulture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE the comma is the decimal separator, the dot groups thousands, and dates
            // read day.month.year; the number and date asserts below rely on this.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                // Case is ignored: the lowercase search text finds the capitalized word.
                Assert.True(Common.SearchFields("müller", "Hans Müller GmbH"));
                // Spaces around the search text are ignored, so it still matches.
                Assert.True(Common.SearchFields(" Müller ", "Hans Müller GmbH"));
                Assert.False(Common.SearchFields("Maier", "Hans Müller GmbH"));
                // A null field gives false instead of throwing.
                Assert.False(Common.SearchFields("x", (string)null));

                // Integers match on a part of their digits: "1042" lies inside "10420", while
                // "1043" does not.
                Assert.True(Common.SearchFields("1042", (int?)10420));
                Assert.False(Common.SearchFields("1043", (int?)10420));
                Assert.False(Common.SearchFields("1", (int?)null));

                // A decimal stored with four places still matches the short German form "19,5".
                Assert.True(Common.SearchFields("19,5", (decimal?)19.5000m));
                // A search text with a thousands dot and two decimals also matches the same value.
                Assert.True(Common.SearchFields("1.234,50", (decimal?)1234.5m));
                // The dot as decimal separator does not match under the German culture.
                Assert.False(Common.SearchFields("19.5", (decimal?)19.5m));

                // A date with a time of day matches its day.month.year text, and a month.year part
                // of it matches as well.
                Assert.True(Common.SearchFields("05.03.2026", (DateTime?)new DateTime(2026, 3, 5, 14, 30, 0)));
                Assert.True(Common.SearchFields("03.2026", (DateTime?)new DateTime(2026, 3, 5)));
                // The time of day is not part of what is matched.
                Assert.False(Common.SearchFields("14:30", (DateTime?)new DateTime(2026, 3, 5, 14, 30, 0)));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = vCulture;
            }
        }

        [Fact]
        public void ModulePassword_OnlyTheLockingPasswordUnlocks()
        {
            // The settings screen stores the hash on "Sperren" and compares the entry with it on "Entsperren".
            var vHash = Common.HashPassword("Modul 1");

            // Hashing the same password again must compare equal, and a different password must
            // not.
            Assert.True(Common.CheckHashPasswordIsEqual("Modul 1", vHash));
            Assert.False(Common.CheckHashPasswordIsEqual("Modul 2", vHash));
        }

        [Theory]
        [InlineData("19,0 %", 0.19)]
        [InlineData("2.5 %", 0.025)]
        public void GetDecimalFromPercent_GivesTheFraction(string pText, double pExpected)
        {
            // Both the comma and the dot are accepted as decimal separator, and the percent value
            // is divided by 100: 19,0 gives 0.19 and 2.5 gives 0.025.
            Assert.Equal((decimal)pExpected, Common.GetDecimalFromPercent(pText));
        }

        [Theory]
        [InlineData("")]
        [InlineData("neunzehn")]
        public void GetDecimalFromPercent_GivesNullWithoutANumber(string pText)
        {
            // An empty text or one without digits gives null rather than zero or an exception.
            Assert.Null(Common.GetDecimalFromPercent(pText));
        }

        [Theory]
        [InlineData("Zahlbar innerhalb von 30 Tagen, 2 % Skonto", 30)]
        [InlineData("sofort", null)]
        [InlineData(null, null)]
        public void GetTageFromRegEx_ReadsTheDaysOfAPaymentTerm(string pZahlungsziel, int? pExpected)
        {
            // In a term that also holds a Skonto percentage, 30 is returned and not 2. Text
            // without a number and null both give null.
            Assert.Equal(pExpected, Common.GetTageFromRegEx(pZahlungsziel));
        }
    }
}
