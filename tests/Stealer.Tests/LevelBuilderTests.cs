/*
 * Checks that LevelBuilder.ReadData, called once per section on one shared reader, gives each
 * listed position plus its offset to the given Manager's Add. The Positions subclass records those
 * calls so the results can be compared.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;
using Xunit;

namespace Stealer.Tests
{
    public class LevelBuilderTests
    {
        class Positions : Manager
        {
            public List<Vector2> added = new List<Vector2>();
            public override void Add(Vector2 position) { added.Add(position); }
        }

        [Fact]
        public void EachSectionAddsItsPositionsPlusTheOffset()
        {
            var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes("Rockets\n100 0\n2000 0\n\nPlains\n\nCops\n10 20\n\nKnives\n5 6")));
            Positions rockets = new Positions(), planes = new Positions(), cops = new Positions(), knives = new Positions(), ads = new Positions();
            LevelBuilder.ReadData("Rockets", reader, -300, rockets);
            LevelBuilder.ReadData("Plains", reader, new Vector2(850, -30), planes);
            LevelBuilder.ReadData("Cops", reader, new Vector2(0, 90), cops);
            LevelBuilder.ReadData("Knives", reader, knives);
            LevelBuilder.ReadData("Ads", reader, ads);
            // The bare number shifts only Y, so 100 0 becomes (100, -300). The Cops offset (0, 90)
            // turns 10 20 into (10, 110). Knives, read without an offset, keeps 5 6, and the empty
            // Plains section and the absent Ads section add nothing.
            Assert.Equal(new[] { new Vector2(100, -300), new Vector2(2000, -300) }, rockets.added);
            Assert.Empty(planes.added);
            Assert.Equal(new[] { new Vector2(10, 110) }, cops.added);
            Assert.Equal(new[] { new Vector2(5, 6) }, knives.added);
            Assert.Empty(ads.added);
        }
    }
}
