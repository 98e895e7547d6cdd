// Stand-in for the debugger's target services (UDENetLib.NetViewSrv): the target's core, its run
// state and its reset notices, each handed to a view for its function server.
using System;
using UDELib;

namespace UDENetLib.NetViewSrv
{
    public enum ETargetState
    {
        eHalted,
        eRunning,
    }

    public class CoreInfo : IDisposable
    {
        internal CoreInfo(IUdeTargSrv Target)
        {
            Name = Target.CoreName;
            Type = Target.CoreType;
            Family = Target.CoreFamily;
        }

        public string Name { get; }
        public string Type { get; }
        public string Family { get; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Passes on the target's state changes and reset notices until it is disposed.
    /// </summary>
    public class TargetState : IDisposable
    {
        public class TargetStateChangedEventArgs : EventArgs
        {
            public TargetStateChangedEventArgs(ETargetState NewState)
            {
                this.NewState = NewState;
            }
            public ETargetState NewState { get; }
        }

        public class TargetResetEventArgs : EventArgs
        {
            public TargetResetEventArgs(bool AfterReset)
            {
                this.AfterReset = AfterReset;
            }
            public bool AfterReset { get; }
        }

        private IUdeTargSrv m_Target;

        internal TargetState(IUdeTargSrv Target)
        {
            m_Target = Target;
            m_Target.StateChanged += Target_StateChanged;
            m_Target.Reset += Target_Reset;
        }

        public ETargetState State => m_Target.State;

        public event EventHandler<TargetStateChangedEventArgs> TargetStateChanged;
        public event EventHandler<TargetResetEventArgs> TargetReset;

        private void Target_StateChanged(object sender, TargetStateChangedEventArgs e)
        {
            TargetStateChanged?.Invoke(this, e);
        }

        private void Target_Reset(object sender, TargetResetEventArgs e)
        {
            TargetReset?.Invoke(this, e);
        }

        public void Dispose()
        {
            if (m_Target != null)
            {
                m_Target.StateChanged -= Target_StateChanged;
                m_Target.Reset -= Target_Reset;
            }
        }
    }
}
