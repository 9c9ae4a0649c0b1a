// Engine stand-in: engine types that several parts of the stand-in name. Each is completed in its own file.
namespace UnityEngine
{
	public partial class Texture : Object { }
	public partial class Texture2D : Texture { }
	public partial class Cubemap : Texture { }
	public partial class Sprite : Object { }
	public partial class Material : Object { }
	public partial class Shader : Object { }
	public partial class Font : Object { }
	public partial class Mesh : Object { }
	public partial class Camera : Behaviour { }
	public partial class Light : Behaviour { }
	public partial class ReflectionProbe : Behaviour { }
	public partial class Renderer : Component { }
	public partial class MeshRenderer : Renderer { }
	public partial class MeshFilter : Component { }
	public partial class RectTransform : Transform { }
	public partial class Collider : Component { }
	public partial class BoxCollider : Collider { }
	public partial class SphereCollider : Collider { }
	public partial class CapsuleCollider : Collider { }
}
