// Stand-in for the Unity engine: TransparencySortMode, how a camera sorts transparent objects.
namespace UnityEngine
{
	public enum TransparencySortMode
	{
		Default,
		Perspective,
		/// <summary>
		/// Unity also defines CustomAxis.
		/// </summary>
		Orthographic
	}
}
