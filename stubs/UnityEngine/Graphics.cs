// Stand-in for Unity's graphics: Texture/Texture2D (size read from a PNG or JPEG header), Sprite, Bounds, Material,
// Renderer/SpriteRenderer, Font and Screen. Nothing is drawn.

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3 }
	public enum FontStyle { Normal }

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public partial class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		// Takes the size from a PNG (IHDR) or JPEG (SOF) header; false, and the size left as it was, for other bytes.
		public bool LoadImage(byte[] data)
		{
			if (data == null) return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				width = BigEndian(data, 16);
				height = BigEndian(data, 20);
				return true;
			}
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				int pos = 2;
				while (pos + 9 < data.Length)
				{
					if (data[pos] != 0xFF) { pos++; continue; }
					byte marker = data[pos + 1];
					if (marker == 0xFF) { pos++; continue; }
					int len = (data[pos + 2] << 8) | data[pos + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = (data[pos + 5] << 8) | data[pos + 6];
						width = (data[pos + 7] << 8) | data[pos + 8];
						return true;
					}
					pos += 2 + len;
				}
			}
			return false;
		}

		static int BigEndian(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];

		// No screen is drawn, so a read of the screen leaves the texture's (blank) pixels as they are.
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public partial class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		// The sprite's extent in world units (its pixel size over pixels per unit), centred on its pivot.
		public Bounds bounds => new Bounds(new Vector3(rect.width / 2 - pivot.x, rect.height / 2 - pivot.y) / pixelsPerUnit,
			new Vector3(rect.width, rect.height, 0) / pixelsPerUnit);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { rect = rect, pivot = new Vector2(rect.width * pivot.x, rect.height * pivot.y) };
		}
	}

	public partial struct Bounds
	{
		public Vector3 size { get; set; }
		public Bounds(Vector3 center, Vector3 size) { this.size = size; }
	}

	public partial class Material : Object
	{
		public Vector2 mainTextureOffset { get; set; }
	}

	public partial class Renderer : Behaviour
	{
		public int sortingOrder { get; set; }
		Material _material;
		public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
	}

	public partial class SpriteRenderer : Renderer
	{
		Sprite _sprite;
		bool spriteSet;
		// A blank object's renderer (a scene's or prefab's part) shows a blank sprite one unit square, as its art.
		public Sprite sprite
		{
			get
			{
				if (!spriteSet && gameObject != null && gameObject.IsBlank)
					sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
				return _sprite;
			}
			set { _sprite = value; spriteSet = true; }
		}
		public Color color { get; set; } = Color.white;
	}

	public partial struct CharacterInfo
	{
		public int advance;
	}

	// A font with no glyph images: every character is known, half the font size wide (a full size for wide characters).
	public partial class Font : Object
	{
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
		{
			info = new CharacterInfo { advance = ch < 0x2E80 ? (size + 1) / 2 : size };
			return true;
		}
	}

	// The device's screen; the host may set its size (default 1080x1920, portrait).
	public static partial class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}
}
