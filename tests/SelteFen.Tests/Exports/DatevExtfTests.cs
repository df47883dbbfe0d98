using System;
using SelteFen.Konfig.Export;
using Xunit;

namespace SelteFen.Tests.Exports
{
    public class DatevExtfTests
    {
        [Fact]
        public void GetWjBeginn_TakesDayAndMonthInTheYearHoldingTheStart()
        {
            Assert.Equal(new DateTime(2024, 1, 1), DatevExtfFile.GetWjBeginn(null, new DateTime(2024, 3, 15)));
            Assert.Equal(new DateTime(2023, 7, 1), DatevExtfFile.GetWjBeginn(new DateTime(2019, 7, 1), new DateTime(2024, 3, 15)));
            Assert.Equal(new DateTime(2024, 7, 1), DatevExtfFile.GetWjBeginn(new DateTime(2019, 7, 1), new DateTime(2024, 7, 1)));
        }
    }
}
