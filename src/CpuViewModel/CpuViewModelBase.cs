using UDENetLib.NetViewSrv;

namespace CpuWin.CpuViewModel
{
    public enum ERegisterFormat
    {
        Default = 0,
        /// <summary>
        /// Aliases Default, so both names compare equal and switches may list only one.
        /// </summary>
        Hexadecimal = 0,
        Decimal = 1,
        UnsignedDecimal = 2,
        FloatingPoint = 3,
    }

    /// <summary>
    /// Drives the value colour in RegisterEntryStateConverter.
    /// </summary>
    public enum EModelChangedState
    {
        Unchanged,      // Unchanged from reload
        Modified,       // Model modified locally
        Changed,        // Model written into the target
        Error,          // Unable to read the register value
    }
}
