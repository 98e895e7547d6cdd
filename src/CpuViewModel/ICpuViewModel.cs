/*
 * A view model with a settable change state, UDEStorage load and store, and an update call.
 */
using UDENetLib.NetViewSrv;

namespace CpuWin.CpuViewModel
{
    public interface ICpuViewModel
    {
        EModelChangedState State { get; set; }
        void load(UDENetLib.Storage.UDEStorage Storage);
        void store(UDENetLib.Storage.UDEStorage Storage);

        void update();
    }
}
