// Stand-in for the debugger's command service (UDENetLib.UI.Commands): asks the function server
// to open its code or memory window at an address.
using System;
using UDELib;

namespace UDENetLib.UI.Commands
{
    public class UDECommands : IDisposable
    {
        public enum CommandId
        {
            ShowCode,
            ShowMemory,
        }

        private IUdeTargSrv m_Target;

        internal UDECommands(IUdeTargSrv Target)
        {
            m_Target = Target;
        }

        public object Command(CommandId Id)
        {
            switch (Id)
            {
                case CommandId.ShowCode: return new ShowCodeCommand(m_Target);
                case CommandId.ShowMemory: return new ShowMemoryCommand(m_Target);
                default: return null;
            }
        }

        public void Dispose()
        {
            m_Target = null;
        }
    }

    public class ShowCodeCommand
    {
        private IUdeTargSrv m_Target;

        internal ShowCodeCommand(IUdeTargSrv Target)
        {
            m_Target = Target;
        }

        public void Execute(ulong Address)
        {
            m_Target.show_code(Address);
        }
    }

    public class ShowMemoryCommand
    {
        private IUdeTargSrv m_Target;

        internal ShowMemoryCommand(IUdeTargSrv Target)
        {
            m_Target = Target;
        }

        public void Execute(ulong Address)
        {
            m_Target.show_memory(Address);
        }
    }
}
