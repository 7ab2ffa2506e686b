/*
 * A System.Random subclass that produces MT19937 output. The constructor fills the 624-word state
 * from the seed array. NextUInt32 regenerates the whole state once every 624 draws and tempers one
 * word per call. Sample scales that word into [0, 1), and NextDouble and Next(min, max) use it.
 */
using System;

namespace DalmeLio.Unity.NPack
{
	/// <summary>
	/// MT19937, seeded by an array as the algorithm's reference init_by_array does.
	/// Next(min, max) and NextDouble draw from it through Sample.
	/// </summary>
	public class MersenneTwister : Random
	{
		const int N = 624;
		const int M = 397;
		const uint MATRIX_A = 0x9908b0df;
		const uint UPPER_MASK = 0x80000000;
		const uint LOWER_MASK = 0x7fffffff;

		readonly uint[] _mt = new uint[N];
		int _mti;

		public MersenneTwister(int[] seed)
		{
			// Init leaves _mti at N, so the first NextUInt32 call regenerates the state before any
			// output.
			Init(19650218);
			int i = 1;
			int j = 0;
			// Runs max(N, seed.Length) steps, cycling through the seed; an empty array fails at
			// seed[0].
			for (var k = Math.Max(N, seed.Length); k > 0; k--)
			{
				_mt[i] = (_mt[i] ^ ((_mt[i - 1] ^ (_mt[i - 1] >> 30)) * 1664525)) + (uint)seed[j] + (uint)j;
				i++;
				j++;
				if (i >= N)
				{
					_mt[0] = _mt[N - 1];
					i = 1;
				}
				if (j >= seed.Length) j = 0;
			}
			for (var k = N - 1; k > 0; k--)
			{
				_mt[i] = (_mt[i] ^ ((_mt[i - 1] ^ (_mt[i - 1] >> 30)) * 1566083941)) - (uint)i;
				i++;
				if (i >= N)
				{
					_mt[0] = _mt[N - 1];
					i = 1;
				}
			}
			// Sets the top bit, so the state is never all zero.
			_mt[0] = 0x80000000;
		}

		void Init(uint s)
		{
			_mt[0] = s;
			for (_mti = 1; _mti < N; _mti++)
				_mt[_mti] = 1812433253 * (_mt[_mti - 1] ^ (_mt[_mti - 1] >> 30)) + (uint)_mti;
		}

		/// <summary>
		/// The next 32-bit output of the generator.
		/// </summary>
		uint NextUInt32()
		{
			uint y;
			if (_mti >= N)
			{
				int kk;
				// The first 227 words mix with word kk + M; the rest wrap to kk + M - N.
				for (kk = 0; kk < N - M; kk++)
				{
					y = (_mt[kk] & UPPER_MASK) | (_mt[kk + 1] & LOWER_MASK);
					_mt[kk] = _mt[kk + M] ^ (y >> 1) ^ ((y & 1) * MATRIX_A);
				}
				for (; kk < N - 1; kk++)
				{
					y = (_mt[kk] & UPPER_MASK) | (_mt[kk + 1] & LOWER_MASK);
					_mt[kk] = _mt[kk + (M - N)] ^ (y >> 1) ^ ((y & 1) * MATRIX_A);
				}
				y = (_mt[N - 1] & UPPER_MASK) | (_mt[0] & LOWER_MASK);
				_mt[N - 1] = _mt[M - 1] ^ (y >> 1) ^ ((y & 1) * MATRIX_A);
				_mti = 0;
			}

			y = _mt[_mti++];
			y ^= y >> 11;
			y ^= (y << 7) & 0x9d2c5680;
			y ^= (y << 15) & 0xefc60000;
			y ^= y >> 18;
			return y;
		}

		protected override double Sample()
		{
			// Divides by 2^32, so the largest output 4294967295 still gives less than 1.
			return NextUInt32() * (1.0 / 4294967296.0);
		}

		public override double NextDouble()
		{
			return Sample();
		}

		public override int Next(int minValue, int maxValue)
		{
			// The width is taken in long, so Next(int.MinValue, int.MaxValue) does not overflow;
			// the result stays below maxValue.
			return minValue + (int)(Sample() * ((long)maxValue - minValue));
		}
	}
}
