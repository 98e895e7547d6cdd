// Stand-in for the debugger's function server interface (UDELib.IUdeTargSrv): only what the other
// stand-ins call to reach the target: its core, its state, its registers and its windows.
using System;
using UDENetLib.NetViewSrv;

namespace UDELib
{
    public interface IUdeTargSrv
    {
        string CoreName { get; }
        string CoreType { get; }
        string CoreFamily { get; }

        ETargetState State { get; }
        event EventHandler<TargetState.TargetStateChangedEventArgs> StateChanged;
        event EventHandler<TargetState.TargetResetEventArgs> Reset;

        /// <summary>
        /// Throws when the target cannot read the register.
        /// </summary>
        ulong read_register(string Name, uint Width);
        void write_register(string Name, uint Width, ulong Value);

        void show_code(ulong Address);
        void show_memory(ulong Address);
    }
}
