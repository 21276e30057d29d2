/*
 * Minimal state machine component. ChangeState exits the old state, binds the new one to this
 * machine and enters it, and Update runs the current state's Execute each frame; a null state
 * leaves the machine idle.
 */
using UnityEngine;

public class FSM : MonoBehaviour
{
	[System.Serializable]
	public class State
	{
		private FSM fsm;

		public virtual void Enter()
		{
		}

		public virtual void Execute()
		{
		}

		public virtual void Exit()
		{
		}

		/// <summary>
		/// Works only after SetFSM has bound the state, which FSM.ChangeState does.
		/// </summary>
		protected void ChangeState(State _state)
		{
			fsm.ChangeState(_state);
		}

		internal void SetFSM(FSM _fsm)
		{
			fsm = _fsm;
		}
	}

	private State currentState;

	public void ChangeState(State _state)
	{
		if (currentState != null)
			currentState.Exit();
		currentState = _state;
		if (currentState != null)
		{
			currentState.SetFSM(this);
			currentState.Enter();
		}
	}

	public State GetCurrentState()
	{
		return currentState;
	}

	void Update()
	{
		if (currentState != null)
			currentState.Execute();
	}
}
