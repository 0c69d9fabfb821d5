// Stands in for the engine: the random generator. The host seeds it (Random.seed), so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		static int				currentSeed = 0;
		static System.Random	generator   = new System.Random(0);

		public static int seed
		{
			get { return currentSeed; }
			set
			{
				currentSeed = value;
				generator = new System.Random(value);
			}
		}

		// 0..1
		public static float value { get { return (float)generator.NextDouble(); } }

		// min..max
		public static float Range(float min, float max)
		{
			return min + (float)generator.NextDouble() * (max - min);
		}
	}
}
