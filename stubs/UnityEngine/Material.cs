// Engine stand-in: UnityEngine.Material, Shader and ProceduralMaterial (shader name, named colours/floats/textures, keywords, render queue kept; nothing drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		static Shader() { EngineHost.OnReset(() => found.Clear()); }

		/// <summary>The shader of that name; the same object each time for the same name (no shader is ever missing).</summary>
		public static Shader Find(string name)
		{
			Shader shader;
			// Unity's Shader.Find returns null for a name no shader has, but this stub makes a new
			// Shader for any name and caches it under that name.
			if (!found.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				found[name] = shader;
			}
			return shader;
		}
	}

	public partial class Material
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		HashSet<string> keywords = new HashSet<string>();

		public Shader shader;
		public int renderQueue = 2000;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			CopyFrom(source);
			name = source.name;
		}

		void CopyFrom(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			keywords = new HashSet<string>(source.keywords);
		}

		internal override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy.CopyFrom(this);
			return copy;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		/// <summary>No shader declares properties here: a property exists once a value has been set under its name.</summary>
		public bool HasProperty(string name)
		{
			return colors.ContainsKey(name) || floats.ContainsKey(name) || textures.ContainsKey(name);
		}

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : default(Color); }

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }

		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }

		public void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
	}

	/// <summary>A Substance material: the procedural inputs are kept; a rebuild finishes at once.</summary>
	public class ProceduralMaterial : Material
	{
		Dictionary<string, float> proceduralFloats = new Dictionary<string, float>();

		public ProceduralMaterial(Shader shader) : base(shader) { }

		public bool isProcessing { get { return false; } }

		internal override Object CloneAsset()
		{
			ProceduralMaterial copy = (ProceduralMaterial)base.CloneAsset();
			copy.proceduralFloats = new Dictionary<string, float>(proceduralFloats);
			return copy;
		}

		public void SetProceduralFloat(string inputName, float value) { proceduralFloats[inputName] = value; }
		public float GetProceduralFloat(string inputName) { float f; return proceduralFloats.TryGetValue(inputName, out f) ? f : 0f; }

		public void RebuildTextures() { }
	}
}
