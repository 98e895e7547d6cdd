/*
 * Checks that the addition factory returns null for a TriCore core, and that for a GTM core it
 * builds an addition whose title shows the MCS and channel numbers read through the register
 * cache.
 */
using CpuWin.Additions;
using Xunit;

namespace CpuWin.Tests
{
    public class AdditionTests
    {
        [Fact]
        public void a_gtm_core_titles_its_mcs_and_channel()
        {
            Assert.Null(CpuWinAdditionFactory.create(new CoreIdentifier(0, "Core0", "TC-1-8", "TRICORE")));

            var target = new Target();
            var addition = CpuWinAdditionFactory.create(new CoreIdentifier(0, "MCS0", "GTM41X", "gtm"));
            addition.RegisterCache = target.Cache;
            target.Device.write_register("UDE_PSEUDO_REGISTER_MCS", 32, 5);
            target.Device.write_register("UDE_PSEUDO_REGISTER_CHANNEL", 32, 36);
            // Refreshing the cache after both writes and before addition.update lets the title
            // show the written 5 and 36.
            target.Cache.update();
            addition.update();

            Assert.Equal("MCS: 5  Channel: 36", addition.Title);
        }
    }
}
