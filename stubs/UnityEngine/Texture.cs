// Engine stand-in: UnityEngine.Texture, Texture2D, Cubemap, Sprite and MovieTexture (pixels and their mip levels kept for real; nothing drawn).
using System;

namespace UnityEngine
{
	public enum TextureFormat { RGB24, RGBA32, ARGB32 }

	public enum CubemapFace { PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }

	/// <summary>One image and, with a mip chain, its smaller levels (each half the size of the one before, down to 1×1).
	/// Rows run bottom to top, as the engine stores them.</summary>
	internal sealed class PixelLevels
	{
		internal readonly int width, height;
		internal Color[][] levels;

		internal PixelLevels(int width, int height, bool mipChain)
		{
			if (width < 0 || height < 0)
				throw new ArgumentException("A texture can't have a negative width or height.");
			this.width = width;
			this.height = height;
			int count = 1;
			if (mipChain && width > 0 && height > 0)
				for (int size = Math.Max(width, height); size > 1; size >>= 1)
					count++;
			levels = new Color[count][];
			for (int i = 0; i < count; i++)
				levels[i] = new Color[Width(i) * Height(i)];
		}

		internal int Width(int level) { return level == 0 ? width : Math.Max(1, width >> level); }
		internal int Height(int level) { return level == 0 ? height : Math.Max(1, height >> level); }

		internal PixelLevels Copy()
		{
			PixelLevels copy = (PixelLevels)MemberwiseClone();
			copy.levels = new Color[levels.Length][];
			for (int i = 0; i < levels.Length; i++)
				copy.levels[i] = (Color[])levels[i].Clone();
			return copy;
		}

		Color[] Level(int level)
		{
			if (level < 0 || level >= levels.Length)
				throw new ArgumentException("Invalid mip level " + level + ".");
			return levels[level];
		}

		internal Color Get(int x, int y, int level)
		{
			int w = Width(level), h = Height(level);
			if (w == 0 || h == 0)
				return default(Color);
			x = ((x % w) + w) % w;
			y = ((y % h) + h) % h;
			return Level(level)[y * w + x];
		}

		internal void Set(int x, int y, Color color, int level)
		{
			int w = Width(level), h = Height(level);
			if (x >= 0 && x < w && y >= 0 && y < h)
				Level(level)[y * w + x] = color;
		}

		internal Color[] GetBlock(int x, int y, int blockWidth, int blockHeight, int level)
		{
			Color[] pixels = Level(level);
			int w = Width(level);
			CheckBlock(x, y, blockWidth, blockHeight, level);
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(pixels, (y + row) * w + x, block, row * blockWidth, blockWidth);
			return block;
		}

		internal void SetBlock(int x, int y, int blockWidth, int blockHeight, Color[] colors, int level)
		{
			Color[] pixels = Level(level);
			int w = Width(level);
			CheckBlock(x, y, blockWidth, blockHeight, level);
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height.");
			for (int row = 0; row < blockHeight; row++)
				Array.Copy(colors, row * blockWidth, pixels, (y + row) * w + x, blockWidth);
		}

