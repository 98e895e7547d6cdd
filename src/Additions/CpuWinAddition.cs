/*
 * A titled, disposable extra page with a settable register cache, change notification and an
 * update call.
 */
using System.ComponentModel;

namespace CpuWin.Additions
{
    public interface CpuWinAddition : INotifyPropertyChanged, System.IDisposable
    {
        string Title { get; }
        UDENetLib.NetViewSrv.CachedRegisterAccess RegisterCache { get; set; }

        void update();
    }
}
