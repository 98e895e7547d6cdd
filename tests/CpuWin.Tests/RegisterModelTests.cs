/*
 * Tests CpuRegisterViewModel against a simulated target. It checks how a cache refresh sets the
 * change state, how writing a field through RegisterAccessor changes only that field's bits in the
 * whole register, and how format and value history persist in UDEStorage. Writes made on the
 * device show in a model only after Cache.update.
 */
using CpuWin.CpuViewModel;
using CpuWin.LayoutFile;
using UDENetLib.Storage;
using Xunit;

namespace CpuWin.Tests
{
    public class RegisterModelTests
    {
        [Fact]
        public void refresh_shows_whether_the_target_changed_or_failed_to_read_a_register()
        {
            var target = new Target();
            var register = new CpuRegisterViewModel(new Item { Name = "D0" }, Target.NoEnumerations, target.Cache, 32);

            target.Device.write_register("D0", 32, 0x1234);
            target.Cache.update();
            // The first refresh after the write sees a new value and gives Changed; a second
            // refresh with no write in between gives Unchanged.
            Assert.Equal(EModelChangedState.Changed, register.State);
            Assert.Equal(0x1234u, register.Value);

            target.Cache.update();
            Assert.Equal(EModelChangedState.Unchanged, register.State);

            var wide = new CpuRegisterViewModel(new Item { Name = "Q0" }, Target.NoEnumerations, target.Cache, 128);
            target.Cache.update();
            // The refresh reports Error for the 128-bit Q0 model, the state for a register the
            // target could not read.
            Assert.Equal(EModelChangedState.Error, wide.State);
        }

        // One case for each rule of ItemRegisterMask8/16/32/64: an explicit mask, a bit field (its
        // start bit taken within the mask's width), an item narrower than its mask class, and an
        // item narrower than its group.
        [Theory]
        [InlineData(32u, uint.MaxValue, 4u, 3u, ulong.MaxValue, 0xFFFFFFFFUL, 2u, 0xFFFFFFAFUL)]
        [InlineData(32u, uint.MaxValue, uint.MaxValue, uint.MaxValue, 0xFF00UL, 0xFFFFFFFFUL, 0x1200u, 0xFFFF12FFUL)]
        [InlineData(8u, uint.MaxValue, 10u, 3u, ulong.MaxValue, 0xFFUL, 0u, 0xE3UL)]
        [InlineData(16u, uint.MaxValue, 20u, 4u, ulong.MaxValue, 0xFFFFUL, 0u, 0xFF0FUL)]
        [InlineData(64u, uint.MaxValue, 8u, 16u, ulong.MaxValue, ulong.MaxValue, 0u, 0xFFFFFFFFFF0000FFUL)]
        [InlineData(8u, 3u, uint.MaxValue, uint.MaxValue, ulong.MaxValue, 0xFFUL, 0u, 0xF8UL)]
        [InlineData(32u, 16u, uint.MaxValue, uint.MaxValue, ulong.MaxValue, 0xFFFFFFFFUL, 0x1234u, 0xFFFF1234UL)]
        public void editing_a_field_writes_only_its_bits(uint GroupWidth, uint Width, uint Bit, uint Length, ulong Mask, ulong Before, uint Written, ulong After)
        {
            // Example: with group width 8, start bit 10 and length 3, the field lands at bits 2 to
            // 4 (10 within 8 bits is 2), so its mask is 0x1C and writing 0 into 0xFF gives 0xE3.
            // With the explicit mask 0xFF00, the written 0x1200 is not shifted.
            var target = new Target();
            // Seeding at 64 bits gives every row, including the 64-bit group, a known full value
            // to start from.
            target.Device.write_register("R", 64, Before);
            var item = new Item { Name = "F", Register = "R", Width = Width, StartBit = Bit, Length = Length, Mask = Mask };
            var register = new CpuRegisterViewModel(item, Target.NoEnumerations, target.Cache, GroupWidth);

            register.RegisterAccessor.Value = Written;

            Assert.Equal(After, target.Device.read_register("R", 64));
            // The accessor write marks the model Modified, and Value reports the written field
            // value rather than the whole register.
            Assert.Equal(EModelChangedState.Modified, register.State);
            Assert.Equal(Written, register.Value);
        }

        [Fact]
        public void format_and_history_survive_store_and_load_and_defaults_remove_them()
        {
            var target = new Target();
            var storage = new UDEStorage();
            var register = new CpuRegisterViewModel(new Item { Name = "D0" }, Target.NoEnumerations, target.Cache, 32);
            // The later push comes first, so the history reads back as 5, then 0x10.
            register.Format = ERegisterFormat.Decimal;
            register.History.push_front("0x10");
            register.History.push_front("5");
            register.store(storage);

            var restored = new CpuRegisterViewModel(new Item { Name = "D0" }, Target.NoEnumerations, target.Cache, 32);
            restored.load(storage);
            Assert.Equal(ERegisterFormat.Decimal, restored.Format);
            Assert.Equal(new[] { "5", "0x10" }, restored.History);

            // This model still holds the loaded history, so storing it with the Default format
            // keeps the history while the format reads back as Default.
            restored.Format = ERegisterFormat.Default;
            restored.store(storage);
            var kept = new CpuRegisterViewModel(new Item { Name = "D0" }, Target.NoEnumerations, target.Cache, 32);
            kept.load(storage);
            Assert.Equal(ERegisterFormat.Default, kept.Format);
            Assert.Equal(new[] { "5", "0x10" }, kept.History);

            // A fresh model with default format and empty history overwrites the stored entries,
            // so loading gives defaults.
            new CpuRegisterViewModel(new Item { Name = "D0" }, Target.NoEnumerations, target.Cache, 32).store(storage);
            var reset = new CpuRegisterViewModel(new Item { Name = "D0" }, Target.NoEnumerations, target.Cache, 32);
            reset.load(storage);
            Assert.Equal(ERegisterFormat.Default, reset.Format);
            Assert.Empty(reset.History);
        }
    }
}
