// Stand-in for the engine's UnityEngine.Random: one deterministic generator (xorshift128) that
// Random.seed resets, so the same seed gives the same sequence, as a level's seed expects.
namespace UnityEngine
{
	public static class Random
	{
		private static uint s0, s1, s2, s3;
		private static int currentSeed;

		static Random() { seed = 0; }

		public static int seed
		{
			get { return currentSeed; }
			set
			{
				currentSeed = value;
				s0 = (uint)value;
				s1 = s0 * 1812433253u + 1u;
				s2 = s1 * 1812433253u + 1u;
				s3 = s2 * 1812433253u + 1u;
				if ((s0 | s1 | s2 | s3) == 0) s3 = 1u;
			}
		}

		private static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }

		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>An int in [min, max): max is excluded, and min comes back when the range is empty.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return min + (int)(Next() % (uint)(max - min));
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = value * Mathf.PI * 2f;
				float radius = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
				{
					v = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
				}
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}
}
