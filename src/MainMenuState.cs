/*
 * Base for main menu sub-states. Init hides the state's options and node. Enter loads the options
 * into the owner's bottom bar, subscribes to the bar and back button and shows the node. Exit
 * unsubscribes, clears the bar and hides the node. By default, back returns to the owner's main
 * menu state.
 */
using UnityEngine;

[System.Serializable]
public class MainMenuState : FSM.State
{
	public Transform[] options;
	public GameObject node;

	protected MenuState2 owner;

	public virtual void Init(MenuState2 _owner)
	{
		owner = _owner;

		if(options != null)
		{
			foreach(Transform _option in options)
			{
				_option.gameObject.SetActive(false);
			}
		}

		if(node != null)
			node.SetActive(false);
	}

	public override void Enter()
	{
		owner.bottomBar.SetItems(options != null ? options : new Transform[0]);
		owner.bottomBar.onOptionClicked += OnOptionClicked;

		owner.backButton.gameObject.SetActive(true);
		owner.backButton.onTouch += OnBackClicked;

		if(node != null)
			node.SetActive(true);
	}

	public override void Exit()
	{
		owner.bottomBar.onOptionClicked -= OnOptionClicked;
		owner.backButton.onTouch -= OnBackClicked;

		owner.bottomBar.Clear();

		if(node != null)
			node.SetActive(false);
	}

	public virtual void OnOptionClicked(int _idx, Transform _option)
	{
	}

	public virtual void OnBackClicked(BoundingBoxButton _button)
	{
		ChangeState(owner.stateMainMenu);
	}

	/// <summary>
	/// Static wrappers that let subclasses, which are not MonoBehaviours, call Instantiate and
	/// Destroy unqualified.
	/// </summary>
	protected static Object Instantiate(Object _original)
	{
		return Object.Instantiate(_original);
	}

	protected static void Destroy(Object _object)
	{
		Object.Destroy(_object);
	}
}
