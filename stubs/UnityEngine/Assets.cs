// Stand-ins for the engine's asset types: Texture, Texture2D (a real pixel array, no GPU upload),
// AudioClip (no sound data), Shader (a named placeholder), Material (a property table), Mesh (the
// vertex data the code writes and reads) and ScriptableObject. Nothing is rendered or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
		// The engine's default wrap mode is Repeat.
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
		public float mipMapBias { get; set; }
	}

	public class Texture2D : Texture
	{
		private int texWidth;
		private int texHeight;
		private Color[] pixels;
		private TextureFormat format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			if (width < 0 || height < 0)
				throw new ArgumentException("Texture2D: negative size " + width + "x" + height);
			texWidth = width;
			texHeight = height;
			this.format = format;
			// A new texture's pixels are left clear (the engine leaves them undefined).
			pixels = new Color[width * height];
			anisoLevel = 1;
		}

		public override int width { get { return texWidth; } }
		public override int height { get { return texHeight; } }

		public void SetPixel(int x, int y, Color color)
		{
			if (texWidth == 0 || texHeight == 0)
				return;
			pixels[Wrap(y, texHeight) * texWidth + Wrap(x, texWidth)] = color;
		}

		public Color GetPixel(int x, int y)
		{
			if (texWidth == 0 || texHeight == 0)
				return Color.clear;
			return pixels[Wrap(y, texHeight) * texWidth + Wrap(x, texWidth)];
		}

		/// <summary>The block's pixels row by row, bottom row first, as the engine orders them.</summary>
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(pixels, (y + j) * texWidth + x, block, j * blockWidth, blockWidth);
			return block;
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Texture2D.SetPixels: the array holds fewer than " + blockWidth + "x" + blockHeight + " colors");
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(colors, j * blockWidth, pixels, (y + j) * texWidth + x, blockWidth);
		}

		/// <summary>No GPU here: the pixels already are the texture.</summary>
		public void Apply() { }

		/// <summary>No renderer here, so there is no frame to read: the pixels stay as they are.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

		/// <summary>A valid 8-bit RGBA PNG of the pixels (top row first in the file, as PNG orders them).</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int row = texHeight - 1; row >= 0; row--)
			{
				raw.WriteByte(0); // filter: none
				for (int x = 0; x < texWidth; x++)
				{
					Color c = pixels[row * texWidth + x];
					raw.WriteByte(ToByte(c.r));
					raw.WriteByte(ToByte(c.g));
					raw.WriteByte(ToByte(c.b));
					raw.WriteByte(ToByte(c.a));
				}
			}
			MemoryStream compressed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(z);
			}

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)texWidth);
			WriteBigEndian(header, 4, (uint)texHeight);
			header[8] = 8; // bit depth
			header[9] = 6; // colour type: RGBA
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private int Wrap(int v, int size)
		{
			if (wrapMode == TextureWrapMode.Clamp)
				return v < 0 ? 0 : (v >= size ? size - 1 : v);
			int m = v % size;
			return m < 0 ? m + size : m;
		}

		private void CheckBlock(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > texWidth || y + blockHeight > texHeight)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + texWidth + " or " + y + " + " + blockHeight + " > " + texHeight + ")");
		}

		private static byte ToByte(float v)
		{
			return (byte)Math.Round(Mathf.Clamp01(v) * 255f);
		}

		private static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] length = new byte[4];
			WriteBigEndian(length, 0, (uint)data.Length);
			stream.Write(length, 0, 4);
			byte[] typeAndData = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++)
				typeAndData[i] = (byte)type[i];
			Array.Copy(data, 0, typeAndData, 4, data.Length);
			stream.Write(typeAndData, 0, typeAndData.Length);
			byte[] crc = new byte[4];
			WriteBigEndian(crc, 0, Crc32(typeAndData));
			stream.Write(crc, 0, 4);
		}

		private static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFFu;
			for (int i = 0; i < data.Length; i++)
			{
				crc ^= data[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return crc ^ 0xFFFFFFFFu;
		}
	}

	/// <summary>No sound data here: a clip has no samples, so its length is 0.</summary>
	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	public class Shader : Object
	{
		/// <summary>No shaders are compiled here: a placeholder named after the request.</summary>
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	/// <summary>A shader and a table of named properties; "_Color" and "_MainTex" are the ones the
	/// color and mainTexture shorthands use, as in the engine.</summary>
	public class Material : Object
	{
		private Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private Dictionary<string, float> floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		// The renderer that made this material as its own copy (Renderer.material), if any.
		internal Renderer instanceOwner;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = string.Empty;
		}

		public Material(Material source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			mainTextureOffset = source.mainTextureOffset;
		}

		public Shader shader { get; set; }
		public Vector2 mainTextureOffset { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; }
			set { SetTexture("_MainTex", value); }
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }

		/// <summary>An unset colour reads as clear, except "_Color", which starts white.</summary>
		public Color GetColor(string propertyName)
		{
			Color c;
			if (colors.TryGetValue(propertyName, out c))
				return c;
			return propertyName == "_Color" ? Color.white : Color.clear;
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		/// <summary>No shader source to ask: a property exists once it was set, and "_Color" always.</summary>
		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}
	}

	/// <summary>Vertex data as the code sets it. Like the engine, the array properties hand out and
	/// take copies.</summary>
	public sealed class Mesh : Object
	{
		private Vector3[] meshVertices = new Vector3[0];
		private int[] meshTriangles = new int[0];
		private Vector3[] meshNormals = new Vector3[0];
		private Vector2[] meshUv = new Vector2[0];
		private Vector2[] meshUv2 = new Vector2[0];
		private Vector2[] meshUv3 = new Vector2[0];
		private Color[] meshColors = new Color[0];

		// The mesh filter that holds this mesh as its own (MeshFilter.mesh), if any.
		internal MeshFilter instanceOwner;

		public Mesh()
		{
			name = string.Empty;
		}

		internal Mesh(Mesh source)
		{
			name = source.name + " Instance";
			meshVertices = source.vertices;
			meshTriangles = source.triangles;
			meshNormals = source.normals;
			meshUv = source.uv;
			meshUv2 = source.uv2;
			meshUv3 = source.uv3;
			meshColors = source.colors;
		}

		public Vector3[] vertices { get { return Copy(meshVertices); } set { meshVertices = Copy(value); } }
		public int[] triangles { get { return Copy(meshTriangles); } set { meshTriangles = Copy(value); } }
		public Vector3[] normals { get { return Copy(meshNormals); } set { meshNormals = Copy(value); } }
		public Vector2[] uv { get { return Copy(meshUv); } set { meshUv = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(meshUv2); } set { meshUv2 = Copy(value); } }
		public Vector2[] uv3 { get { return Copy(meshUv3); } set { meshUv3 = Copy(value); } }
		public Color[] colors { get { return Copy(meshColors); } set { meshColors = Copy(value); } }

		/// <summary>Empties the mesh: no vertices, triangles, normals, uvs or colours.</summary>
		public void Clear()
		{
			meshVertices = new Vector3[0];
			meshTriangles = new int[0];
			meshNormals = new Vector3[0];
			meshUv = new Vector2[0];
			meshUv2 = new Vector2[0];
			meshUv3 = new Vector2[0];
			meshColors = new Color[0];
		}

		/// <summary>Per-vertex normals: the area-weighted sum of the normals of the triangles that
		/// use the vertex, normalized.</summary>
		public void RecalculateNormals()
		{
			Vector3[] result = new Vector3[meshVertices.Length];
			for (int t = 0; t + 2 < meshTriangles.Length; t += 3)
			{
				int a = meshTriangles[t], b = meshTriangles[t + 1], c = meshTriangles[t + 2];
				// The engine's triangles wind clockwise seen from the front, so the front normal is
				// (b - a) x (c - a) in its left-handed space.
				Vector3 n = Vector3.Cross(meshVertices[b] - meshVertices[a], meshVertices[c] - meshVertices[a]);
				result[a] += n;
				result[b] += n;
				result[c] += n;
			}
			for (int i = 0; i < result.Length; i++)
				result[i] = result[i].normalized;
			meshNormals = result;
		}

		/// <summary>Nothing reads a mesh's bounds here, so none are kept.</summary>
		public void RecalculateBounds() { }

		private static T[] Copy<T>(T[] source)
		{
			if (source == null)
				return new T[0];
			return (T[])source.Clone();
		}
	}

	public class ScriptableObject : Object { }
}
