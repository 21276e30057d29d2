/*
 * Shows one career tier at a time, stepped by left and right arrows, and re-raises item clicks
 * from every tier node together with that node's tier. Which node is visible depends on the save's
 * tier progression, so Blackboard.Instance and its save must be ready before SetTier.
 */
using UnityEngine;

public class CareerMap : MonoBehaviour
{
	public delegate void OnTierChanged(int _tier);
	public event OnTierChanged onTierChanged;

	public delegate void OnItemClicked(int _tier, Blackboard.ScenarioType _category, TierNode.ItemType _type, Transform _transform);
	public event OnItemClicked onItemClicked;

	public TierNode[] tierNodes;
	public AudioClip unlockedCharacter;
	public BoundingBoxButton leftButton;
	public BoundingBoxButton rightButton;

	private int currentTier;

	void Awake()
	{
		foreach(TierNode _tierNode in tierNodes)
		{
			// Each delegate captures its own copy of the node, so a click reports the tier of the
			// node that was clicked.
			TierNode _node = _tierNode;
			_node.onItemClicked += delegate(Blackboard.ScenarioType _category, TierNode.ItemType _type, Transform _transform)
			{
				if(onItemClicked != null)
					onItemClicked(_node.tier, _category, _type, _transform);
			};
		}

		leftButton.onTouch += OnLeftClicked;
		rightButton.onTouch += OnRightClicked;
	}

	public void SetTier(int _tier, bool _animate)
	{
		// Out-of-range tiers are clamped, so 5 with three nodes gives 2, which also hides the
		// right arrow.
		currentTier = Mathf.Clamp(_tier, 0, tierNodes.Length - 1);

		for(int i = 0; i < tierNodes.Length; i++)
		{
			// A locked current tier leaves every node hidden, while the arrows still follow the
			// index.
			bool _show = i == currentTier && !Blackboard.Instance.saveGame.careerProgression.GetTierProgression(i).locked;
			tierNodes[i].gameObject.SetActive(_show);
		}

		leftButton.gameObject.SetActive(currentTier > 0);
		rightButton.gameObject.SetActive(currentTier < tierNodes.Length - 1);

		if(_animate)
		{
			Transform _nodeTransform = tierNodes[currentTier].transform;
			_nodeTransform.localScale = Vector3.zero;
			Go.to(_nodeTransform, 0.25f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.QuadOut));
		}

		// The event is raised on every call, even when clamping leaves the tier unchanged.
		if(onTierChanged != null)
			onTierChanged(currentTier);
	}

	private void OnLeftClicked(BoundingBoxButton _button)
	{
		SetTier(currentTier - 1, true);
	}

	private void OnRightClicked(BoundingBoxButton _button)
	{
		SetTier(currentTier + 1, true);
	}
}
