// Stand-in for Unity's asset types: textures, sprites, materials, audio clips, text assets and curves keep their state; nothing is drawn or played.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public class Texture : Object
    {
        public int width { get; protected set; } = 1;
        public int height { get; protected set; } = 1;
    }

    public class Texture2D : Texture
    {
        internal Texture2D()
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D tex;

        internal Sprite()
        {
        }

        public Texture2D texture => tex ?? (tex = new Texture2D { name = name });
        /// <summary>
        /// Always the whole texture from the origin, where a Unity sprite may cover only part of
        /// its texture.
        /// </summary>
        public Rect rect => new Rect(0f, 0f, texture.width, texture.height);
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        internal Material()
        {
        }

        public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out float f) ? f : 0f;
        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
        public void SetTexture(string propertyName, Texture value) => textures[propertyName] = value;
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }

        public float length { get; internal set; }
    }

    public class TextAsset : Object
    {
        byte[] data;

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes => data;
        public string text => new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
        public override string ToString() => text;
    }

    // Curves are drawn in the editor, which is not here: every curve is the straight line from (0,0) to (1,1).
    public class AnimationCurve
    {
        public float Evaluate(float time) => Mathf.Clamp01(time);
    }
}
