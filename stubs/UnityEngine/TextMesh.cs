// Stand-in for the Unity engine: TextMesh (keeps its text and works out its size from it) and TextAnchor.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public class TextMesh : Component
	{
		public string text = "";
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public Color color = Color.white;
		public int fontSize;
		public float characterSize = 1f;

		internal Bounds LocalBounds()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Mathf.Max(longest, line.Length);
			}
			float lineHeight = characterSize * (fontSize > 0 ? fontSize : 10) * 0.1f;
			// Size is estimated from the character count, not from the font's glyphs as in Unity,
			// and fontSize 0 counts as 10.
			Vector2 size = new Vector2(longest * lineHeight * 0.5f, lines.Length * lineHeight);
			int column = (int)anchor % 3;
			int row = (int)anchor / 3;
			Vector3 center = new Vector3((1 - column) * size.x * 0.5f, (row - 1) * size.y * 0.5f, 0f);
			return new Bounds(center, new Vector3(size.x, size.y, 0f));
		}
	}
}
