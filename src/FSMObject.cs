using System;
using System.Collections.Generic;

namespace DALTETEC.Core
{
	/// <summary>
	/// A state machine kept by value in its owner's field: each state has enter, exec and exit
	/// callbacks, given the time of timeSource. It works from its default value.
	/// </summary>
	public struct FSMObject<TOwner, TState>
	{
		private class StateCallbacks
		{
			public Action<TOwner, float> Enter, Exec, Exit;
		}

		public TimeSource timeSource;

		private Dictionary<TState, StateCallbacks> m_kStates;
		private TState m_eState;
		private bool m_bHasState;

		public void AddState(TState eState, Action<TOwner, float> pEnter, Action<TOwner, float> pExec, Action<TOwner, float> pExit)
		{
			if (m_kStates == null)
				m_kStates = new Dictionary<TState, StateCallbacks>();
			m_kStates[eState] = new StateCallbacks { Enter = pEnter, Exec = pExec, Exit = pExit };
		}

		/// <summary>
		/// Setting it runs the old state's exit, then the new state's enter, even for the same state.
		/// </summary>
		public TState State
		{
			get { return m_eState; }
			set
			{
				StateCallbacks pOld = m_bHasState ? Get(m_eState) : null;
				if (pOld != null)
					pOld.Exit(default(TOwner), timeSource.TotalTime);
				m_eState = value;
				m_bHasState = true;
				StateCallbacks pNew = Get(value);
				if (pNew != null)
					pNew.Enter(default(TOwner), timeSource.TotalTime);
			}
		}

		public void Update()
		{
			StateCallbacks pCurrent = m_bHasState ? Get(m_eState) : null;
			if (pCurrent != null)
				pCurrent.Exec(default(TOwner), timeSource.TotalTime);
		}

		StateCallbacks Get(TState eState)
		{
			StateCallbacks pCallbacks = null;
			if (m_kStates != null)
				m_kStates.TryGetValue(eState, out pCallbacks);
			return pCallbacks;
		}
	}
}
