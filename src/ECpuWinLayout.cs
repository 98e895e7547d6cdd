/*
 * Lists the three layout choices: classic, hierarchical and tabular.
 */
using CpuWin.LayoutFile;

namespace CpuWin
{
    public enum ECpuWinLayout
    {
        Classic,
        Hierarchical,
        Tabular,
    }
}
