using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RandomColorsTests
    {
        static float Distance(Color a, Color b)
        {
            return Mathf.Sqrt((a.r - b.r) * (a.r - b.r) + (a.g - b.g) * (a.g - b.g) + (a.b - b.b) * (a.b - b.b));
        }

        [Fact]
        public void NewFlagColoursDifferFromTheColourBefore()
        {
            Random.InitState(5);
            RandomColors colors = RandomColors.Instance;

            Color first = colors.SetRandomColor(Color.black);
            Color second = colors.SetRandomColor(first);
            Color third = colors.SetRandomColor(Color.white);

            Assert.True(Distance(first, Color.black) >= colors.minDifference);
            Assert.True(Distance(second, first) >= colors.minDifference);
            Assert.True(Distance(third, Color.white) >= colors.minDifference);
        }
    }
}
