/*
 * Tests for database lookup through the project's databases and for the id types. Ids split into a
 * high half that selects the database and a low half for the element. The tests cover hex text,
 * bit arrays and conversions between id widths, including their failures.
 */
using System;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Statistics.Data;
using ElleLia.Example;
using Xunit;

namespace ElleLia.Core.Tests.Architecture
{
    public class DatabasesTests
    {
        [Fact]
        public void DatabasesFindElementsByIdAndReportMisses()
        {
            using var game = Game.Start();
            var databases = game.Project.Databases;
            var strength = game.StatisticsDatabase.GetElementByName("Strength");

            // 0x00010001 is database 0x0001, element 0x0001.
            Assert.Same(strength, databases.GetDatabaseElement<StatisticDefinitionSO>(0x00010001));
            Assert.Same(strength, game.StatisticsDatabase.GetElementByID(0x00010001u));
            // With false, a missing element in a known database gives null. An unknown database
            // throws NullReferenceException, and a type mismatch throws InvalidCastException.
            Assert.Null(databases.GetDatabaseElement<StatisticDefinitionSO>(0x00010009, false));
            Assert.Throws<NullReferenceException>(() => databases.GetDatabaseElement<StatisticDefinitionSO>(0x00090001));
            Assert.Throws<InvalidCastException>(() => databases.GetDatabaseElement<ExhaustibleStatisticDefinitionSO>(0x00010001));
        }

        [Fact]
        public void IdsPackAndUnpackTheirParts()
        {
            // Packs a scheme id in the high 32 bits and 7 in the low 32 bits, so the hex text is
            // 0x00120034 followed by 00000007.
            var entity = new UlongID(0x00120034, 7);

            Assert.Equal("0x0012003400000007", entity.ToHex());
            Assert.Equal(new UintID(0x0012, 0x0034), entity.GetUintID());
            Assert.Equal(new UshortID(0x0012), entity.GetUintID().GetUshortID());
            // The last bool is the lowest bit: index 7 gives 1 and index 5 gives 4, so the value
            // is 5.
            Assert.Equal(5, new ByteID(new[] {false, false, false, false, false, true, false, true}).Value);
            // An entity counts as dynamic only when the top bit of its low 32-bit part is set.
            Assert.False(EntitiesUtils.IsEntityDynamic(new UlongID(1, 0x7FFFFFFF)));
            Assert.True(EntitiesUtils.IsEntityDynamic(new UlongID(1, 0x80000000)));
        }

        [Fact]
        public void ReferenceIdParsesHex()
        {
            // Setting HexId drops characters that are not hex digits and uppercases the rest, so "
            // 0x1g-2f" becomes "0x12F".
            var reference = new ReferenceID(new UshortID(0x1F)) {HexId = " 0x1g-2f"};
            var bare = new ReferenceID(new ByteID(1)) {HexId = "zz"};
            var wide = new ReferenceID(new UintID(0x1FF));

            Assert.Equal("0x12F", reference.HexId);
            Assert.Equal(0x12Fu, new UintID(reference).Value);
            Assert.Equal("0x12F", IDUtils.GetValidatedHexString(" 0x1g2f"));
            // "zz" leaves no digits, so conversion throws FormatException; 0x1FF does not fit a
            // byte and throws OverflowException.
            Assert.Throws<FormatException>(() => new UintID(bare));
            Assert.Throws<OverflowException>(() => new ByteID(wide));
        }
    }
}
