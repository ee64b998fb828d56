/*
 * Checks that Heater.BoilWater raises BoilEvent once per degree from 96 through 100, and that
 * every subscribed handler receives the same sequence.
 */
using System.Collections.Generic;
using Delegate.Delegate;
using Xunit;

public class DelegateSampleTests
{
    [Fact]
    public void BoilWaterRaisesEachDegreeFrom96To100ForEveryHandler()
    {
        var heater = new Heater();
        var first = new List<int>();
        var second = new List<int>();
        heater.BoilEvent += first.Add;
        heater.BoilEvent += second.Add;

        heater.BoilWater();

        Assert.Equal(new[] { 96, 97, 98, 99, 100 }, first);
        Assert.Equal(first, second);
    }
}
