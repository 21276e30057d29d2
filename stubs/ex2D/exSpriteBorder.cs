// Stand-in for ex2D (2D sprite plug-in): a nine-sliced border sprite keeping its width, height and colour; draws nothing.
using UnityEngine;

public class exSpriteBorder : MonoBehaviour
{
	public float width = 100f;
	public float height = 100f;
	public Color color = Color.white;
}
