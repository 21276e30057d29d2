/*
 * The base for pop-ups. Each one registers with TRN2PopUpManager in Awake and runs a three-state
 * FSM. The manager decides when it is shown and starts it in stateIn, which moves to stateIdle on
 * its first Execute. The idle state calls the overridable enter and exit hooks, and entering
 * stateOut closes the pop-up. Close unregisters it so the manager can show the next one, then
 * fires onPopUpDismissed and destroys the object, and the closed flag makes this happen only once.
 */
global using OnPopUpDismissed = TRN2PopUp.OnPopUpDismissed;

using UnityEngine;

public class TRN2PopUp : MonoBehaviour
{
	public delegate void OnPopUpDismissed();

	public class PopUpState : FSM.State
	{
		protected TRN2PopUp popUp;

		public PopUpState(TRN2PopUp _popUp)
		{
			popUp = _popUp;
		}
	}

	public class StateIn : PopUpState
	{
		public StateIn(TRN2PopUp _popUp) : base(_popUp)
		{
		}

		public override void Execute()
		{
			ChangeState(popUp.stateIdle);
		}
	}

	public class StateIdle : PopUpState
	{
		public StateIdle(TRN2PopUp _popUp) : base(_popUp)
		{
		}

		public override void Enter()
		{
			popUp.OnEnterIdleState();
		}

		public override void Exit()
		{
			popUp.OnExitIdleState();
		}
	}

	public class StateOut : PopUpState
	{
		public StateOut(TRN2PopUp _popUp) : base(_popUp)
		{
		}

		public override void Enter()
		{
			popUp.Close();
		}
	}

	/// <summary>
	/// The manager shows higher priorities over lower ones, and a pop-up below the current top
	/// waits.
	/// </summary>
	public int priority;
	[HideInInspector]
	public OnPopUpDismissed onPopUpDismissed;
	[HideInInspector]
	public FSM fsm;
	[HideInInspector]
	public FSM.State stateIn;
	[HideInInspector]
	public FSM.State stateIdle;
	[HideInInspector]
	public FSM.State stateOut;

	private bool closed;

	protected virtual void Awake()
	{
		fsm = gameObject.AddComponent<FSM>();
		stateIn = new StateIn(this);
		stateIdle = new StateIdle(this);
		stateOut = new StateOut(this);
		TRN2PopUpManager.Instance.Instantiated(this);
	}

	protected virtual void OnDestroy()
	{
		// This checks Instantiated first, because Instance would create a new manager during
		// shutdown.
		if (TRN2PopUpManager.Instantiated())
			TRN2PopUpManager.Instance.Removed(this);
	}

	public virtual void OnEnterIdleState()
	{
	}

	public virtual void OnExitIdleState()
	{
	}

	private void Close()
	{
		if (closed)
			return;
		closed = true;
		// Unregistering before Destroy lets the manager bring up the next waiting pop-up right
		// away.
		TRN2PopUpManager.Instance.Removed(this);
		if (onPopUpDismissed != null)
			onPopUpDismissed();
		Destroy(gameObject);
	}
}
