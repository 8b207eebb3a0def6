// Engine stand-in: Random, a seedable xorshift128 generator.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;

		static Random() { InitState((int)DateTime.Now.Ticks); }

		public static void InitState(int seed)
		{
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// Inclusive of both 0 and 1.
		public static float value => (Next() & 0x7FFFFFu) / (float)0x7FFFFF;

		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive) return (int)(minInclusive + Next() % (uint)((long)maxExclusive - minInclusive));
			if (minInclusive > maxExclusive) return (int)(minInclusive - Next() % (uint)((long)minInclusive - maxExclusive));
			return minInclusive;
		}
	}
}
