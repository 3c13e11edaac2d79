// Stand-in for Unity's asset types. Text assets hold their text; sprites, textures and audio clips are
// blank placeholders that keep their name and size.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public class Texture2D : Object
    {
        public Texture2D() : this(4, 4) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; } = new Rect(0, 0, 4, 4);
    }

    /// <summary>A blank clip; it lasts one second.</summary>
    public class AudioClip : Object
    {
        public float length { get { return 1f; } }
    }

    public enum AudioType
    {
        UNKNOWN = 0
    }
}
