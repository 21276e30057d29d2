// Stand-in for ex2D (2D sprite plug-in): a sprite renderer keeping its atlas, sprite index and colour; draws nothing.
using UnityEngine;

public class exSprite : MonoBehaviour
{
	public exAtlas atlas;
	public int index = -1;
	public Color color = Color.white;

	public void SetSprite(exAtlas _atlas, int _index, bool adaptSize = true)
	{
		atlas = _atlas;
		index = _index;
	}
}
