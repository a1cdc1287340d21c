/*
 * Three IState implementations ignore their input and return fixed numbers: TerminalState gives 1
 * from Update and 0 from GetState, while RunningState and WaitingState give the reverse pair; each
 * constructor calls NoOpStubs.Warmup.
 */
using System.Runtime.CompilerServices;
using com.talrerex.HurricaneXOL.GameLogic;
using Game.Bootstrap;

namespace ActiveStates
{
    internal class TerminalState : IState
    {
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Update(object context)
        {
            // The context argument is never read, so any value, null included, yields the same
            // result.
            return 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetState()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TerminalState()
        {
            // Warmup runs on every construction, not once per class.
            NoOpStubs.Warmup();
        }

        #endregion
    }
}

namespace StandbyStates
{
    internal class RunningState : IState
    {
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Update(object context)
        {
            // Same body as WaitingState.Update; the two classes differ only in namespace and name.
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetState()
        {
            return 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RunningState()
        {
            NoOpStubs.Warmup();
        }

        #endregion
    }
}

namespace PausedStates
{
    internal class WaitingState : IState
    {
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Update(object context)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetState()
        {
            return 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WaitingState()
        {
            NoOpStubs.Warmup();
        }

        #endregion
    }
}
