/*
 * Verifies that ArchitectureLayouts.Resource maps a core family and type to a built-in layout
 * resource name. Each name must load through CpuWinLayoutReader as a single named page with at
 * least one register item. Unknown cores must raise UnsupportedArchitectureException naming them.
 * The first theory turns each name into an embedded resource path in the same way as the stub
 * before reading it.
 */
using System.Linq;
using CpuWin.LayoutFile;
using Xunit;

namespace CpuWin.Tests
{
    public class ArchitectureLayoutTests
    {
        // One family/type pair for each layout name, and for each resolver in ArchitectureLayouts.
        [Theory]
        [InlineData("ARM7", "ARM7TDMI", "ARM/generic_arm")]
        [InlineData("CORTEX", "CortexA8", "ARM/cortex_a8")]
        [InlineData("CORTEX", "CORTEXR52", "ARM/cortex_r52")]
        [InlineData("CORTEX", "CORTEXA53", "ARM/cortex_a53")]
        [InlineData("CORTEX", "CORTEXM33", "ARM/cortex_V8M")]
        [InlineData("CORTEX", "CORTEXM4", "ARM/cortex_V7M")]
        [InlineData("TRICORE", "TC-1-6", "TriCore/tricore")]
        [InlineData("TRICORE", "TC-1-6P", "TriCore/tricore3")]
        [InlineData("tricore", "tc-1-8", "TriCore/aurix")]
        [InlineData("PPC", "E200Z0", "PowerPC/e200")]
        [InlineData("PPC", "E200Z4D", "PowerPC/e200z3")]
        [InlineData("PPC", "E200Z760N3", "PowerPC/e200z7")]
        [InlineData("PPC", "E300C2", "PowerPC/e300")]
        [InlineData("PPC", "E300C1", "PowerPC/e300fpu")]
        [InlineData("PPC", "PPC440", "PowerPC/generic")]
        [InlineData("RH850", "G4MH", "RH850/rh850")]
        [InlineData("V850", "V850E", "RH850/rh850")]
        [InlineData("V850", "V850E2v3", "RH850/rh850")]
        [InlineData("ARC", "ARC_EM4", "ARC/arc_em")]
        [InlineData("ARC", "ARC_EV71", "ARC/arc_ev")]
        [InlineData("ARC", "ARC_HS38", "ARC/generic")]
        [InlineData("RISCV", "RISC-V32", "RISCV/rvi32")]
        [InlineData("RISCV", "RISC-V64", "RISCV/rvi64")]
        [InlineData("GTM", "GTM41X", "GTM/gtmv4")]
        [InlineData("ETPU", "ETPU2", "Etpu/etpu")]
        [InlineData("SUPERH", "SH2A", "SuperH/superh")]
        [InlineData("XC800", "XC800", "XC800/xc800")]
        [InlineData("PCP", "TCPCP", "PCP/pcp")]
        [InlineData("PCP", "TCPCP2", "PCP/pcp2")]
        public void every_core_has_a_built_in_layout(string Family, string Type, string Expected)
        {
            // The tricore and tc-1-8 row is written in lowercase and still expects TriCore/aurix,
            // so the lookup must accept lowercase family and type.
            string name = ArchitectureLayouts.Resource(Family, Type);
            Assert.Equal(Expected, name);

            // The path CpuWinStub.make_resource_path builds.
            string path = "CpuWin.LayoutFile.XML." + name.Replace('\\', '.').Replace('/', '.').Replace('-', '_') + ".xml";
            // The path above turns ARM/cortex_V8M into CpuWin.LayoutFile.XML.ARM.cortex_V8M.xml:
            // slashes and backslashes become dots and dashes become underscores.
            CpuWinLayout layout = new CpuWinLayoutReader().read_resource(path);

            // Assert.Single fails unless there is exactly one page, and that page must then have a
            // name and at least one item across its groups.
            Page page = Assert.Single(layout.Pages);
            Assert.False(string.IsNullOrEmpty(page.Name));
            Assert.NotEmpty(page.Groups.SelectMany(g => g.Items));
        }

        [Theory]
        [InlineData("C166", "C166", "(C166/C166)")]
        [InlineData("Z80", "Z80", "(Unknown/Z80)")]
        [InlineData("TRICORE", "TC-9", "(TRICORE/TC-9)")]
        public void an_unknown_core_is_unsupported(string Family, string Type, string Named)
        {
            // The message must carry family and type in parentheses; the rows expect C166 shown as
            // its family but Unknown shown in place of the Z80 family.
            var error = Assert.Throws<UnsupportedArchitectureException>(() => ArchitectureLayouts.Resource(Family, Type));
            Assert.Contains(Named, error.Message);
        }
    }
}