		void CheckBlock(int x, int y, int blockWidth, int blockHeight, int level)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > Width(level) || y + blockHeight > Height(level))
				throw new ArgumentException("Texture rectangle is out of bounds.");
		}

		/// <summary>Each smaller level becomes the average of 2×2 pixels of the level above it.</summary>
		internal void RebuildMips()
		{
			for (int level = 1; level < levels.Length; level++)
			{
				Color[] src = levels[level - 1], dst = levels[level];
				int sw = Width(level - 1), sh = Height(level - 1), w = Width(level), h = Height(level);
				for (int y = 0; y < h; y++)
					for (int x = 0; x < w; x++)
					{
						int x0 = Math.Min(2 * x, sw - 1), x1 = Math.Min(2 * x + 1, sw - 1);
						int y0 = Math.Min(2 * y, sh - 1), y1 = Math.Min(2 * y + 1, sh - 1);
						dst[y * w + x] = (src[y0 * sw + x0] + src[y0 * sw + x1] + src[y1 * sw + x0] + src[y1 * sw + x1]) * 0.25f;
					}
			}
		}
	}

	public partial class Texture
	{
		int textureWidth, textureHeight;

		protected Texture() { }

		internal void SetSize(int width, int height)
		{
			textureWidth = width;
			textureHeight = height;
		}

		public int width { get { return textureWidth; } }
		public int height { get { return textureHeight; } }
	}

	public partial class Texture2D
	{
		PixelLevels pixels;

		public Texture2D(int width, int height)
		{
			pixels = new PixelLevels(width, height, true);
			SetSize(width, height);
		}

		internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			copy.pixels = pixels.Copy();
			return copy;
		}

		/// <summary>
		/// Out-of-range coordinates always wrap around here, so x = -1 reads the last column. Unity
		/// clamps or repeats them according to the texture's wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels.Get(x, y, 0); }
		public void SetPixel(int x, int y, Color color) { pixels.Set(x, y, color, 0); }

		public Color[] GetPixels(int miplevel) { return pixels.GetBlock(0, 0, pixels.Width(miplevel), pixels.Height(miplevel), miplevel); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel)
		{
			return pixels.GetBlock(x, y, blockWidth, blockHeight, miplevel);
		}

		public void SetPixels(Color[] colors) { SetPixels(colors, 0); }
		public void SetPixels(Color[] colors, int miplevel) { pixels.SetBlock(0, 0, pixels.Width(miplevel), pixels.Height(miplevel), colors, miplevel); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
		{
			pixels.SetBlock(x, y, blockWidth, blockHeight, colors, miplevel);
		}

		/// <summary>Nothing is uploaded anywhere; with updateMipmaps the smaller levels are rebuilt from level 0.</summary>
		public void Apply() { Apply(true); }
		public void Apply(bool updateMipmaps)
		{
			if (updateMipmaps)
				pixels.RebuildMips();
		}
	}

	public partial class Cubemap
	{
		PixelLevels[] faces = new PixelLevels[6];

		/// <summary>
		/// textureFormat is ignored here, and every face keeps plain Color values. Unity stores and
		/// converts the pixels in the given format.
		/// </summary>
		public Cubemap(int width, TextureFormat textureFormat, bool mipChain)
		{
			for (int i = 0; i < faces.Length; i++)
				faces[i] = new PixelLevels(width, width, mipChain);
			SetSize(width, width);
		}

		internal override Object CloneAsset()
		{
			Cubemap copy = (Cubemap)base.CloneAsset();
			copy.faces = new PixelLevels[6];
			for (int i = 0; i < faces.Length; i++)
				copy.faces[i] = faces[i].Copy();
			return copy;
		}

		PixelLevels Face(CubemapFace face)
		{
			if ((int)face < 0 || (int)face >= faces.Length)
				throw new ArgumentException("Invalid cubemap face.");
			return faces[(int)face];
		}

		public Color[] GetPixels(CubemapFace face, int miplevel)
		{
			PixelLevels p = Face(face);
			return p.GetBlock(0, 0, p.Width(miplevel), p.Height(miplevel), miplevel);
		}

		public void SetPixels(Color[] colors, CubemapFace face, int miplevel)
		{
			PixelLevels p = Face(face);
			p.SetBlock(0, 0, p.Width(miplevel), p.Height(miplevel), colors, miplevel);
		}

		public void Apply(bool updateMipmaps)
		{
			if (updateMipmaps)
				foreach (PixelLevels p in faces)
					p.RebuildMips();
		}
	}

	/// <summary>A film texture: only whether it plays is kept.</summary>
	public class MovieTexture : Texture
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public partial class Sprite
	{
		Texture2D spriteTexture;
		Rect spriteRect;

		Sprite() { }

		/// <summary>A sprite on that rectangle of the texture (in pixels); pivot and scale are not kept.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			if (texture == null)
				throw new ArgumentNullException("texture");
			Sprite sprite = new Sprite();
			sprite.spriteTexture = texture;
			sprite.spriteRect = rect;
			return sprite;
		}

		public Texture2D texture { get { return spriteTexture; } }
		public Rect rect { get { return spriteRect; } }
	}
}
