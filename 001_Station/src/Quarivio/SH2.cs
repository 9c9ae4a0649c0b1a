/*
 * Stores the 27 coefficients of a Unity SphericalHarmonicsL2 as separate serializable floats and
 * converts in both directions. Field dXY holds the value at indexer [X, Y], where X is the color
 * channel 0 to 2 and Y the coefficient 0 to 8; for example d14 is channel 1, coefficient 4.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Rendering;


namespace Quarivio {
	[System.Serializable]
	public class SH2 {

		public float d00;public float d01;public float d02;public float d03;public float d04;public float d05;public float d06;public float d07;public float d08;
		public float d10;public float d11;public float d12;public float d13;public float d14;public float d15;public float d16;public float d17;public float d18;
		public float d20;public float d21;public float d22;public float d23;public float d24;public float d25;public float d26;public float d27;public float d28;
		
		/// <summary>
		/// Copies every field into a new instance, since SH2 is a class and plain assignment would
		/// share one object.
		/// </summary>
		public SH2 Duplicate() {
			return new SH2(){d00 = d00,d01 = d01,d02 = d02,d03 = d03,d04 = d04,d05 = d05,d06 = d06,d07 = d07,d08 = d08,d10 = d10,d11 = d11,d12 = d12,d13 = d13,d14 = d14,d15 = d15,d16 = d16,d17 = d17,d18 = d18,d20 = d20,d21 = d21,d22 = d22,d23 = d23,d24 = d24,d25 = d25,d26 = d26,d27 = d27,d28 = d28};
		}
		
		/// <summary>
		/// Fills a new struct through its [channel, coefficient] indexer; converting back with
		/// FromSphericalHarmonicsL2 reproduces the same 27 values.
		/// </summary>
		public SphericalHarmonicsL2 ToSphericalHarmonicsL2() {
			return new SphericalHarmonicsL2(){
				[0, 0] = d00, [0, 1] = d01, [0, 2] = d02, [0, 3] = d03, [0, 4] = d04, [0, 5] = d05, [0, 6] = d06, [0, 7] = d07, [0, 8] = d08,
				[1, 0] = d10, [1, 1] = d11, [1, 2] = d12, [1, 3] = d13, [1, 4] = d14, [1, 5] = d15, [1, 6] = d16, [1, 7] = d17, [1, 8] = d18,
				[2, 0] = d20, [2, 1] = d21, [2, 2] = d22, [2, 3] = d23, [2, 4] = d24, [2, 5] = d25, [2, 6] = d26, [2, 7] = d27, [2, 8] = d28
			};
		}
		/// <summary>
		/// Overwrites all 27 fields from the struct, the inverse of ToSphericalHarmonicsL2.
		/// </summary>
		public void FromSphericalHarmonicsL2(SphericalHarmonicsL2 sa)
		{
			d00 = sa[0, 0]; 	d01 = sa[0, 1]; 	d02 = sa[0, 2]; 	d03 = sa[0, 3]; 	d04 = sa[0, 4]; 	d05 = sa[0, 5]; 	d06 = sa[0, 6]; 	d07 = sa[0, 7]; 	d08 = sa[0, 8];
			d10 = sa[1, 0]; 	d11 = sa[1, 1]; 	d12 = sa[1, 2]; 	d13 = sa[1, 3]; 	d14 = sa[1, 4]; 	d15 = sa[1, 5]; 	d16 = sa[1, 6]; 	d17 = sa[1, 7]; 	d18 = sa[1, 8];
			d20 = sa[2, 0]; 	d21 = sa[2, 1]; 	d22 = sa[2, 2]; 	d23 = sa[2, 3]; 	d24 = sa[2, 4]; 	d25 = sa[2, 5]; 	d26 = sa[2, 6]; 	d27 = sa[2, 7]; 	d28 = sa[2, 8];
		}
	}
}
