// Engine stand-in: UnityEngine.Renderer, SpriteRenderer and MeshFilter (materials, per-renderer copies, bounds and lightmap values kept; nothing drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Renderer
	{
		Material[] slots = new Material[0];
		[EngineState] HashSet<Material> instances;

		public bool enabled = true;
		public int lightmapIndex = -1;
		public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);

		/// <summary>The slot's material, first replaced by this renderer's own copy unless it already is one.</summary>
		Material Instance(int slot)
		{
			Material shared = slots[slot];
			if (shared == null)
				return null;
			if (instances == null)
				instances = new HashSet<Material>(ReferenceEqualityComparer.Instance);
			if (!instances.Contains(shared))
			{
				Material copy = (Material)shared.CloneAsset();
				copy.name = shared.name + " (Instance)";
				instances.Add(copy);
				slots[slot] = copy;
			}
			return slots[slot];
		}

		public Material sharedMaterial
		{
			get { return slots.Length > 0 ? slots[0] : null; }
			set
			{
				if (slots.Length == 0)
					slots = new Material[1];
				slots[0] = value;
			}
		}

		/// <summary>This renderer's own copy of its first material (made on first access, as in the engine).</summary>
		public Material material
		{
			get { return slots.Length > 0 ? Instance(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])slots.Clone(); }
			set { slots = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		/// <summary>This renderer's own copies of all its materials.</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < slots.Length; i++)
					Instance(i);
				return (Material[])slots.Clone();
			}
			set { sharedMaterials = value; }
		}

		/// <summary>A unit box at the object's position, scaled and rotated with it (no mesh shape is known).</summary>
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 half = t.lossyScale * 0.5f;
				Vector3 x = t.rotation * new Vector3(half.x, 0f, 0f);
				Vector3 y = t.rotation * new Vector3(0f, half.y, 0f);
				Vector3 z = t.rotation * new Vector3(0f, 0f, half.z);
				Bounds b = new Bounds(t.position, Vector3.zero);
				b.extents = new Vector3(
					Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x),
					Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y),
					Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
				return b;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public partial class MeshFilter
	{
		public Mesh mesh;
	}
}
