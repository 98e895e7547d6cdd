namespace CpuWin.Layouts.Hierarchical
{
    ///<summary>
    /// Enumeration for hierarchical level to get the correct
    /// UI template. 
    ///</summary>
    enum EHierarchicalLevel
    {
        /// <summary>
        /// Order matches nesting depth: page, then register, then flag.
        /// </summary>
        EPageLevel,
        ERegisterLevel,
        EFlagLevel,
    }
}
