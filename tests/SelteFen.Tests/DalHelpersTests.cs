/*
 * Checks DalHelpers.MakeName: {0} takes the number, {1} the month, {2} the date with its format, a
 * pattern without placeholders gets the number appended, and a malformed pattern comes back
 * unchanged.
 */
using System;
using SelteFen.DAL;
using Xunit;

namespace SelteFen.Tests
{
    public class DalHelpersTests
    {
        [Fact]
        public void MakeName_FillsNumberMonthAndDatePlaceholders()
        {
            var date = new DateTime(2026, 3, 5);
            Assert.Equal("RE-12", DalHelpers.MakeName("RE-{0}", 12, date));
            Assert.Equal("RE-12/3", DalHelpers.MakeName("RE-{0}/{1}", 12, date));
            Assert.Equal("RE-12-2026", DalHelpers.MakeName("RE-{0}-{2:yyyy}", 12, date));
            Assert.Equal("RE7", DalHelpers.MakeName("RE", 7, date));
            Assert.Equal("RE-{0", DalHelpers.MakeName("RE-{0", 7, date));
        }
    }
}
