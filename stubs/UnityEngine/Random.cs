// Engine stand-in: UnityEngine.Random. The host may seed it for repeatable runs.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed) { generator = new System.Random(seed); }

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value { get { return (float)(generator.Next(0, 16777217) / 16777216.0); } }

		/// <summary>A float between min and max, both included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>An int from min up to but not including max; min when the range is empty.</summary>
		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			return min < max ? generator.Next(min, max) : max + 1 + generator.Next(0, min - max);
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 p;
				do
					p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (p.sqrMagnitude > 1f);
				return p;
			}
		}
	}
}
