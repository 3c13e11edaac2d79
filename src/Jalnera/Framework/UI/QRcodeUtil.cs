using QRCoder;
using UnityEngine;

namespace Jalnera.Framework.UI
{
    public static class QRcodeUtil
    {
        public const int SIZE = 256;

        /// <summary>
        /// The QR code of the text (made by QRCoder) as a SIZE x SIZE texture: its dark modules in
        /// the colour, the rest white.
        /// </summary>
        public static Texture2D EncodeToQRcode(string text, Color color)
        {
            var matrix = new QRCodeGenerator().CreateQrCode(text, QRCodeGenerator.ECCLevel.Q).ModuleMatrix;
            int modules = matrix.Count;
            var pixels = new Color[SIZE * SIZE];
            for (int y = 0; y < SIZE; y++)
                for (int x = 0; x < SIZE; x++)
                    pixels[y * SIZE + x] = matrix[modules - 1 - y * modules / SIZE][x * modules / SIZE] ? color : Color.white;
            var texture = new Texture2D(SIZE, SIZE);
            texture.SetPixels(pixels);
            texture.Apply();
            return texture;
        }
    }
}
