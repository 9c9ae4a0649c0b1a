/*
 * Holds the package's version string in a public static field.
 */
namespace Quarivio {
	public class LightmapMagicVersion  {
		static public string version = "1.2.1";
	}
}
