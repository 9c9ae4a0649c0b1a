// Engine stand-in: UnityEngine.Rendering.SphericalHarmonicsL2 (3 colour channels × 9 coefficients, with + and scaling).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine.Rendering
{
	/// <summary>
	/// This stub has only indexing, addition, scaling and equality; Unity's type also clears, adds
	/// ambient and directional light, and evaluates directions.
	/// </summary>
	public struct SphericalHarmonicsL2
	{
		[InlineArray(27)]
		struct Coefficients
		{
			float first;
		}

		Coefficients values;

		/// <summary>rgb: 0..2 (red, green, blue); coefficient: 0..8.</summary>
		public float this[int rgb, int coefficient]
		{
			get { return values[Index(rgb, coefficient)]; }
			set { values[Index(rgb, coefficient)] = value; }
		}

		static int Index(int rgb, int coefficient)
		{
			if (rgb < 0 || rgb > 2 || coefficient < 0 || coefficient > 8)
				throw new IndexOutOfRangeException("Invalid index " + rgb + ", " + coefficient + ".");
			return rgb * 9 + coefficient;
		}

		public static SphericalHarmonicsL2 operator +(SphericalHarmonicsL2 a, SphericalHarmonicsL2 b)
		{
			SphericalHarmonicsL2 sum = a;
			for (int i = 0; i < 27; i++)
				sum.values[i] += b.values[i];
			return sum;
		}

		public static SphericalHarmonicsL2 operator *(SphericalHarmonicsL2 a, float f)
		{
			SphericalHarmonicsL2 scaled = a;
			for (int i = 0; i < 27; i++)
				scaled.values[i] *= f;
			return scaled;
		}

		public static SphericalHarmonicsL2 operator *(float f, SphericalHarmonicsL2 a) { return a * f; }

		public static bool operator ==(SphericalHarmonicsL2 a, SphericalHarmonicsL2 b)
		{
			for (int i = 0; i < 27; i++)
				if (a.values[i] != b.values[i])
					return false;
			return true;
		}

		public static bool operator !=(SphericalHarmonicsL2 a, SphericalHarmonicsL2 b) { return !(a == b); }

		public override bool Equals(object other) { return other is SphericalHarmonicsL2 sh && this == sh; }

		public override int GetHashCode()
		{
			HashCode hash = new HashCode();
			for (int i = 0; i < 27; i++)
				hash.Add(values[i]);
			return hash.ToHashCode();
		}
	}
}
