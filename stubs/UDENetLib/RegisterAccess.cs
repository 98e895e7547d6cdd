// Stand-in for the debugger's register services (UDENetLib.NetViewSrv): the target's register
// access, the cache shared by a view's registers, and masked access to one field of a register.
using System;
using System.Collections.Generic;
using UDELib;

namespace UDENetLib.NetViewSrv
{
    /// <summary>
    /// The target's register service: reads and writes one named register of the function server.
    /// </summary>
    public class RegisterAccess : IDisposable
    {
        private IUdeTargSrv m_Target;

        internal RegisterAccess(IUdeTargSrv Target)
        {
            m_Target = Target;
        }

        internal ulong read(string Name, uint Width)
        {
            return m_Target.read_register(Name, Width);
        }

        internal void write(string Name, uint Width, ulong Value)
        {
            m_Target.write_register(Name, Width, Value);
        }

        public void Dispose()
        {
            m_Target = null;
        }
    }

    /// <summary>
    /// One register as last read from the target; shared by every field of it.
    /// </summary>
    public class CachedRegister
    {
        private RegisterAccess m_Access;

        internal CachedRegister(RegisterAccess Access, string Name, uint Width)
        {
            m_Access = Access;
            this.Name = Name;
            this.Width = Width;
        }

        internal string Name { get; }
        internal uint Width { get; }
        internal ulong Value { get; private set; }
        internal bool IsValid { get; private set; }

        /// <summary>
        /// Raised after every read, whether or not the target could read the register.
        /// </summary>
        internal event EventHandler Read;

        internal void read()
        {
            try
            {
                Value = m_Access.read(Name, Width);
                IsValid = true;
            }
            catch
            {
                IsValid = false;
            }
            Read?.Invoke(this, EventArgs.Empty);
        }

        internal void write(ulong NewValue)
        {
            m_Access.write(Name, Width, NewValue);
            Value = NewValue;
        }
    }

    public class CachedRegisterAccess : IDisposable
    {
        private RegisterAccess m_Access;
        private Dictionary<string, CachedRegister> m_Registers = new Dictionary<string, CachedRegister>();

        public CachedRegisterAccess(RegisterAccess Access)
        {
            m_Access = Access;
        }

        /// <summary>
        /// The register is read from the target when first asked for; later calls for the same
        /// name share it, whatever width they give.
        /// </summary>
        public CachedRegister create(string Name, uint Width)
        {
            if (!m_Registers.TryGetValue(Name, out CachedRegister register))
            {
                register = new CachedRegister(m_Access, Name, Width);
                m_Registers.Add(Name, register);
                register.read();
            }
            return register;
        }

        public void update()
        {
            foreach (CachedRegister register in m_Registers.Values)
            {
                register.read();
            }
        }

        public void Dispose()
        {
            m_Registers.Clear();
            m_Access = null;
        }
    }

    /// <summary>
    /// Which bits of a register a field covers. A plain mask covers the register's full width.
    /// </summary>
    public class RegisterMask
    {
        public RegisterMask()
        {
            initialize(false, 0, 0, ulong.MaxValue);
        }

        protected void initialize(bool IsMasked, uint Length, int Start, ulong Mask)
        {
            this.IsMasked = IsMasked;
            this.Length = Length;
            this.Start = Start;
            this.Mask = Mask;
        }

        internal bool IsMasked { get; private set; }
        /// <summary>
        /// 0 for a plain mask: the length is then the register's width.
        /// </summary>
        internal uint Length { get; private set; }
        internal int Start { get; private set; }
        internal ulong Mask { get; private set; }
    }

    /// <summary>
    /// One field of a cached register: (raw &amp; Mask) &gt;&gt; Start.
    /// </summary>
    public class MaskedRegisterAccess : IDisposable
    {
        private CachedRegister m_Register;
        private RegisterMask m_Mask;
        private ulong? m_LastRead;

        public static MaskedRegisterAccess create(CachedRegister Register, RegisterMask Mask)
        {
            return new MaskedRegisterAccess(Register, Mask);
        }

        private MaskedRegisterAccess(CachedRegister Register, RegisterMask Mask)
        {
            m_Register = Register;
            m_Mask = Mask;
            if (m_Register.IsValid)
            {
                m_LastRead = masked_field();
            }
            m_Register.Read += Register_Read;
        }

        public event EventHandler BeginUpdate;
        public event EventHandler TargetModified;
        public event EventHandler UserModified;
        public event EventHandler UpdateError;

        public uint Length => (m_Mask.Length == 0) ? m_Register.Width : m_Mask.Length;
        public bool IsMasked => m_Mask.IsMasked;

        /// <summary>
        /// A uint for fields of up to 32 bits, a ulong above. Setting it writes the register to
        /// the target with the bits outside the field kept; a signed value gives its two's
        /// complement bits.
        /// </summary>
        public object Value
        {
            get
            {
                ulong value = masked_field();
                return (Length <= 32) ? (object)(uint)value : value;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(Value));
                }
                ulong bits = (value is sbyte || value is short || value is int || value is long)
                    ? unchecked((ulong)Convert.ToInt64(value))
                    : Convert.ToUInt64(value);
                m_Register.write((m_Register.Value & ~m_Mask.Mask) | ((bits << m_Mask.Start) & m_Mask.Mask));
                UserModified?.Invoke(this, EventArgs.Empty);
            }
        }

        public void update()
        {
            m_Register.read();
        }

        private ulong masked_field()
        {
            return (m_Register.Value & m_Mask.Mask) >> m_Mask.Start;
        }

        private void Register_Read(object sender, EventArgs e)
        {
            BeginUpdate?.Invoke(this, EventArgs.Empty);
            if (!m_Register.IsValid)
            {
                UpdateError?.Invoke(this, EventArgs.Empty);
                return;
            }
            ulong value = masked_field();
            if (m_LastRead != value)
            {
                m_LastRead = value;
                TargetModified?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            if (m_Register != null)
            {
                m_Register.Read -= Register_Read;
                m_Register = null;
            }
        }
    }
}
