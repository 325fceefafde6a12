using System.Linq;
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class UtilityTests
    {
        [Fact]
        public void GetDirection_TheLargerAxisDecides_AndTiesGiveNone()
        {
            Assert.Equal(Direction.Right, new Vector2(3, -1).GetDirection());
            Assert.Equal(Direction.Down, new Vector2(1, -4).GetDirection());
            Assert.Null(new Vector2(1, 1).GetDirection());
            Assert.Null(Vector2.zero.GetDirection());
        }

        [Fact]
        public void Shuffled_KeepsTheElements_AndLeavesTheInputAlone()
        {
            var input = Enumerable.Range(0, 50).ToArray();
            var shuffled = input.Shuffled();
            Assert.Equal(Enumerable.Range(0, 50), input);
            Assert.Equal(input, shuffled.OrderBy(i => i));
        }
    }
}
