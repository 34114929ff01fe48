// Stand-in for Unity's Random: one seeded generator (engine stand-in, see README).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random(0);

		public static void InitState(int seed) => generator = new System.Random(seed);

		public static float value => (float)generator.NextDouble();

		// max excluded; equal bounds give min; reversed bounds are swapped.
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			return minInclusive < maxExclusive ? generator.Next(minInclusive, maxExclusive) : generator.Next(maxExclusive, minInclusive);
		}

		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
	}
}
