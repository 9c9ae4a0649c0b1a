// Engine stand-in: GameObject.CreatePrimitive, an object with a MeshFilter, a MeshRenderer and the matching collider.
namespace UnityEngine
{
	/// <summary>The solid primitives (the flat Plane and Quad would need mesh data for their colliders).</summary>
	public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3 }

	public sealed partial class GameObject
	{
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			switch (type)
			{
				case PrimitiveType.Sphere:
					go.AddComponent<SphereCollider>();
					break;
				case PrimitiveType.Cube:
					go.AddComponent<BoxCollider>();
					break;
				default:
					go.AddComponent<CapsuleCollider>();
					break;
			}
			return go;
		}
	}
}
