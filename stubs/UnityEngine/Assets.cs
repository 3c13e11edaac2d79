// Stand-in for Unity's asset types. Text assets hold their text; sprites, textures and audio clips are
// blank placeholders that keep their name and size.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class Texture2D : Object
    {
        public Texture2D() : this(4, 4) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Nothing is drawn, so the pixels are not kept.</summary>
        public void SetPixels(Color[] colors) { }
        public void Apply() { }
        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; } = new Rect(0, 0, 4, 4);
        /// <summary>A sprite of the texture's rect (nothing is drawn, so only the rect is kept).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect };
        }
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
