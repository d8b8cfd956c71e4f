// Part of the plain stand-in for the Unity engine (not the engine itself): textures, sprites and renderers; nothing is drawn.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
    }

    public class Texture : Object
    {
        [NonSerialized] internal int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    // Only the size is kept: no pixels.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }

        // Takes the size from PNG (IHDR) or JPEG (SOF) bytes; other data gives Unity's 8x8 stand-in image and false.
        public bool LoadImage(byte[] data)
        {
            int iw, ih;
            if (ImageSize(data, out iw, out ih)) { w = iw; h = ih; return true; }
            w = h = 8;
            return false;
        }

        internal static bool ImageSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G'
                && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
            {
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return width > 0 && height > 0;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    int m = d[i + 1];
                    if (m == 0xFF) { i++; continue; }
                    if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        height = (d[i + 5] << 8) | d[i + 6];
                        width = (d[i + 7] << 8) | d[i + 8];
                        return width > 0 && height > 0;
                    }
                    if (m == 0xD9 || m == 0xDA) return false;
                    i += 2 + ((d[i + 2] << 8) | d[i + 3]);
                }
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        [NonSerialized] Texture2D tex;
        [NonSerialized] Rect r;
        [NonSerialized] Vector2 pivotPixels;
        [NonSerialized] float ppu;

        public Texture2D texture { get { return tex; } }
        public Rect rect { get { return r; } }

        // Pivot normalized within the rect (0.5, 0.5 is the centre).
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.tex = texture;
            s.r = rect;
            s.pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.ppu = pixelsPerUnit;
            s.name = texture == null ? "" : texture.name;
            return s;
        }

        // In the sprite's own space (units, origin at the pivot).
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(r.width / ppu, r.height / ppu, 0f);
                Vector3 center = new Vector3((r.width * 0.5f - pivotPixels.x) / ppu, (r.height * 0.5f - pivotPixels.y) / ppu, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public static class Graphics
    {
        // Only checks the regions, as nothing is drawn; a region outside either texture is refused.
        public static void CopyTexture(Texture src, int srcElement, int srcMip, int srcX, int srcY, int srcWidth, int srcHeight,
                                       Texture dst, int dstElement, int dstMip, int dstX, int dstY)
        {
            // The element and mip arguments are ignored here, and only the rectangles are checked
            // against the two sizes; Unity uses them to pick the array slice and mip level that
            // are copied.
            if (src == null || dst == null) throw new ArgumentNullException(src == null ? "src" : "dst");
            if (srcX < 0 || srcY < 0 || srcWidth < 0 || srcHeight < 0 || srcX + srcWidth > src.width || srcY + srcHeight > src.height)
                throw new ArgumentException("Graphics.CopyTexture called with region not fitting in source element");
            if (dstX < 0 || dstY < 0 || dstX + srcWidth > dst.width || dstY + srcHeight > dst.height)
                throw new ArgumentException("Graphics.CopyTexture called with region not fitting in destination element");
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Gives a new Shader carrying the asked name for any name, so this lookup never fails;
        /// Unity's Shader.Find returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
    }

    public class Material : Object
    {
        [NonSerialized] public Shader shader;
        [NonSerialized] internal readonly System.Collections.Generic.Dictionary<string, object> values = new System.Collections.Generic.Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "" : shader.name;
        }

        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetColor(string name, Color value) { values[name] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        Vector2 explicitSize;
        bool sizeSet;

        // The sprite's size unless a script set another (for tiled and sliced sprites).
        public Vector2 size
        {
            get
            {
                if (sizeSet) return explicitSize;
                if (sprite == null) return Vector2.zero;
                Vector3 s = sprite.bounds.size;
                return new Vector2(s.x, s.y);
            }
            set { explicitSize = value; sizeSet = true; }
        }

        // World box around the sprite as placed by the transform.
        public Bounds bounds
        {
            get
            {
                Vector3 p = transform.position;
                if (sprite == null) return new Bounds(p, Vector3.zero);
                Bounds b = sprite.bounds;
                return Physics2D.WorldBox(transform, new Vector2(b.center.x, b.center.y), new Vector2(b.size.x, b.size.y));
            }
        }
    }

    public class TextAsset : Object
    {
        [NonSerialized] string content;

        internal TextAsset(string text) { content = text; }

        public string text { get { return content; } }
    }
}
