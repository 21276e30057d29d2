// Stand-in for the Unity engine: Gizmos, GL and GUI, immediate-mode drawing calls that draw nothing here (GUI.Label keeps the frame's labels as text).
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 _from, Vector3 _to)
		{
		}

		public static void DrawWireSphere(Vector3 _center, float _radius)
		{
		}

		public static void DrawWireCube(Vector3 _center, Vector3 _size)
		{
		}
	}

	public static class GL
	{
		public static bool invertCulling;

		public static void SetRevertBackfacing(bool _revertBackFaces)
		{
			invertCulling = _revertBackFaces;
		}
	}

	public static class GUI
	{
		public static readonly System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>();

		public static void Label(Rect _position, string _text)
		{
			labels.Add(_text);
		}
	}
}
