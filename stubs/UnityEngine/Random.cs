// Stand-in for the Unity engine: Random, a seedable source of random numbers, directions and rotations.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random generator = new System.Random();

		/// <summary>
		/// System.Random replaces Unity's generator, so a given seed yields different numbers than
		/// it would in Unity.
		/// </summary>
		public static void InitState(int _seed)
		{
			generator = new System.Random(_seed);
		}

		public static float value
		{
			get { return (float)generator.NextDouble(); }
		}

		public static float Range(float _min, float _max)
		{
			// Never returns _max, whereas Unity's float Range and value can.
			return _min + (_max - _min) * (float)generator.NextDouble();
		}

		public static int Range(int _min, int _max)
		{
			if (_min == _max)
			{
				return _min;
			}
			return _min < _max ? generator.Next(_min, _max) : generator.Next(_max + 1, _min + 1);
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
				{
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do
				{
					v = insideUnitSphere;
				}
				while (v.sqrMagnitude < 1E-04f);
				return v.normalized;
			}
		}

		public static Quaternion rotation
		{
			get
			{
				float u1 = value;
				float u2 = value * 2f * Mathf.PI;
				float u3 = value * 2f * Mathf.PI;
				float a = Mathf.Sqrt(1f - u1);
				float b = Mathf.Sqrt(u1);
				return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
			}
		}
	}
}
