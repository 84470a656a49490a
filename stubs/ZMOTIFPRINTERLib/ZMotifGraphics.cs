// Stand-in for the printer maker's graphics library ZMTGraphics (class ZMotifGraphics): draws card layers into a System.Drawing bitmap.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ZMTGraphics
{
    public class ZMotifGraphics : IDisposable
    {
        public enum ImageOrientationEnum { PORTRAIT = 0, LANDSCAPE = 1 }

        public enum RibbonTypeEnum { RIBBON_YMC = 0, RIBBON_MONO_K = 1, RIBBON_MONO_HELPER = 2, RIBBON_MONO_UV = 3, RIBBON_GRAY_UV = 4, RIBBON_BLUE = 5 }

        public enum MonochromeConversion { MONO_IMAGE_SIMPLE = 0, MONO_IMAGE_SMOOTHED_DUAL = 1, MONO_IMAGE_ENHANCE_DARK = 2 }

        public enum RotationTypeEnum { ROTATE_0 = 0, ROTATE_180 = 1 }

        public enum ImagePositionEnum { FULLCARD = 0 }

        private Bitmap canvas;
        private RibbonTypeEnum ribbon;
        private float brightness, contrast = 1, saturation = 1, gamma = 1, red = 1, green = 1, blue = 1;
        private Color blackLevel = Color.Black;

        public MonochromeConversion MonoImageConversion { get; set; }

        public RotationTypeEnum ImageRotation { get; set; }

        public void InitGraphics(int width, int height, ImageOrientationEnum orientation, RibbonTypeEnum ribbonType)
        {
            this.Dispose();
            this.canvas = orientation == ImageOrientationEnum.PORTRAIT ? new Bitmap(Math.Min(width, height), Math.Max(width, height)) : new Bitmap(Math.Max(width, height), Math.Min(width, height));
            this.ribbon = ribbonType;
            this.ClearGraphics();
        }

        public void DrawImage(ref byte[] image, float x, float y, int width, int height, float angle)
        {
            using (Image source = Image.FromStream(new MemoryStream(image)))
            using (Graphics g = Graphics.FromImage(this.canvas))
            {
                g.TranslateTransform(x + width / 2f, y + height / 2f);
                g.RotateTransform(angle);
                g.DrawImage(source, -width / 2f, -height / 2f, width, height);
            }
        }

        public void DrawImage(ref byte[] image, ImagePositionEnum position, int width, int height, float angle)
        {
            this.DrawImage(ref image, 0f, 0f, this.canvas.Width, this.canvas.Height, angle);
        }

        public void DrawFillRectangle(float x, float y, float width, float height, int color)
        {
            using (Graphics g = Graphics.FromImage(this.canvas))
            using (Brush brush = new SolidBrush(Color.FromArgb(color)))
                g.FillRectangle(brush, x, y, width, height);
        }

        /// <summary>-100..100 each, as percentages; gamma in tenths.</summary>
        public void AdjustBrightness(int value) { this.brightness = value / 100f; }

        public void AdjustContrast(int value) { this.contrast = 1 + value / 100f; }

        public void AdjustSaturation(int value) { this.saturation = 1 + value / 100f; }

        public void AdjustGamma(int value) { this.gamma = value > 0 ? value / 10f : 1; }

        public void AdjustColorScale(int red, int green, int blue)
        {
            this.red = 1 + red / 100f;
            this.green = 1 + green / 100f;
            this.blue = 1 + blue / 100f;
        }

        public void SetBlackExtractionLevels(int red, int green, int blue) { this.blackLevel = Color.FromArgb(red, green, blue); }

        /// <summary>Splits main into the near-black pixels (black) and the rest (color).</summary>
        public void ExtractBlackData(ref byte[] mainImage, ref byte[] colorImage, ref byte[] blackImage)
        {
            using (Bitmap main = new Bitmap(new MemoryStream(mainImage)))
            using (Bitmap color = new Bitmap(main.Width, main.Height))
            using (Bitmap black = new Bitmap(main.Width, main.Height))
            {
                for (int y = 0; y < main.Height; ++y)
                    for (int x = 0; x < main.Width; ++x)
                    {
                        Color c = main.GetPixel(x, y);
                        bool isBlack = c.R <= this.blackLevel.R && c.G <= this.blackLevel.G && c.B <= this.blackLevel.B;
                        color.SetPixel(x, y, isBlack ? Color.White : c);
                        black.SetPixel(x, y, isBlack ? Color.Black : Color.White);
                    }
                colorImage = ToBmp(color);
                blackImage = ToBmp(black);
            }
        }

        /// <summary>The canvas with the adjustments applied, as BMP bytes; monochrome ribbons get black and white.</summary>
        public byte[] CreateBitmap(out int length)
        {
            using (Bitmap result = new Bitmap(this.canvas.Width, this.canvas.Height))
            {
                float s = this.saturation, r = (1 - s) * 0.3f, g = (1 - s) * 0.59f, b = (1 - s) * 0.11f;
                ColorMatrix matrix = new ColorMatrix(new float[][] {
                    new float[] { (r + s) * this.contrast * this.red, r * this.contrast, r * this.contrast, 0, 0 },
                    new float[] { g * this.contrast, (g + s) * this.contrast * this.green, g * this.contrast, 0, 0 },
                    new float[] { b * this.contrast, b * this.contrast, (b + s) * this.contrast * this.blue, 0, 0 },
                    new float[] { 0, 0, 0, 1, 0 },
                    new float[] { this.brightness, this.brightness, this.brightness, 0, 1 } });
                using (ImageAttributes attributes = new ImageAttributes())
                using (Graphics graphics = Graphics.FromImage(result))
                {
                    attributes.SetColorMatrix(matrix);
                    attributes.SetGamma(this.gamma);
                    graphics.DrawImage(this.canvas, new Rectangle(0, 0, result.Width, result.Height), 0, 0, result.Width, result.Height, GraphicsUnit.Pixel, attributes);
                }
                if (this.ImageRotation == RotationTypeEnum.ROTATE_180)
                    result.RotateFlip(RotateFlipType.Rotate180FlipNone);
                if (this.ribbon != RibbonTypeEnum.RIBBON_YMC)
                {
                    int threshold = this.MonoImageConversion == MonochromeConversion.MONO_IMAGE_ENHANCE_DARK ? 160 : 128;
                    for (int y = 0; y < result.Height; ++y)
                        for (int x = 0; x < result.Width; ++x)
                            result.SetPixel(x, y, result.GetPixel(x, y).GetBrightness() * 255 < threshold ? Color.Black : Color.White);
                }
                byte[] bytes = ToBmp(result);
                length = bytes.Length;
                return bytes;
            }
        }

        public void ClearGraphics()
        {
            if (this.canvas != null)
                using (Graphics g = Graphics.FromImage(this.canvas))
                    g.Clear(Color.White);
        }

        public void Dispose()
        {
            if (this.canvas != null)
                this.canvas.Dispose();
            this.canvas = null;
        }

        private static byte[] ToBmp(Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Bmp);
                return stream.ToArray();
            }
        }
    }
}
