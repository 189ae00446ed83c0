using System.Collections.Generic;
using System.Linq;
using CRM.Integracao.Utils;
using Xunit;

namespace CRM.Tests
{
    public class IntegracaoUtilsTests
    {
        [Fact]
        public void DouglasPeuckerKeepsTheSpikeAndDropsPointsNearTheChord()
        {
            var points = new List<Point>
            {
                new Point(0, 0), new Point(1, 0.1), new Point(2, 5), new Point(3, 0.1), new Point(4, 0)
            };

            var simplified = DouglasPeucker.Simplify(points, 1.0);

            Assert.Equal(new[] { 0.0, 2.0, 4.0 }, simplified.Select(p => p.X).ToArray());
        }

        [Fact]
        public void DouglasPeuckerReturnsShortListsAsGiven()
        {
            var points = new List<Point> { new Point(0, 0), new Point(1, 1) };

            Assert.Same(points, DouglasPeucker.Simplify(points, 1.0));
        }
    }
}
