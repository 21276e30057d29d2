// Stand-in for the Unity engine: Screen, the size of the display (set by the host with SetResolution).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 960;

		public static int height { get; private set; } = 640;

		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int _width, int _height, bool _fullScreen)
		{
			width = _width;
			height = _height;
			fullScreen = _fullScreen;
		}
	}
}
