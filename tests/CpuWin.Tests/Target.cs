using CpuWin.Layouts;
using UDENetLib.NetViewSrv;
using UDENetLib.NetViewSrv.CoreServices;
using UDESimulator;

namespace CpuWin.Tests
{
    /// <summary>
    /// A simulated target and the register cache over it, joined as CpuWinStub joins them.
    /// </summary>
    public class Target
    {
        public SimulatedTarget Device { get; } = new SimulatedTarget("Core0", "TC-1-8", "TRICORE");
        public CachedRegisterAccess Cache { get; }
        public static CRegisterEnumerations NoEnumerations { get; } = new CRegisterEnumerations(null);

        public Target()
        {
            Cache = new CachedRegisterAccess((RegisterAccess)new UDECoreServices(Device).Service(UDECoreService.eRegister));
        }
    }
}
