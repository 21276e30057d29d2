// Stand-in for the Unity engine: QualitySettings, the current quality level.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static int level = 3;

		public static int GetQualityLevel()
		{
			return level;
		}
	}
}
