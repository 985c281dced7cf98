using MIDALIA.Core.Helpers;
using Xunit;

namespace MIDALIA.Tests
{
    [Collection("app")]
    public class AuditTests
    {
        [Theory]
        [InlineData(1, 5, 1, "Red")]
        [InlineData(1, 5, 2, "Red")]
        [InlineData(1, 5, 3, "Orange")]
        [InlineData(1, 5, 4, "Green")]
        [InlineData(0, 10, 6, "Orange")]
        [InlineData(0, 10, 7, "Green")]
        [InlineData(3, 3, 3, "Green")]
        public void ScoreColourIsRedInTheLowestThirdOrangeInTheMiddleGreenInTheTop(int min, int max, int score, string colour)
        {
            var expected = colour == "Red" ? ScoreColorCalculator.Red : colour == "Orange" ? ScoreColorCalculator.Orange : ScoreColorCalculator.Green;
            Assert.Equal(expected, ScoreColorCalculator.Create(min, max)(score));
        }
    }
}
