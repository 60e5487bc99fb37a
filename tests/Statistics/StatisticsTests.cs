/*
 * Tests the player's statistics. Modifiers sum their flat amounts and then their percentages.
 * Exhaustible statistics clamp to their range, rescale with their maximum and regenerate after a
 * delay, and statistics are looked up by ID. Statistics returns the player's statistics manager
 * and is shared with the effects tests.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Statistics.Data;
using ElleLia.Core.Statistics.Logic;
using ElleLia.Example;
using Xunit;

namespace ElleLia.Core.Tests.Statistics
{
    public class StatisticsTests
    {
        internal static IStatisticsObjectManager Statistics(Game p_game) =>
            p_game.Project.Player.GetElement<IStatisticsObjectManager>();

        [Fact]
        public void ModifiersChangeTheValueAndRaiseUpdates()
        {
            using var game = Game.Start();
            var strength = Statistics(game).GetStatistic(Game.Strength);
            var updates = 0;
            strength.ValueUpdate += () => updates++;
            var boost = new StatisticModifier(20f, true);

            foreach (var modifier in new[] {new StatisticModifier(5f, false), new StatisticModifier(-3f, false), boost, new StatisticModifier(-50f, true)})
                strength.AddModifier(modifier);
            // From base 10, flat +5 and −3 make 12, and percentages +20 and −50 sum to −30, giving
            // 12 × 0.7 = 8.4. (true, false) keeps only positive modifiers: (10 + 5) × 1.2 = 18.
            // (false, true) keeps only negative ones: (10 − 3) × 0.5 = 3.5.
            var values = (strength.GetValue(), strength.GetValue(true, false), strength.GetValue(false, true));
            strength.RemoveModifier(boost);

            Assert.Equal(8.4f, values.Item1, 4);
            Assert.Equal(18f, values.Item2, 4);
            Assert.Equal(3.5f, values.Item3, 4);
            // Without the +20%: 12 × 0.5 = 6.
            Assert.Equal(6f, strength.GetValue(), 4);
            // One update per added or removed modifier: four adds and one removal.
            Assert.Equal(5, updates);
        }

        [Fact]
        public void ExhaustibleValuesStayInRangeAndFollowTheirMaximum()
        {
            using var game = Game.Start();
            var health = Statistics(game).GetExhaustibleStatistic(Game.Health);
            var maxHealth = Statistics(game).GetStatistic(Game.MaxHealth);

            health.AddValue(80f);
            // 50 + 80 clamps to the maximum of 100.
            var full = (health.GetValue(), health.IsFull);
            health.RemoveValue(75f);
            // At 25, an amount of 24 is sufficient but 25 is not, so the value must exceed the
            // amount.
            var sufficient = (health.IsValueSufficient(24f), health.IsValueSufficient(25f));
            maxHealth.AddModifier(new StatisticModifier(100f, false));
            // Doubling the maximum to 200 keeps the 25% fill, moving 25 to 50.
            var rescaled = (health.MaxValue, health.GetValue());
            // Removing more than is left clamps at zero.
            health.RemoveValue(500f);

            Assert.Equal((100f, true), full);
            Assert.Equal((true, false), sufficient);
            Assert.Equal((200f, 50f), rescaled);
            Assert.True(health.IsEmpty);
        }

        [Fact]
        public void RegenerationWaitsItsDelayThenAddsEachCooldown()
        {
            using var game = Game.Start();
            var health = Statistics(game).GetExhaustibleStatistic(Game.Health);
            var values = new List<float>();
            void After(int p_quarters)
            {
                game.Step(p_quarters, 0.25f);
                values.Add(health.GetValue());
            }

            // Health drops from 50 to 30, which starts the regeneration delay.
            health.RemoveValue(20f);
            After(8);
            After(5);
            After(5);
            health.RemoveValue(10f);
            After(8);
            After(5);
            health.SetRegenerationMode(RegenerationMode.None);
            After(10);

            // At 2 s health is still 30, at 3.25 s it has regained 5, and at 4.5 s another 5. New
            // damage restarts the delay: 30 again at 2 s, then 35. Mode None halts it at 35.
            Assert.Equal(new[] {30f, 35f, 40f, 30f, 35f, 35f}, values);
        }

        [Fact]
        public void RegenerationModesPickTheModifiersOfTheValue()
        {
            using var game = Game.Start();
            var strength = Statistics(game).GetStatistic(Game.Strength);
            strength.AddModifier(new StatisticModifier(4f, false));
            strength.AddModifier(new StatisticModifier(-50f, true));
            ExhaustibleStatisticValueData Value(float p_constant) => Assets.Fill(new ExhaustibleStatisticValueData(), ("_constValue", p_constant));
            // The regeneration amount comes from Strength, with delay 0 and cooldown 1, so a timer
            // reset followed by one Regenerate gives one regeneration.
            var data = Assets.Fill(new ExhaustibleStatisticData(), ("_initialValue", Value(50f)), ("_minValue", Value(0f)), ("_maxValue", Value(100f)),
                ("_regenerationValue", Assets.Fill(new ExhaustibleStatisticValueData(), ("_hasParentValue", true), ("_parentStatID", Game.Strength))),
                ("_regenerationDelay", Value(0f)), ("_regenerationCooldown", Value(1f)));
            var regenerated = new Dictionary<RegenerationMode, float>();

            foreach (RegenerationMode mode in Enum.GetValues(typeof(RegenerationMode)))
            {
                var stat = new ExhaustibleStatistic(data, null);
                stat.ResolveDependencies(new[] {strength});
                stat.SetRegenerationMode(mode);
                stat.ResetRegenerationTimers();
                stat.Regenerate();
                regenerated[mode] = stat.GetValue() - 50f;
            }

            // Strength is 10 with +4 flat and −50%. Default uses both: (10 + 4) × 0.5 = 7.
            // PositiveOnly uses only +4: 14. NegativeOnly uses only −50%, giving 10 × 0.5 = 5
            // subtracted. None adds nothing.
            Assert.Equal(new Dictionary<RegenerationMode, float>
            {
                [RegenerationMode.Default] = 7f, [RegenerationMode.PositiveOnly] = 14f, [RegenerationMode.NegativeOnly] = -5f, [RegenerationMode.None] = 0f
            }, regenerated);
        }

        [Fact]
        public void StatisticsAreFoundByIdOnTheirObject()
        {
            using var game = Game.Start();
            var statistics = Statistics(game);

            // A UlongID built from Strength's value with a zero second part finds the same
            // statistic.
            Assert.Equal(10f, statistics.GetStatistic(new UlongID(Game.Strength.Value, 0)).GetValue());
            Assert.Equal(50f, statistics.GetExhaustibleStatistic(Game.Health).GetValue());
            // Health is not found as a plain statistic, and with false the lookup returns null.
            Assert.Null(statistics.GetStatistic(Game.Health, false));
            // Looking up Strength as an exhaustible statistic throws instead.
            Assert.Throws<KeyNotFoundException>(() => statistics.GetExhaustibleStatistic(Game.Strength));
            Assert.Throws<NullReferenceException>(() => statistics.GetStatistic(new UintID(0), false));
        }
    }
}
