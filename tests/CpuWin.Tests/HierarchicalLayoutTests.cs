using System.Linq;
using CpuWin.LayoutFile;
using CpuWin.Layouts.Hierarchical;
using Xunit;

namespace CpuWin.Tests
{
    // Register groups carry column widths, a WPF type, so only pages without groups load here.
    public class HierarchicalLayoutTests
    {
        [Fact]
        public void a_named_page_without_registers_is_an_empty_root_and_a_nameless_page_is_left_out()
        {
            var layout = new CpuWinLayout() { Pages = new[] { new Page() { Name = "Spare" }, new Page() } };
            var model = new CpuViewModel.CpuViewModel(layout, new Target().Cache);

            var roots = new HierarchicalDataTree(model).TreeModel.ItemsSource;

            Assert.Equal(new[] { "Spare" }, roots.Select(r => r.TreeCell.Label));
            Assert.Empty(roots[0].SubItems);
        }
    }
}
