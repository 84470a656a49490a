using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Zebra.Printing.Communication
{
  public static class BitmapExtension
  {
    /// <summary>
    /// Returns a 1-bit copy of the bitmap: pixels darker than mid grey become black, the rest white.
    /// </summary>
    public static Bitmap ConvertToMonochromeTiff(Bitmap source)
    {
      Bitmap result = new Bitmap(source.Width, source.Height, PixelFormat.Format1bppIndexed);
      BitmapData data = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
      byte[] bits = new byte[data.Stride * data.Height];
      for (int y = 0; y < source.Height; ++y)
      {
        for (int x = 0; x < source.Width; ++x)
        {
          // Palette index 1 is white in the default 1-bit palette.
          if (source.GetPixel(x, y).GetBrightness() >= 0.5f)
            bits[y * data.Stride + x / 8] |= (byte) (0x80 >> (x % 8));
        }
      }
      Marshal.Copy(bits, 0, data.Scan0, bits.Length);
      result.UnlockBits(data);
      return result;
    }
  }
}
