// Stand-in for EasyFont (text mesh plug-in): a text keeping its text, character size, font size and colours; draws nothing.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	public string Text = "";
	public Vector2 Size = new Vector2(32f, 32f);
	public int FontSize = 32;
	public Color FontColorTop = Color.white;
	public Color FontColorBottom = Color.white;
	public Color OutlineColor = Color.black;
}
