/*
 * Checks that LayoutSpecification and CValueHistory round-trip through UDEStorage, and how
 * CpuWinStorageKeys turns a path into a key.
 */
using CpuWin.Layouts;
using UDENetLib.Storage;
using Xunit;

namespace CpuWin.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void layout_specification_survives_store_and_restore_and_is_undefined_unsaved()
        {
            var storage = new UDEStorage();
            new LayoutSpecification("/home/user/layouts/core.xml", true).store(storage);

            var restored = new LayoutSpecification(storage);
            Assert.Equal("/home/user/layouts/core.xml", restored.Path);
            Assert.True(restored.IsUserFile);

            // A specification built from storage that holds none reports IsUndefined.
            Assert.True(new LayoutSpecification(new UDEStorage()).IsUndefined);
        }

        [Fact]
        public void a_layout_path_becomes_a_storage_key_of_letters_digits_and_underscores()
        {
            // Backslashes, the colon and the dot are dropped, while the underscore in my_layouts
            // stays.
            Assert.Equal("Cmy_layoutsaxml", CpuWinStorageKeys.make_storage_key("C:\\my_layouts\\a.xml"));
        }

        [Fact]
        public void history_moves_a_repeat_to_the_front_keeps_its_limit_and_its_order_when_stored()
        {
            var history = new CValueHistory() { MaxHistoryLength = 3 };
            history.push_front("a");
            history.push_front("b");
            history.push_front("c");
            // Pushing a again moves it from last to first instead of adding a copy.
            history.push_front("a");
            Assert.Equal(new[] { "a", "c", "b" }, history);

            // At the limit of 3, d pushes out b, the oldest entry; pushing b again then drops c.
            history.push_front("d");
            Assert.Equal(new[] { "d", "a", "c" }, history);
            history.push_front("b");
            Assert.Equal(new[] { "b", "d", "a" }, history);

            var storage = new UDEStorage();
            history.store(storage);
            var restored = new CValueHistory();
            // The restored history takes the stored limit of 3 as well as the entries in order.
            restored.load(storage);
            Assert.Equal(new[] { "b", "d", "a" }, restored);
            Assert.Equal(3, restored.MaxHistoryLength);
        }
    }
}
