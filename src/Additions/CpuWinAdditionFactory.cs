using CpuWin.LayoutFile;

namespace CpuWin.Additions
{
    ///<summary>
    /// Factory for additional CpuWin pages
    ///</summary>
    public static class CpuWinAdditionFactory
    {
        ///<summary>
        /// Factory method to create an additional page for
        /// the given core
        ///</summary>
        public static CpuWinAddition create(CoreIdentifier Core)
        {
            CpuWinAddition addition = null;

            // Only the GTM family has an extra page; every other family yields null, so callers
            // must handle null.
            switch (ArchitectureLayouts.Family(Core.Family))
            {
                case ECoreFamily.GTM: addition = new CpuWinAdditionGTM(); break;
                case ECoreFamily.C166: break;
                case ECoreFamily.CORTEX: break;
                case ECoreFamily.ETPU: break;
                case ECoreFamily.PCP: break;
                default: break;
            }

            return addition;
        }
    }
}
