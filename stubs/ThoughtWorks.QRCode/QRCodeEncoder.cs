// Stands in for ThoughtWorks.QRCode.Codec.QRCodeEncoder of ThoughtWorks.QRCode.dll; the symbols are built by the QRCoder package.
using System;
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE
        {
            ALPHA_NUMERIC,
            NUMERIC,
            BYTE
        }

        public enum ERROR_CORRECTION
        {
            L,
            M,
            Q,
            H
        }

        public QRCodeEncoder()
        {
            QRCodeEncodeMode = ENCODE_MODE.BYTE;
            QRCodeErrorCorrect = ERROR_CORRECTION.M;
            QRCodeVersion = 7;
            QRCodeScale = 4;
            QRCodeBackgroundColor = Color.White;
            QRCodeForegroundColor = Color.Black;
        }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

        /// <summary>0 lets the smallest version that holds the content be chosen.</summary>
        public int QRCodeVersion { get; set; }

        public int QRCodeScale { get; set; }

        public Color QRCodeBackgroundColor { get; set; }

        public Color QRCodeForegroundColor { get; set; }

        public Bitmap Encode(string content)
        {
            return Encode(content, Encoding.UTF8);
        }

        /// <summary>
        /// Draws the symbol without a quiet zone, each module QRCodeScale pixels wide.
        /// </summary>
        public Bitmap Encode(string content, Encoding encoding)
        {
            QRCodeGenerator.ECCLevel level = (QRCodeGenerator.ECCLevel)(int)QRCodeErrorCorrect;
            bool utf8 = encoding != null && encoding.WebName == "utf-8";
            QRCodeData data;
            using (QRCodeGenerator generator = new QRCodeGenerator())
            {
                try
                {
                    data = generator.CreateQrCode(content, level, utf8, false, QRCodeGenerator.EciMode.Default, QRCodeVersion > 0 ? QRCodeVersion : -1);
                }
                catch (Exception)
                {
                    // Content too long for the version asked: the real encoder fails too.
                    throw new IndexOutOfRangeException("content does not fit QR version " + QRCodeVersion);
                }
            }
            // QRCoder pads the matrix with a 4-module quiet zone on each side.
            int quiet = 4;
            int modules = data.ModuleMatrix.Count - 2 * quiet;
            int scale = Math.Max(1, QRCodeScale);
            Bitmap image = new Bitmap(modules * scale + 1, modules * scale + 1);
            using (Graphics g = Graphics.FromImage(image))
            using (SolidBrush back = new SolidBrush(QRCodeBackgroundColor))
            using (SolidBrush fore = new SolidBrush(QRCodeForegroundColor))
            {
                g.FillRectangle(back, 0, 0, image.Width, image.Height);
                for (int y = 0; y < modules; y++)
                {
                    for (int x = 0; x < modules; x++)
                    {
                        if (data.ModuleMatrix[y + quiet][x + quiet])
                        {
                            g.FillRectangle(fore, x * scale, y * scale, scale, scale);
                        }
                    }
                }
            }
            return image;
        }
    }
}
