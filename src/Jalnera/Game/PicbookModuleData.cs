using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// An entry of a picture book: its picture, caption, narration and kind, and its number as shown.
    /// </summary>
    public class PicbookModuleData
    {
        public Sprite cardImg;
        public string cardContent;
        public AudioClip audioClip;
        public ContentType contentType;
        public int index;
    }
}
