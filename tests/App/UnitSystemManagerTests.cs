/*
 * Checks UnitSystemManager's conversions, unit labels and change event across the metric and
 * imperial systems.
 */
using System;
using BRASATRA.Units;
using Xunit;

namespace Tests.App
{
    public class UnitSystemManagerTests
    {
        [Fact]
        public void ConvertsAndLabelsInTheChosenSystemAndRaisesChange()
        {
            IUnitSystemManager units = new UnitSystemManager();
            int changes = 0;
            units.UnitSystemChanged += () => changes++;
            // Metric is the starting system, and lengths in metres are shown unchanged.
            Assert.Equal("m", units.GetUnit("Length"));
            Assert.Equal(2.5, units.ToDisplay("Length", 2.5));

            units.UnitSystem = UnitSystem.Imperial;
            Assert.Equal(1, changes);
            Assert.Equal("ft", units.GetUnit("Length"));
            // 3.048 m is 10 ft at 0.3048 m per foot, and FromDisplay reverses the conversion.
            Assert.Equal(10.0, units.ToDisplay("Length", 3.048), 9);
            Assert.Equal(3.048, units.FromDisplay("Length", 10.0), 9);
            // Angles stay in degrees in either system.
            Assert.Equal("°", units.GetUnit("Angle"));
            Assert.Equal(45.0, units.ToDisplay("Angle", 45.0));
        }

        [Fact]
        public void SameSystemRaisesNothingAndUnknownQuantityFails()
        {
            IUnitSystemManager units = new UnitSystemManager();
            int changes = 0;
            units.UnitSystemChanged += () => changes++;
            // Setting the system that is already current raises no event.
            units.UnitSystem = UnitSystem.Metric;
            Assert.Equal(0, changes);
            Assert.Throws<ArgumentException>(() => units.GetUnit("Mass"));
        }
    }
}
