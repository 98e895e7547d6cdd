// Stand-in for the debugger's device: a simulated target behind the function server interface.
// Its register file keeps what was written to it; there is no core that runs code.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UDELib;
using UDENetLib.NetViewSrv;

namespace UDESimulator
{
    public class SimulatedTarget : IUdeTargSrv
    {
        private Dictionary<string, ulong> m_Registers = new Dictionary<string, ulong>();
        private ETargetState m_State = ETargetState.eHalted;

        public SimulatedTarget(string CoreName, string CoreType, string CoreFamily)
        {
            this.CoreName = CoreName;
            this.CoreType = CoreType;
            this.CoreFamily = CoreFamily;
        }

        public string CoreName { get; }
        public string CoreType { get; }
        public string CoreFamily { get; }

        public ETargetState State
        {
            get { return m_State; }
            set
            {
                if (m_State != value)
                {
                    m_State = value;
                    StateChanged?.Invoke(this, new TargetState.TargetStateChangedEventArgs(value));
                }
            }
        }

        public event EventHandler<TargetState.TargetStateChangedEventArgs> StateChanged;
        public event EventHandler<TargetState.TargetResetEventArgs> Reset;

        /// <summary>
        /// Sends the notice before the reset, then the one after it.
        /// </summary>
        public void reset()
        {
            Reset?.Invoke(this, new TargetState.TargetResetEventArgs(false));
            Reset?.Invoke(this, new TargetState.TargetResetEventArgs(true));
        }

        /// <summary>
        /// The low Width bits of the value last written, 0 before that; a register wider than 64
        /// bits can't be read.
        /// </summary>
        public ulong read_register(string Name, uint Width)
        {
            return (m_Registers.TryGetValue(Name, out ulong value) ? value : 0) & width_mask(Name, Width);
        }

        /// <summary>
        /// Writes the low Width bits of the register; the bits above keep their value.
        /// </summary>
        public void write_register(string Name, uint Width, ulong Value)
        {
            ulong mask = width_mask(Name, Width);
            m_Registers[Name] = (read_register(Name, 64) & ~mask) | (Value & mask);
        }

        private ulong width_mask(string Name, uint Width)
        {
            if (Width > 64)
            {
                throw new COMException("Register " + Name + " is wider than 64 bits");
            }
            return (Width == 64) ? ulong.MaxValue : (1UL << (int)Width) - 1UL;
        }

        /// <summary>
        /// The addresses at which the debugger was asked to open its code or memory window.
        /// </summary>
        public List<string> Requests { get; } = new List<string>();

        public void show_code(ulong Address)
        {
            request("Show code at 0x" + Address.ToString("X"));
        }

        public void show_memory(ulong Address)
        {
            request("Show memory at 0x" + Address.ToString("X"));
        }

        private void request(string Request)
        {
            Requests.Add(Request);
            Console.WriteLine(Request);
        }
    }
}
