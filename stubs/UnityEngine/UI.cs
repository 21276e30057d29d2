// Stand-in for the Unity engine: Canvas and CanvasRenderer (UnityEngine), Graphic and Image (UnityEngine.UI), records of what was set.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}

	public class CanvasRenderer : Component
	{
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}
	}

	public class Image : Graphic
	{
	}
}
