// Engine stand-in: the engine types that several parts of the stand-in share. Each is completed in its own file.
namespace UnityEngine
{
	public partial class Texture : Object { }
	public partial class Texture2D : Texture { }
}
