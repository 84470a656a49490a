/*
 * Holds the image-preview and printer-settings logic behind a calibration and optimisation page.
 * AdjustImage previews colour adjustments by running an image through two GDI+ colour-matrix
 * passes. The public AdjustMono copies a 24-bit image's pixels and turns them into a 1-bit preview
 * by error diffusion, a halftone screen or a fixed threshold. The rest moves values between three
 * settings objects, the shared viewModel_Page.devmode, the printer communication object and XML
 * files, and downloads LUT files after converting their tag:value text form to XML.
 * Fill_ColorOptimization and Fill_BlackOptimization load the settings objects that the save
 * commands later send, and DownloadSelectedLUT_Click records the LUT name that SaveLutToFile
 * checks against.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using System.Windows.Input;
using System.Drawing;
using System.Drawing.Imaging;
using ZXPToolbox.Helper;
using ZXPToolbox.Views;

using Zebra.Printing.Communication;
using Zebra.Printing.ZMJXML;
using DEVMODE = ZMOTIFPRINTERLib.KMotifPrinterSettings;

namespace ZXPToolbox.ViewModel
{
	/// <summary>
	/// calibrate and optimize view model.
	/// </summary>
	public partial class viewModel_CalibrateAndOptimize : viewModel_Page
	{

// Optimizing Source Code
const int MAX_COLORS = 256;
const int MAX_COLOR = 255;
/// <summary>
/// Grey levels above 248 count as pure white and levels below 7 as pure black in pixelLinerize and
/// the pixelBlkWht methods.
/// </summary>
const int ALMOST_WHITE = 248;
const int ALMOST_BLACK = 7;
/// <summary>
/// A difference of more than 64 between a pixel and its right neighbour is treated as an edge,
/// which forces the pixel to white or black whatever its diffused value.
/// </summary>
const int BIG_CHANGE = 64;

/// <summary>
/// Error-diffusion weights as fractions of 32: D0 gives 8/32 of the error, D1 gives 4/32 and D2
/// gives 2/32.
/// </summary>
const int BURKES_DIV = 32;
const int BURKES_D0 = 8;
const int BURKES_D1 = 4;
const int BURKES_D2 = 2;
const int BURKES_D3 = 1;

/// <summary>
/// Luminance weights for the saturation matrix in AdjustImage. They sum to 1.0, so a fully
/// desaturated pixel keeps its weighted brightness.
/// </summary>
const float rwgt = 0.3086f;
const float gwgt = 0.6094f;
const float bwgt = 0.0820f;

const int REGULAR = 8;
const int FINE = 6;
		
/// <summary>
/// 51 gamma values indexed 0..50. They fall in steps of 0.36 from 10.0 to 1.0 at index 25, then in
/// steps of 0.036 down to 0.1 at index 50.
/// </summary>
float[] Gammas =
{
	10.0f,       9.64f,    9.28f, 8.92f, 8.56f, 8.2f, 7.84f, 
    7.48f,       7.12f,    6.76f, 6.40f, 6.04f, 5.68f, 5.32f,
	4.96f,       4.60f,    4.24f, 3.88f, 3.52f, 3.16f, 2.80f, 
    2.44f,       2.08f,    1.72f, 1.36f, 1.0f,  0.964f, 0.928f,
	0.892f,      0.856f,   0.82f, 0.784f, 0.748f,0.712f, 0.676f, 
    0.64f,       0.604f,   0.568f,0.532f, 0.496f,0.46f,  0.424f,
	0.388f,      0.352f,   0.316f,0.28f,  0.244f,0.208f, 0.172f, 
    0.136f,      0.1f
};

/// <summary>
/// Bit masks for 1-bit rows, most significant bit first. BIT[n] clears the bit of pixel n within a
/// byte and ~BIT[n] sets it. For example, BIT[0] = 0x7F clears bit 7.
/// </summary>
byte[] BIT = {0x7F, 0xBF, 0xDF, 0xEF, 0xF7, 
			  0xFB, 0xFD, 0xFE};

/// <summary>
/// Threshold screen used by imageHalfTone when nMatrix is 1, which Dither24to1 selects for wDither
/// 2. It is indexed [x % 8, y % 8], so the pattern repeats every 8 pixels both ways.
/// </summary>
byte[,] dot_8x8_45 = 
{ 
{  151, 167, 159, 135, 111, 95,  103, 127 },
{  223, 231, 239, 183, 39,  31,  23,  79  },
{  215, 255, 247, 175, 47,  7,   15,  87  },
{  191, 207, 199, 143, 71,  55,  63,  119 },
{  111, 95,  103, 127, 151, 167, 159, 135 },
{  39,  31,  23,  79,  223, 231, 239, 183 },
{  47,  7,   15,  87,  215, 255, 247, 175 },
{  71,  55,  63,  119, 191, 207, 199, 143 }
};

/// <summary>
/// Threshold screen used by imageHalfTone for nMatrix 0, which Dither24to1 selects for wDither 1.
/// It is indexed [x % 6, y % 6].
/// </summary>
byte[,] dot_6x6_45 = 
{ 
{  140, 168, 154, 126, 112, 98  },
{  182, 252, 238, 84 , 14 , 28  },
{  196, 210, 224, 70,  56,  42  },
{  126, 112, 98,  140, 168, 154 },
{  84 , 14,  28,  182, 252, 238 },
{  70 , 56,  42,  196, 210, 224 }
};

/// <summary>
/// Settings objects shown on the page and sent to the printer. The Fill methods and
/// GetCalibrateAndOptimize fill them, and the public setters replace them and raise change
/// notifications.
/// </summary>
CalOptimize_Calibrate	_Calibrate = new CalOptimize_Calibrate();
CalOptimize_ColorAdjustments _ColorAdjustments = new CalOptimize_ColorAdjustments();
CalOptimize_BlackOptimization _BlackOptimization = new CalOptimize_BlackOptimization();
/// <summary>
/// Page.Calibrate is the by-ref target that GetCalibrateAndOptimize hands to the communication
/// object before _Calibrate takes its value.
/// </summary>
CalibrateAndOptimizePage Page = new CalibrateAndOptimizePage();

/// <summary>
/// Five fixed profile file names exposed through Profile.
/// </summary>
string[] _Profile = { "Profile1.xml", "Profile2.xml", "Profile3.xml", "Profile4.xml", "Profile5.xml" };
ObservableCollection<string> _PreviewProfile = new ObservableCollection<string>();

public string _LUTPath;  

/// <summary>
/// Must be true before SaveSetting_Clicked, SaveColor_Click or BlackSave_Click do anything. While
/// it is false those commands return silently.
/// </summary>
public bool ValidatePage = false;  //Valid Parameter
	

// Frees the GDI bitmap that Bitmap.GetHbitmap hands out once WPF has copied it.
[DllImport("gdi32.dll")]
static extern bool DeleteObject(IntPtr hObject);

/// <summary>
/// Adjustes the image.
/// </summary>
/// <returns>The image.</returns>
/// <param name="imgOriginalSource">Image original source.</param>
/// <param name="imageFilter">Image filter.</param>
public ImageSource AdjustImage(ImageSource imgOriginalSource, CalOptimize_ColorAdjustments imageFilter)
{
    // The filter values are mapped to matrix terms. Red, Green, Blue and Saturation in -100..100
    // and Contrast in -25..25 give factors of 0..2, with 0 giving 1 and so no change. Brightness
    // in -50..50 gives an offset of -1..1.
    float a = 1, b = 0, c = 0, e = 0;
    float h = 1, i = 1, s = 1;
    int w = 0;
    float x = 0, y = 0, @as = 0, by = 0;


    // Stays null, so a null source or an unloadable image gives a null result rather than an
    // exception from this method.
    ImageSource refImgOut = null;

    if (null == imgOriginalSource)
    {
        return refImgOut;
    }

    ColorMatrix imgCM;

    // The original is loaded again from the URI its ToString returns and re-encoded as a BMP, so
    // only sources whose string form is a loadable URI can be adjusted.
    MemoryStream Stream = new MemoryStream();
    BmpBitmapEncoder encoder = new BmpBitmapEncoder();
    encoder.Frames.Add(BitmapFrame.Create(
         new Uri(imgOriginalSource.ToString(), UriKind.RelativeOrAbsolute)));
    encoder.Save(Stream);


    // The BMP bytes become a System.Drawing image so that GDI+ colour matrices can be applied.
    System.Drawing.Image img = System.Drawing.Image.FromStream(Stream);
    if (null == img)
    {
        return refImgOut;
    }

    b = imageFilter.Brightness * 0.02f;	// -50 .. 50 -> -1 .. 1
    c = (imageFilter.Contrast + 25) / 25f;// -25..25 -> 0..1, 0..50 -> 1..3
    // Worked example: Contrast 25 gives c = 2 and e = -0.5. An input of 0.5 gives 2 x 0.5 - 0.5 =
    // 0.5, which stays put, while 0.75 rises to 1.0. Contrast -25 gives c = 0, so every pixel
    // becomes 0.5 plus the brightness offset.
    e = (1 - c) / 2;		// center middle input value

    // w indexes Gammas. The sliders run -100..100; Gamma 0 gives index 25, which is 1.0 and so no
    // change.
    w = imageFilter.Gamma / 4 + 25;			// -100..100 -> 0..50

    // Example: Red 50 gives h = 1.5, Red -100 gives h = 0, which removes red, and Red 0 leaves it
    // unchanged.
    h = (imageFilter.Red + 100) / 100f;		// -100..100 -> 0..2
    i = (imageFilter.Green + 100) / 100f;	// -100..100 -> 0..2
    s = (imageFilter.Blue + 100) / 100f;	// -100..100 -> 0..2
    a = (imageFilter.Saturation + 100) / 100f;	// -100..100 -> 0..2

    // These are luminance-preserving saturation terms. Saturation -100 gives a = 0, so every output
    // channel becomes 0.3086R+0.6094G+0.0820B, which is grey. Saturation 0 gives a = 1 and x = 0,
    // so the colours are unchanged.
    x = 1 - a;	
    // Example: Saturation 50 gives a = 1.5 and x = -0.5, so y = -0.1543. Pure red then keeps c x
    // 1.3457 in its own channel and gets c x -0.1543 in green and blue, which pushes the colour
    // further from grey.
    y = x * rwgt;
    @as = x * gwgt;
    by = x * bwgt;
    // pixel colorimage I => contrast[ (colorimage I) x (b/w) ]
    // pixel gamma => contrast[ (contrast[ (colorimage I) x (b/w) ])^(adjust)]

    ImageAttributes imgAttributes;
    System.Drawing.Point[] destPara;
    System.Drawing.Rectangle sourceRec;

    Bitmap BmpImage;
    Graphics Graph;

    // First pass: a diagonal matrix that only scales R, G and B by h, i and s. Alpha passes
    // through, and the last row adds no offset.
    float[][] matrixPre = {
new float[] {h,0,0,0,0},
new float[] {0,i,0,0,0},
new float[] {0,0,s,0,0},     // approximate intensity
new float[] {0,0,0,1,0},     // use alpha
new float[] {0,0,0,0,1}};

    imgCM = new ColorMatrix(matrixPre);

    imgAttributes = new ImageAttributes();
    imgAttributes.SetColorMatrix(imgCM);

    // Upper-left, upper-right and lower-left corners at the image's own size, so DrawImage copies
    // without scaling or skew.
    destPara = new System.Drawing.Point[] {
                new System.Drawing.Point(0, 0),
                new System.Drawing.Point(img.Width, 0),
                new System.Drawing.Point(0, img.Height)};
    sourceRec = new System.Drawing.Rectangle(0, 0, img.Width, img.Height);
    BmpImage = new System.Drawing.Bitmap(img.Width, img.Height);
    // Drawing through imgAttributes writes each source pixel into BmpImage after the colour
    // matrix.
    using (Graph = Graphics.FromImage(BmpImage))
    {
        Graph.DrawImage(img, destPara, sourceRec, System.Drawing.GraphicsUnit.Pixel, imgAttributes);
    }

    // The GDI bitmap is copied into a WPF BitmapSource. DeleteObject then frees the handle that
    // GetHbitmap created, and the GDI+ bitmap is disposed.
    IntPtr hBmp = BmpImage.GetHbitmap();
    BitmapSource bMapSrc = System.Windows.Interop.Imaging.
        CreateBitmapSourceFromHBitmap(
                    hBmp,
                    System.IntPtr.Zero,
                    Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()
                    );
    DeleteObject(hBmp);
    BmpImage.Dispose();

    Stream.Dispose();
    // The gain-adjusted result is encoded to BMP again, so the second pass reads pixels whose
    // channels are already scaled. Gains therefore act before saturation, contrast and gamma
    // rather than being merged into one matrix.
    Stream = new System.IO.MemoryStream();
    encoder = new BmpBitmapEncoder();
    encoder.Frames.Add(BitmapFrame.Create(bMapSrc));
    encoder.Save(Stream);

    img = System.Drawing.Image.FromStream(Stream);
    if (null == img)
    {
        return refImgOut;
    }

    // GDI+ multiplies a colour as a row vector by this matrix. Row k holds how input channel k
    // feeds the R, G and B outputs, every diagonal entry is scaled by c for contrast, and the
    // fifth row adds e + b to each channel.
    float[][] matrixPost={

new float[] {c*(y+a),c*y,    c*y,    0, 0},
new float[] {c*@as, c*(@as+a), c*@as, 0, 0},
new float[] {c*by,   c*by,   c*(by+a), 0, 0},     // approximate intensity
new float[] {0,      0,      0,       1, 0},     // use alpha
new float[] {e+b,    e+b,    e+b,     0, 1}

        };

    imgCM = new ColorMatrix(matrixPost);

    imgAttributes = new ImageAttributes();
    imgAttributes.SetColorMatrix(imgCM);
    // w must lie in 0..50 so that the lookup stays inside Gammas, which holds for Gamma within
    // -100..100. Index 25 gives 1.0, so Gamma 0 adds no gamma change.
    imgAttributes.SetGamma(this.Gammas[w]);

    BmpImage = new System.Drawing.Bitmap(img.Width, img.Height);
    using (Graph = Graphics.FromImage(BmpImage))
    {
        Graph.DrawImage(img, destPara, sourceRec, System.Drawing.GraphicsUnit.Pixel, imgAttributes);
    }

    hBmp = BmpImage.GetHbitmap();
    BitmapSource source = System.Windows.Interop.Imaging.
                CreateBitmapSourceFromHBitmap(
                            hBmp,
                            System.IntPtr.Zero,
                            Int32Rect.Empty,
                            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()
                            );
    DeleteObject(hBmp);
    BmpImage.Dispose();

    // The adjusted copy is returned, and imgOriginalSource is left untouched.
    return source;
}



//=================================================================================

public byte[] GetImagePixelsBuffer(BitmapImage inImage)
{
    BitmapImage curImage = inImage;
    int nHeight = curImage.PixelHeight;
    int nWidth = curImage.PixelWidth;
    // Rows are padded to a 4-byte boundary, the row step AdjustMono uses (WIDTH24BYTES). For
    // example, 5 pixels at 24 bpp give 15 bytes, stored as 16.
    int nStride = (curImage.PixelWidth * curImage.Format.BitsPerPixel + 31) / 32 * 4;



    // Holds every row including its padding, in the image's own pixel format. AdjustMono reads 3
    // bytes per pixel, so it matches only 24-bit formats.
    Byte[] pixelBuffer = new byte[curImage.PixelHeight * nStride];
    curImage.CopyPixels(pixelBuffer, nStride, 0);
    return pixelBuffer;
}

//=================================================================================

private int WIDTH24BYTES(int i)
{
    // Bytes per 24-bit row, rounded up to a multiple of 4. Example: 5 pixels give 15 bytes, and
    // (15 + 3) & ~3 = 16.
    return (i * 3 + 3) & (~3);
}
private int WIDTHMONOBYTES(int i)
{
    // Bytes per 1-bit row, rounded up to a multiple of 4. Example: 33 pixels give (33 + 31) / 8 =
    // 8, and 32 pixels give 63 / 8 = 7 & ~3 = 4.
    return ((i + 31) / 8) & (~3);
}

/// <summary>
/// Returns a when x &lt;= a, b when x &gt; b, and x otherwise. Example: CLAMP(0, 300, 255) gives
/// 255 and CLAMP(0, -4, 255) gives 0.
/// </summary>
private int CLAMP(int a, int x, int b)
{
    if (x > a)
    {
        if (x > b)
            return b;
        else
            return x;
    }
    else
    {
        return a;
    }
}

/// <summary>
/// Contrast the specified tmp and howmuch.
/// </summary>
/// <param name="tmp">Temp.</param>
/// <param name="howmuch">Howmuch.</param>
private byte Contrast(int tmp, long howmuch)
{
    // Only the low 8 bits of tmp are used, so the value is always 0..255 before the curve.
    tmp &= MAX_COLOR;
    if (howmuch > 256)
    {
        howmuch |= 0xFFFF0000;
    }
    tmp = CLAMP(0, tmp, MAX_COLOR);

    double ret;
    Int32 tmpRet;
    // howmuch 0 returns tmp unchanged. A positive amount raises tmp to a power below 1, which
    // lifts mid-tones, and a negative one uses a power above 1, which darkens them.
    if (howmuch == 0)
        tmpRet = tmp;
    else if (howmuch > 0)
    {	// >0%
        // Example: howmuch 50 becomes 90, and the exponent is (255 - 90) / 255 = 0.647. tmp 128
        // gives 255 x (128 / 255.5)^0.647, which is about 163.
        howmuch = (howmuch * 180) / 100;
        tmpRet = tmp;
        ret = 255 * Math.Pow((tmpRet / 255.5), ((255 - howmuch) / 255.0));
        tmpRet = (Int32)(ret);
    }
    else
    {	// < 0%
        // Example: howmuch -50 gives scaled = -127, and the exponent is 255 / 128, about 1.99. tmp
        // 128 gives 230 x (128 / 255.1)^1.99, which is about 58. The factor 230 keeps results
        // below 230 in this branch.
        long scaled = (howmuch * 255) / 100;
        tmpRet = tmp;

        // At -100 the exponent's denominator would be 0, so the result is fixed at black instead.
        if (howmuch == -100)
            ret = 0;
        else
            ret = 230 * Math.Pow((tmpRet / 255.1), (255.0 / (scaled + 255.0)));

        tmpRet = (Int32)(ret);
    }
    return (byte)tmpRet;
}
//=================================================================================

private byte Brightness(ushort tmp, short wHowmuch)
{
    Int32 compTmp;
    int tmpComp = (tmp) & MAX_COLOR;
    // The amount is clamped to -100..100, which is a full 255-level shift in either direction.
    if (wHowmuch > 100)
    {
        wHowmuch = 100;
    }
    if (wHowmuch < -100)
    {
        wHowmuch = -100;
    }
    if (wHowmuch != 0)
    {
        // Example: tmp 200 with wHowmuch 20 adds 255 x 20 / 100 = 51 and gives 251. tmp 30 with
        // -20 gives -21, which the return clamps to 0.
        compTmp = tmpComp + (Int32)((1 * 255 * wHowmuch) / 100);
    }
    else
    {
        compTmp = tmpComp;
    }
    return (byte)Math.Min(MAX_COLOR, Math.Max(0, compTmp));
}

//=================================================================================

unsafe byte greyLum(byte* pPixel)
{
    int nRet = 0;
    try
    {
        // Weights 0.299, 0.587 and 0.114 are applied to bytes 0, 1 and 2 in memory order. Their
        // sum is 1.0, so the result stays within 0..255 and is truncated, not rounded.
        nRet = (int)((0.299) * (*pPixel) + (0.587) * (*(pPixel + 1)) + (0.114) * (*(pPixel + 2)));                
    }
    catch (Exception Ex)
    {
        System.Windows.MessageBox.Show(Ex.Message);
    }
    return (byte)nRet;
}
//=================================================================================

unsafe byte pixelIdeal(byte* pPixel)
{
    // During dithering byte 0 holds the grey value, byte 1 collects diffused error toward white
    // and byte 2 collects error toward black, since an unsigned byte cannot hold a negative error.
    // Their net is grey + byte1 - byte2, clamped to 0..255.
    Int32 tempIdeal = *pPixel + *(pPixel + 1) - *(pPixel + 2);
    return (byte)Math.Min(MAX_COLOR, Math.Max(0, tempIdeal));
}
//=================================================================================	

byte pixelBlkWht2(byte ucPixel, byte ucNext, byte ucIdeal, byte rem)
{
    // When a right neighbour exists, near-black pixels become white only if the next pixel is near
    // white, and near-white pixels become white at once.
    if (rem > 0)
    {
        if (ucPixel < ALMOST_BLACK)
        {
            if (ucNext > ALMOST_WHITE)
                return (255);
            else
                return (0);
        }
        else if (ucPixel > ALMOST_WHITE)
            return (255);

        // Edge test: a drop of more than 64 to the next pixel makes this one white, and a rise of
        // more than 64 makes it black. Example: pixel 200 and next 100 give 255 whatever the
        // diffused value.
        if (ucPixel > ucNext)
        {
            if ((ucPixel - ucNext) > BIG_CHANGE)
                return (255);
        }
        else
        {
            if ((ucNext - ucPixel) > BIG_CHANGE)
                return (0);
        }
    }

    // Without a right neighbour, or with no edge, near-black and near-white pixels snap to 0 and
    // 255.
    if (ucPixel < ALMOST_BLACK)
        return (0);
    else if (ucPixel > ALMOST_WHITE)
        return (255);

    // Other pixels are thresholded at mid-grey on their error-adjusted value, so 128 or more gives
    // white.
    return (byte)((ucIdeal > 127) ? 255 : 0);
}
//=================================================================================
unsafe void burkesThis1a(int error, byte* pPixel, int rem)
{
    Int32 font;
    // rem is the number of pixels still to the right on the row, so error is never written past
    // the row's last pixel.
    switch (rem)
    {
        case 0:
            break;
        // With one pixel left, only the next pixel (offset 4, which is byte 1 of the next 3-byte
        // pixel when pPixel is byte 0) gets 8/32 of the error. Example: error 100 adds 25.
        case 1:
            font = (BURKES_D0 * error / BURKES_DIV) + *(pPixel + 4);
            *(pPixel + 4) = (byte)Math.Min(MAX_COLOR, Math.Max(0, font));
            break;
        // With two or more pixels left, the next pixel gets 8/32 and the one after it (offset 7)
        // gets 4/32. Example: error 100 adds 25 and 12, and each sum is clamped to 0..255.
        default:
            font = (BURKES_D1 * error / BURKES_DIV) + *(pPixel + 7);
            *(pPixel + 7) = (byte)Math.Min(MAX_COLOR, Math.Max(0, font));
            font = (BURKES_D0 * error / BURKES_DIV) + *(pPixel + 4);
            *(pPixel + 4) = (byte)Math.Min(MAX_COLOR, Math.Max(0, font));
            break;
    }
}
//=================================================================================	

unsafe void burkesThis2(byte ucBw, byte ucPixel, byte* pPixel, int rem)
{
    // A white result passes its shortfall from white, 255 - ucPixel, with the base moved one byte
    // up. The error therefore lands in byte 2 of the following pixels, the byte that pixelIdeal
    // subtracts.
    if (ucBw > 0)
    {
        burkesThis1a(255 - ucPixel, pPixel + 1, rem);
    }
    else
    {
        // A black result passes its value into byte 1 of the following pixels, the byte that
        // pixelIdeal adds.
        burkesThis1a(ucPixel, pPixel, rem);
        burkesThis1a(255, pPixel, rem);
        if (rem > 0)
            *(pPixel + 4) = (byte)0xFF;
    }
}
//=================================================================================	
unsafe void burkesNext1a(int error, byte* pPixel, int cur, int rem)
{
    Int32 font;
    // pPixel points at the pixel below the current one, and cur is the current column, which is
    // how many pixels lie to the left. Column 0 gets no left spread, column 1 reaches one pixel
    // left (offset -2), and further columns also reach two left (offset -5) at 2/32.
    switch (cur)
    {
        case 0:
            break;
        case 1:
            font = (BURKES_D1 * error / BURKES_DIV) + *(pPixel - 2);
            *(pPixel - 2) = (byte)Math.Min(MAX_COLOR, Math.Max(0, font));
            break;
        default:
            font = (BURKES_D2 * error / BURKES_DIV) + *(pPixel - 5);
            *(pPixel - 5) = (byte)Math.Min(MAX_COLOR, Math.Max(0, font));
            font = (BURKES_D1 * error / BURKES_DIV) + *(pPixel - 2);
            *(pPixel - 2) = (byte)Math.Min(MAX_COLOR, Math.Max(0, font));
            break;
    }
    // Spread to the right of the pixel below depends on rem. Two or more gives 2/32 two to the
    // right and 4/32 one to the right, 1 gives only 4/32 to the right, and 0, at the last column,
    // gives 8/32 to the pixel directly below through offset 1.
    switch (rem)
    {
        default:
            font = (BURKES_D2 * error / BURKES_DIV) + *(pPixel + 7);
            *(pPixel + 7) = (byte)Math.Min(MAX_COLOR, Math.Max(0, font));
            font = (BURKES_D1 * error / BURKES_DIV) + *(pPixel + 4);
            *(pPixel + 4) = (byte)Math.Min(MAX_COLOR, Math.Max(0, font));
            break;
        case 1:
            font = (BURKES_D1 * error / BURKES_DIV) + *(pPixel + 4);
            *(pPixel + 4) = (byte)Math.Min(MAX_COLOR, Math.Max(0, font));
            break;
        case 0:
            font = (BURKES_D0 * error / BURKES_DIV) + *(pPixel + 1);
            *(pPixel + 1) = (byte)Math.Min(MAX_COLOR, Math.Max(0, font));
            break;
    }
}
//=================================================================================	
unsafe void burkesNext2(byte ucBw, byte ucPixel, byte* pPixel, int cur, int rem)
{
    // The same split as burkesThis2: a white result feeds byte 2 of the next row's pixels and a
    // black result feeds byte 1.
    if (ucBw > 0)
    {
        burkesNext1a(255 - ucPixel, pPixel + 1, cur, rem);
    }
    else
    {
        burkesNext1a(ucPixel, pPixel, cur, rem);
        burkesNext1a(255, pPixel, cur, rem);
    }
}
//=================================================================================
	
unsafe void pixelLinerize(byte* pPixel, byte ucMin, byte ucMax)
{
    Int32 tempPixel;
    // Near-white and near-black values snap to 255 and 0 before any stretching.
    if (*pPixel > ALMOST_WHITE)
        tempPixel = 255;
    else if (*pPixel < ALMOST_BLACK)
        tempPixel = 0;
    else
    {
        // Stretches the value to the region's full 0..255 range, then averages it with a curve
        // that lifts mid-tones. Example with min 0 and max 255: 128 stays 128, the curve gives 255
        // - 127 x 127 / 255 = 192, and the result is 64 + 96 = 160. Callers skip this when min
        // equals max, which would divide by zero.
        tempPixel = ((*pPixel - ucMin) * 255) / (ucMax - ucMin);
        Int32 temp = 255 - ((255 - tempPixel) * (255 - tempPixel)) / 255;
        tempPixel = (tempPixel / 2) + (temp / 2);
    }
    *pPixel = (byte)Math.Min(0xFF, Math.Max(0, tempPixel));
}
//=================================================================================	
/// <summary>
/// Images the gray scale enable.
/// </summary>
/// <returns><c>true</c>, if gray scale enable was imaged, <c>false</c> otherwise.</returns>
/// <param name="pColorBuf">P color buffer.</param>
/// <param name="nColorDelta">N color delta.</param>
/// <param name="nLeft">N left.</param>
/// <param name="nTop">N top.</param>
/// <param name="nRight">N right.</param>
/// <param name="nBottom">N bottom.</param>
/// <param name="wIntensity">W intensity.</param>
/// <param name="wContrast">W contrast.</param>
unsafe bool imageGrayScaleEn(byte* pColorBuf, int nColorDelta,
    long nLeft, long nTop, long nRight, long nBottom,
    short wIntensity, short wContrast)
{
    // Rejects a null buffer and amounts outside -100..100 before touching any pixel.
    if (pColorBuf == null)
        return (false);
    if ((wIntensity > 100) || (wIntensity < -100))
        return (false);
    if ((wContrast > 100) || (wContrast < -100))
        return (false);


    // t..b and l..r are inclusive bounds, one less than nBottom and nRight. p is the row stride in
    // bytes and pixels are 3 bytes wide.
    long x, y, l, r, t, b, p;
    t = nTop; b = nBottom - 1;
    p = nColorDelta;
    l = nLeft; r = nRight - 1;
    byte ucMin = 0xFF;
    byte ucMax = 0;
    byte* pPixel;
    int nLines = 3;

    // First pass: each pixel becomes grey with brightness then contrast applied, stored in byte 0
    // with both error bytes zeroed. The minimum and maximum are gathered for the stretch in
    // pixelLinerize.
    for (y = t; y <= b; y++)
    {
        for (x = l; x <= r; x++)
        {
            pPixel = pColorBuf + (y * p) + (x * nLines);
            byte ucPixel = greyLum(pPixel);
            ucPixel = Brightness(ucPixel, wIntensity);
            ucPixel = this.Contrast(ucPixel, wContrast);
            *pPixel = ucPixel;
            *(pPixel + 1) = 0;
            *(pPixel + 2) = 0;
            ucMax = Math.Max(ucMax, ucPixel);
            ucMin = Math.Min(ucMin, ucPixel);
        }
    }
    byte* pPixel2;

    // Second pass, row by row: pPixel walks the row while pPixel2 stays one pixel ahead of it.
    // Rows start at the buffer's row start, so pixels are counted from column 0.
    for (y = t; y <= b; y++)
    {
        pPixel = pColorBuf + (y * p);
        pPixel2 = pPixel;
        for (x = l; x <= r; x++)
        {
            Int32 rem;
            // On the last column pPixel2 does not advance, so the "next" pixel is the current one
            // and rem 0 switches off the edge test.
            if (x == r)
                rem = 0;
            else
                rem = 1;
            if (rem > 0)
                pPixel2 += nLines;
            byte bw, bNext, bAdj;
            byte* pQ;

            // bw and bNext are read before pixelLinerize changes byte 0, so the edge test in
            // pixelBlkWht2 compares unstretched grey values.
            bw = *pPixel;
            bNext = *pPixel2;
            if (ucMin != ucMax)
            {
                pixelLinerize(pPixel, ucMin, ucMax);
            }
            bAdj = pixelIdeal(pPixel);
            // Byte 0 ends as 0 or 255, which is what color2mono reads. Byte 1 is cleared once its
            // error has been used.
            bw = pixelBlkWht2(bw, bNext, bAdj, (byte)(rem));
            *pPixel = bw;
            *(pPixel + 1) = 0;
            // r - x is the number of pixels to the right, so error stays inside the row.
            burkesThis2(bw, bAdj, pPixel, (int)(r - x));
            // The last row has no row below to receive error.
            if (y != b)
            {
                pQ = pPixel + p;
                burkesNext2(bw, bAdj, pQ, (int)(x), rem - 1 + 1);
            }
            pPixel = pPixel2;
        }
    }
    return (true);
}
//=================================================================================
unsafe byte pixelBlkWht1(byte* pPixel, byte ucIdeal, byte rem)
{

    // Near-white and near-black pixels are decided before the edge test, unlike pixelBlkWht2.
    if (*pPixel > ALMOST_WHITE)
        return (255);
    else if (*pPixel < ALMOST_BLACK)
        return (0);

    // Offset 3 is byte 0 of the right neighbour, which at this point still holds its first-pass
    // grey value. A difference of more than 64 forces white or black.
    if (rem > 0)
    {
        if (*pPixel > *(pPixel + 3))	// right pixel
        {
            if ((*pPixel - *(pPixel + 3)) > BIG_CHANGE)
                return (255);
        }
        else
        {
            if ((*(pPixel + 3) - *pPixel) > BIG_CHANGE)
                return (0);
        }
    }

    return (byte)((ucIdeal > 127) ? 255 : 0);
}
//=================================================================================
unsafe bool imageGrayScale(byte* pColorBuf, int nColorDelta,
    long nLeft, long nTop, long nRight, long nBottom,
    short wIntensity, short wContrast)
{
    // Same checks as imageGrayScaleEn: a null buffer or amounts outside -100..100 return false
    // without changes.
    if (pColorBuf == null)
        return (false);
    if ((wIntensity>100) || (wIntensity<-100))
        return (false);
    if ((wContrast>100) || (wContrast<-100))
        return (false);
    long x, y;
    byte ucMin = 0xFF;
    byte ucMax = 0;

    // First pass, as in imageGrayScaleEn: grey, brightness and contrast into byte 0, error bytes
    // zeroed, and the minimum and maximum tracked. nRight and nBottom are exclusive here.
    for (y = nTop; y < nBottom; ++y)
    {
        for (x = nLeft; x < nRight; ++x)
        {
            byte* pPixel = pColorBuf + (y * nColorDelta) + (x * 3);
            byte ucPixel = greyLum(pPixel);
            ucPixel = Brightness(ucPixel, wIntensity);
            ucPixel = Contrast(ucPixel,wContrast);
            *pPixel = ucPixel;
            *(pPixel + 1) = 0;
            *(pPixel + 2) = 0;
            ucMax = Math.Max(ucMax, ucPixel);
            ucMin = Math.Min(ucMin, ucPixel);
        }
    }

    byte *Temp;
    // Second pass: each pixel is stretched, combined with its diffused error, decided and then
    // spreads its error to the right and to the row below. Unlike imageGrayScaleEn, addresses come
    // from x and y, so nLeft is honoured.
    for (y = nTop; y < nBottom; ++y)
    {
        for (x = nLeft; x < nRight; ++x)
        {
            Temp = pColorBuf + (y * nColorDelta) + (x * 3);
            if (ucMin != ucMax)
                pixelLinerize(Temp, ucMin, ucMax);
            byte bAdj = pixelIdeal(Temp);
            int rem;
            if (x == (nRight - 1))
                rem = 0;
            else
                rem = 1;

            // Byte 0 takes the final 0 or 255 and byte 1 is cleared. The spread only writes bytes
            // 1 and 2, so byte 0 keeps the decision for color2mono.
            byte rem2 = pixelBlkWht1(Temp, bAdj, (byte)(rem));

            *Temp = rem2;
            *(Temp + 1) = 0;

            // nRight - x - 1 is the number of pixels still to the right.
            burkesThis2(rem2, bAdj, Temp, (int)(nRight - x - 1));
            // Error goes to the next row only while one exists. x gives the number of pixels to
            // the left, and rem is 1 except at the last column.
            if (y < (nBottom - 1))
            {
                Temp = pColorBuf + ((y + 1) * nColorDelta) + (x * 3);
                burkesNext2(rem2, bAdj, Temp, (int)(x), rem);
            }
        }
    }
    return (true);
}
//=================================================================================

unsafe void color2mono(byte* pColorBits, byte* pMonoBits,
    long lColorDelta, long lMonoDelta,
    long lLeft, long lTop, long lRight, long lBottom)
{
    long x, y;

    // Only byte 0 of each 3-byte pixel is read, and every pixel in the region has its bit set or
    // cleared, so the 1-bit buffer's earlier contents do not matter there.
    for (y = lTop; y < lBottom; y++)
    {
        for (x = lLeft; x < lRight; x++)
        {
            // A non-zero value clears the bit, which is palette index 0 (white) in
            // FromNativePointer, and zero sets it, which is black. Example: x = 10 touches byte 1
            // of the row with mask BIT[2] = 0xDF, which is bit 5.
            if (*(pColorBits + (y * lColorDelta) + (x * 3)) != 0)
            {
                *(pMonoBits + (y * lMonoDelta) + (x / 8)) &= BIT[x % 8];
            }
            else
            {
                *(pMonoBits + (y * lMonoDelta) + (x / 8)) |= (byte)(~BIT[x % 8]);
            }
        }
    }

}
//=================================================================================
unsafe bool imageHalfTone(byte* pBits, long lDelta,
    byte* p1Bits, long lMonoDelta,
    int width, int height,
    int nMatrix, System.Windows.Shapes.Rectangle rect,
    int nContrast)
{

    int x, y, pos, stop, dpt, mi, pv;
    int step = 1;
    int contrast = nContrast;
    long ix = 0;
    long iy = 0;

    // step is fixed at 1, so every row runs left to right from column 0 over rect.Width pixels. ix
    // and iy stay 0.
    for (y = 0; y < rect.Height; y++)
    {
        if (step == 1)
        {	//forward
            pos = 0; stop = (int)rect.Width;
        }
        else
        {	//reverse
            pos = (int)rect.Width; stop = 0;
        }
        for (x = pos; x != stop; x += step)
        {
            // Byte offset of the pixel: the row times the stride plus the column times 3.
            dpt = (int)((y + ix) * lDelta + (x + iy) * 3);
            // Each byte gets the contrast curve, is inverted so that higher means darker, and is
            // weighted 11, 59 and 30 out of 100 for bytes 0, 1 and 2. pv therefore runs from 0
            // (white) to 255 (black).
            pv = ((Contrast(*(pBits + dpt), contrast) ^ 0xFF) * 11
                + (Contrast(*(pBits + dpt + 1), contrast) ^ 0xFF) * 59
                + (Contrast(*(pBits + dpt + 2), contrast) ^ 0xFF) * 30) / 100;

            // Pure white and pure black skip the screen, so they are never broken into dots.
            if (pv == 0)
            {
                *(p1Bits + ((y + ix) * lMonoDelta) + ((x + iy) / 8)) &= BIT[(x + iy) % 8];
                continue;
            }
            else if (pv == 255)
            {
                *(p1Bits + ((y + ix) * lMonoDelta) + ((x + iy) / 8)) |= (byte)~BIT[(x + iy) % 8];
                continue;
            }

            // Other values are compared with the screen entry for this position.
            if (nMatrix == 1)
                mi = dot_8x8_45[(x % 8), (y % 8)];
            else
                mi = dot_6x6_45[(x % 6), (y % 6)];

            // pv below the entry gives a white pixel, otherwise black. Example: pv 100 at x 0, y 0
            // of the 8x8 screen meets 151 and stays white, while at x 5, y 2 it meets 23 and turns
            // black. Darker pixels pass more entries, so more dots turn black.
            if (pv < mi)
                *(p1Bits + ((y + ix) * lMonoDelta) + ((x + iy) / 8)) &= BIT[(x + iy) % 8];
            else
                *(p1Bits + ((y + ix) * lMonoDelta) + ((x + iy) / 8)) |= (byte)~BIT[(x + iy) % 8];
        }//for x
    }//for y
    return (true);
}
//=================================================================================
unsafe bool imageLineArt(byte* buf, int lColorDelta,
    long lLeft, long lTop, long lRight, long lBottom,
    int nThreshold)
{
    long x, y;
    for (y = lTop; y < lBottom; y++)
    {
        for (x = lLeft; x < lRight; x++)
        {
            byte* pixel;
            byte bw;
            pixel = buf + (y * lColorDelta) + (x * 3);
            bw = greyLum(pixel);
            // Example with nThreshold 128: grey 129 becomes 255 (white) and grey 128 becomes 0
            // (black), and color2mono turns these into bits.
            if (bw > nThreshold)
                bw = 0xFF;
            else
                bw = 0;
            *pixel = bw;
        }
    }
    return (true);
}
//=================================================================================
unsafe bool Dither24to1(byte* pBits, long lDelta,
    byte* p1Bits, long lMonoDelta, ushort wDither, bool bEnhanced,
    System.Windows.Shapes.Rectangle rect, bool bUv, int nBrightness, int nContrast, int nThreshold)
{
    if (pBits == null)
        return false;

    int width = (int)rect.Width;
    int height = (int)rect.Height;
    Int16 _Brightness = (Int16)nBrightness;
    Int16 _Contrast = (Int16)nContrast;

    // With bUv set, brightness and contrast are forced to 0 and so have no effect.
    if (bUv == true)
    {
        _Brightness = 0;
        _Contrast = 0;
    }


    // wDither 2 selects the 8x8 screen and wDither 1 the 6x6 screen. Other modes ignore nMatrix.
    int nMatrix = (wDither == 2) ? 1 : 0;

    // Mode 0 is error diffusion (imageGrayScaleEn when bEnhanced, otherwise imageGrayScale)
    // followed by color2mono, modes 1 and 2 are halftone screens written straight into p1Bits, and
    // mode 3 is a fixed threshold followed by color2mono.
    switch (wDither)
    {
        case 0:
            if (bEnhanced == true)
            {
                imageGrayScaleEn(pBits, (int)lDelta, 0, 0, (long)rect.Width, (long)rect.Height, _Brightness, _Contrast);
            }
            else
            {
                imageGrayScale(pBits, (int)lDelta, 0, 0, (long)rect.Width, (long)rect.Height, _Brightness, _Contrast);
            }
            color2mono(pBits, p1Bits, lDelta, lMonoDelta, 0, 0, (long)rect.Width, (long)rect.Height);
            break;
        case 1:
        case 2:
            imageHalfTone(pBits, lDelta, p1Bits, lMonoDelta, width, height, nMatrix, rect, _Contrast);
            break;
        case 3:
            imageLineArt(pBits, (int)lDelta, 0, 0, (long)rect.Width, (long)rect.Height, nThreshold);
            color2mono(pBits, p1Bits, lDelta, lMonoDelta, 0, 0, (long)rect.Width, (long)rect.Height);
            break;
        // Any other mode returns false before either buffer is touched.
        default:
            return false;
    }
    return true;
}

unsafe void AdjustMono(byte* pBuffer,int imgWidth, int imgHeight,byte* pMonoBuffer,
    ushort wDither, bool bBottomUp, int nBrightness, int nContrast, int nThreshold)
{
    // The WPF Rectangle only carries the width and height that Dither24to1 and imageHalfTone read.
    System.Windows.Shapes.Rectangle tRect = new System.Windows.Shapes.Rectangle();
    tRect.Width = imgWidth;
    tRect.Height = imgHeight;


    // With bBottomUp both strides are negated, so each y step moves to lower addresses. The public
    // overload passes false, so rows run top-down.
    int sign = bBottomUp ? -1 : 1;
    int lColorDelta = sign * WIDTH24BYTES(imgWidth);

    sign = bBottomUp ? -1 : 1;
    int lMonoDelta = sign * WIDTHMONOBYTES(imgWidth);
    Dither24to1(pBuffer, lColorDelta, pMonoBuffer, lMonoDelta, wDither, true, tRect, false,
        nBrightness, nContrast, nThreshold);
    
}

public BitmapSource FromNativePointer(byte[] pData, int w, int h)
{
    System.Windows.Media.PixelFormat format = PixelFormats.Default;

    format = System.Windows.Media.PixelFormats.Indexed1;

    // Palette index 0 is white and index 1 is black, which matches the bit meanings of color2mono
    // and imageHalfTone.
    BitmapPalette myPalette = new BitmapPalette(new List<System.Windows.Media.Color>() { Colors.White, Colors.Black });

    WriteableBitmap bmp = new WriteableBitmap(w, h, 96, 96, format, myPalette);

    // pData must hold WIDTHMONOBYTES(w) x h bytes, the same padded layout that the mono buffer is
    // built with.
    int widthsize = WIDTHMONOBYTES(w);
    bmp.WritePixels(new Int32Rect(0, 0, w, h), pData, widthsize, 0);

    return bmp;
}

public unsafe ImageSource AdjustMono(System.Windows.Controls.Image img, int nDither, int nBrightness, int nContrast, int nThreshold)
{
    // img.Source must be a BitmapImage in a 24-bit format. Its pixels are copied first, so
    // dithering changes only the copy, and the original image is left as it is.
    BitmapImage Image = img.Source as BitmapImage;
    Byte[] Pixels = GetImagePixelsBuffer(Image);

    // A zeroed 1-bit buffer with rows padded to 4 bytes.
    Byte[] GrayImagePixels = new Byte[WIDTHMONOBYTES(Image.PixelWidth) * Image.PixelHeight];

    // Both arrays are pinned so that the pointer-based dithering can write into them without the
    // garbage collector moving them.
    fixed (byte* ptrPixels = Pixels)
    {
        fixed (byte* ptrMonoBits = GrayImagePixels)
        {
            AdjustMono(ptrPixels, Image.PixelWidth, Image.PixelHeight, ptrMonoBits, (ushort)nDither, false, nBrightness, nContrast, nThreshold);
            Marshal.Copy((IntPtr)ptrMonoBits, GrayImagePixels, 0, GrayImagePixels.Length);
        }
    }

    BitmapSource bitmapsource =FromNativePointer(GrayImagePixels,Image.PixelWidth,Image.PixelHeight); 

    return bitmapsource;
}




//=================================================================================
#region Getters and Setters ----------------------------------------------------

///<summary>
///Getter and Setter for the Calibrate Params.
///</summary>
public CalOptimize_Calibrate Calibrate
{
    get { return _Calibrate; }
    set 
    {
        // Replaces the whole settings object and notifies bindings. The same pattern holds for the
        // setters below.
        _Calibrate = value;
        OnPropertyChanged("Calibrate");
    }
}

///<summary>
///Getter and Setter for the Color Adjustments.
///</summary>
public CalOptimize_ColorAdjustments ColorAdjustments
{
    get
    {
        return _ColorAdjustments;
    }
    set
    {
        _ColorAdjustments = value;
        OnPropertyChanged("ColorAdjustments");
    }

}
///<summary>
///Getter and Setter for the Black Optimization.
///</summary>
public CalOptimize_BlackOptimization BlackOptimization
{
    get
    {
        return _BlackOptimization;
    }
    set
    {
        _BlackOptimization = value;
        OnPropertyChanged("BlackOptimization");
    }
}

///<summary>
///Getter and Setter for the LUTPath.
///</summary>
public string LUTPath
{
    get { return _LUTPath; }
    set
    {
        _LUTPath = value;
        OnPropertyChanged("LUTPath");
    }
}

#endregion

//================================================================================

/// <summary>
/// Gets the calibrate and optimize.
/// </summary>
public void GetCalibrateAndOptimize()
{
    // The communication call fills Page.Calibrate by ref, so it is created first if missing.
    if (Page.Calibrate == null)
        Page.Calibrate = new CalOptimize_Calibrate();
    CommError Error = new CommError();
    (Application.Current as App).Communication.GetCalibrateSettings(ref Page.Calibrate,ref Error);
    _Calibrate = Page.Calibrate;

    // Apply is enabled only when a custom LUT path is known. Null and empty both disable it.
    if ((_Calibrate.CustomLUT == null) || (_Calibrate.CustomLUT.Length == 0))
        _Calibrate.EnableApply = false;
    else
        _Calibrate.EnableApply = true;

    OnPropertyChanged("Calibrate");

    // The trailing backslash lets a file name be appended directly to this folder path.
    LUTPath = Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + "\\ZXP Series 9\\LUTs\\";
    OnPropertyChanged("LUTPath");

}

/// <summary>
/// Gets the calibrate setting completed.
/// </summary>
/// <param name="Request">Request.</param>
public void GetCalibrateSetting_Completed(ref CommRequest Request)
{

}


//================================================================================================
// Methods used to perform Interaction between Devmode and GUI
//================================================================================================

#region Devmode and GUI ------------------------------------------------------

/// <summary>
/// Fills the colorOPimization
/// </summary>
public void Fill_ColorOptimization()
{
    // Color adjustment is disabled for the CR80_MINUS_760 and SHEET media types and enabled for
    // any other.
    if (viewModel_Page.devmode.dm.dmMediaType == (short)DEVMODE.MediaTypesEnum.CR80_MINUS_760 ||
       viewModel_Page.devmode.dm.dmMediaType == (short)DEVMODE.MediaTypesEnum.SHEET)
        _ColorAdjustments.Disable = true;
    else
        _ColorAdjustments.Disable = false;
    _ColorAdjustments.Brightness = viewModel_Page.devmode.brightness;
    _ColorAdjustments.Blue = viewModel_Page.devmode.blue;
    _ColorAdjustments.Contrast = viewModel_Page.devmode.contrast;
    _ColorAdjustments.Gamma = viewModel_Page.devmode.gamma;
    _ColorAdjustments.Green = viewModel_Page.devmode.green;
    _ColorAdjustments.Red = viewModel_Page.devmode.red;
    _ColorAdjustments.Saturation = viewModel_Page.devmode.saturation;
    _ColorAdjustments.SharpeningFilter = viewModel_Page.devmode.sharpeningFilter;
    // The backing field is set directly to avoid the Filter setter, which would write
    // SharpeningFilter back again. "Filter" is raised by hand at the end.
    _Filter = (SharpnessLevelEnum)viewModel_Page.devmode.sharpeningFilter;
    _ColorAdjustments.Preheat = viewModel_Page.devmode.colorPreHeat;

    // Yellow, magenta and cyan are the printer's user power offsets. The ratio flag is true only
    // when all three are equal.
    CommError Error = new CommError();
    (Application.Current as App).Communication.GetColorAdjustments(ref _ColorAdjustments, ref Error);
    if (_ColorAdjustments.Yellow == _ColorAdjustments.Magenta &&
        _ColorAdjustments.Magenta == _ColorAdjustments.Cyan)
        _ColorAdjustments.MaintainYMCRatio = true;
    else
        _ColorAdjustments.MaintainYMCRatio = false;
    OnPropertyChanged("ColorAdjustments");
    OnPropertyChanged("Filter");
}

/// <summary>
/// Fills the black colorOPimization
/// </summary>
public void Fill_BlackOptimization()
{
    // Each side counts as black-capable when its panel flags include the Monochrome bit. The
    // section is enabled if either side has it.
    if ((((byte)viewModel_Page.devmode.frontColor & (byte)DEVMODE.PanelOptions.Monochrome) == (byte)DEVMODE.PanelOptions.Monochrome) ||
       (((byte)viewModel_Page.devmode.backColor & (byte)DEVMODE.PanelOptions.Monochrome) == (byte)DEVMODE.PanelOptions.Monochrome))
            _BlackOptimization.Disable = false;
    else
        _BlackOptimization.Disable = true;

    // The front side is shown when it is monochrome, otherwise the back side, even if the back is
    // not monochrome either.
    if (((byte)viewModel_Page.devmode.frontColor & (byte)DEVMODE.PanelOptions.Monochrome) == (byte)DEVMODE.PanelOptions.Monochrome)
    {
        _BlackOptimization.FrontDisable = false;
        _Side = BlackSide.Front;
    }
    else
    {
        _BlackOptimization.FrontDisable = true;
        _Side = BlackSide.Back;
    }
    if (((byte)viewModel_Page.devmode.backColor & (byte)DEVMODE.PanelOptions.Monochrome) == (byte)DEVMODE.PanelOptions.Monochrome)
        _BlackOptimization.BackDisable = false;
    else
        _BlackOptimization.BackDisable = true;

    // Both sides get their stored values; the Side setter shows the chosen side's.
    CommError Error = new CommError();
    (Application.Current as App).Communication.GetBlackOptimizationIntensity(ref _BlackOptimization, ref Error);
    // Array.IndexOf gives -1 when the side's kMode is not in _KModes.
    _BlackOptimization.FOptimization = Array.IndexOf(_KModes, viewModel_Page.devmode.frontMono.kMode);
    _BlackOptimization.FConversion = GetMonoOptionToConversion(viewModel_Page.devmode.frontMono.monoOption, viewModel_Page.devmode.frontMono.kMode);
    _BlackOptimization.FThreshold = viewModel_Page.devmode.frontMono.threshold;
    _BlackOptimization.FBrightness = viewModel_Page.devmode.frontMono.brightness;
    _BlackOptimization.FContrast = viewModel_Page.devmode.frontMono.contrast;
    _BlackOptimization.FPreheat = viewModel_Page.devmode.frontMono.kPreHeat;
    _BlackOptimization.BOptimization = Array.IndexOf(_KModes, viewModel_Page.devmode.backMono.kMode);
    _BlackOptimization.BConversion = GetMonoOptionToConversion(viewModel_Page.devmode.backMono.monoOption, viewModel_Page.devmode.backMono.kMode);
    _BlackOptimization.BThreshold = viewModel_Page.devmode.backMono.threshold;
    _BlackOptimization.BBrightness = viewModel_Page.devmode.backMono.brightness;
    _BlackOptimization.BContrast = viewModel_Page.devmode.backMono.contrast;
    _BlackOptimization.BPreheat = viewModel_Page.devmode.backMono.kPreHeat;
    // Going through the Side setter copies the chosen side's stored values into the shared fields
    // that the page shows.
    Side = _Side;

    // Sets Side again after the work already queued on the UI dispatcher has run, since
    // BeginInvoke does not run the action at once.
    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
    {
        _BlackOptimization.Side = (int)_Side;
    }));
    
    

    OnPropertyChanged("BlackOptimization");
    OnPropertyChanged("Side");
}

/// <summary>
/// Gets the m o n o_ opti o n_ to_ conversion.
/// </summary>
/// <returns>The m o n o_ opti o n_ to_ conversion.</returns>
/// <param name="Conv">Conv.</param>
public int GetMonoOptionToConversion(MonoConvTypeEnum Conv, ZMOTIFPRINTERLib.KPanelOptimizationEnum nRet)
{

    // The conversion index depends on both the chosen conversion type and the side's panel mode.
    // Barcode, Text and Photo use one mapping, Mixed uses another, and any other mode gives 0.
    switch (nRet)
    {
        case ZMOTIFPRINTERLib.KPanelOptimizationEnum.Barcode:
        case ZMOTIFPRINTERLib.KPanelOptimizationEnum.Text:
        case ZMOTIFPRINTERLib.KPanelOptimizationEnum.Photo:
            if (Conv == MonoConvTypeEnum.Local)
                return 1;
            else if (Conv == MonoConvTypeEnum.LocalDiffusion)
                return 2;
            else
                return 0;
        // For Mixed this is the inverse of GetMonoCoversionTypeFromConversions for its four types.
        // For Barcode, Text and Photo, index 2 means LocalDiffusion, while that method maps 2 to
        // LAD.
        case ZMOTIFPRINTERLib.KPanelOptimizationEnum.Mixed:
            if (Conv == MonoConvTypeEnum.LAD)
                return 2;
            else if (Conv == MonoConvTypeEnum.OrderedDitheringFine)
                return 0;
            else if (Conv == MonoConvTypeEnum.LocalDiffusion)
                return 3;
            else
                return 1;
    }
    return 0;
}

/// <summary>
/// Gets the m o n o_ coversion_ type_ from_ conversions.
/// </summary>
/// <returns>The m o n o_ coversion_ type_ from_ conversions.</returns>
/// <param name="nValue">N value.</param>
public MonoConvTypeEnum GetMonoCoversionTypeFromConversions(int nValue)
{
    // Maps a conversion index back to a type. Index 0 and any value outside 0..3 give
    // OrderedDitheringFine.
    switch (nValue)
    {
        case 0:
            return MonoConvTypeEnum.OrderedDitheringFine;
        case 1:
            return MonoConvTypeEnum.Local;
        case 2:
            return MonoConvTypeEnum.LAD;
        case 3:
            return MonoConvTypeEnum.LocalDiffusion;
        default:
            return MonoConvTypeEnum.OrderedDitheringFine;
    }
}


#endregion
//================================================================================================
// Command Methods Used to Send Commands to the Printer Communication
//================================================================================================
#region Commands -------------------------------------------------------------

/// <summary>
/// Gets the command save setting.
/// </summary>
/// <value>The command save setting.</value>
public ICommand cmdSaveSetting
{
    get
    {
        // Each read builds a new command bound to the handler. The other command properties below
        // follow the same pattern.
        return new PageCommand(this.SaveSetting_Clicked);
    }
}
/// <summary>
/// Saves the setting clicked.
/// </summary>
/// <param name="Parameter">Parameter.</param>
private void SaveSetting_Clicked(object Parameter)
{
    if (ValidatePage)
    {
        // The seven fields are checked in order. The first value outside its min..max range shows
        // a message and stops the save, so nothing is sent.
        if (_Calibrate.TopSingle.val < _Calibrate.TopSingle.min || _Calibrate.TopSingle.val > _Calibrate.TopSingle.max)
        {
            MessageBox.Show("Please enter a valid value for Top single", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        else if (_Calibrate.TopDouble.val < _Calibrate.TopDouble.min || _Calibrate.TopDouble.val > _Calibrate.TopDouble.max)
        {
            MessageBox.Show("Please enter a valid value for Top double", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        else if (_Calibrate.BottomSingle.val < _Calibrate.BottomSingle.min || _Calibrate.BottomSingle.val > _Calibrate.BottomSingle.max)
        {
            MessageBox.Show("Please enter a valid value for Bottom single", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        else if (_Calibrate.BottomDouble.val < _Calibrate.BottomDouble.min || _Calibrate.BottomDouble.val > _Calibrate.BottomDouble.max)
        {
            MessageBox.Show("Please enter a valid value for Bottom double", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        else if (_Calibrate.FilmPrintXOffset.val < _Calibrate.FilmPrintXOffset.min || _Calibrate.FilmPrintXOffset.val > _Calibrate.FilmPrintXOffset.max)
        {
            MessageBox.Show("Please enter a valid value for Film print X offset", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        else if (_Calibrate.FilmPrintyOffset.val < _Calibrate.FilmPrintyOffset.min || _Calibrate.FilmPrintyOffset.val > _Calibrate.FilmPrintyOffset.max)
        {
            MessageBox.Show("Please enter a valid value for Film print Y offset", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        else if (_Calibrate.PrintheadResistance.val < _Calibrate.PrintheadResistance.min || _Calibrate.PrintheadResistance.val > _Calibrate.PrintheadResistance.max)
        {
            MessageBox.Show("Please enter a valid value for Print head resistance", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }
        else
        {
            // The settings are sent synchronously, and an empty error description counts as
            // success.
            CommError Error=new CommError();
            try
            {       
               (Application.Current as App).Communication.SetPrinterSettings(ref _Calibrate,ref Error);
                if (Error.description.Length == 0)
                    MessageBox.Show("Printer settings have been saved successfully", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
                else
                    MessageBox.Show(Error.description, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }
    }
}

/// <summary>
/// Gets the profile.
/// </summary>
/// <value>The profile.</value>
public string[] Profile
{
    get {
        return _Profile;
    }
}

/// <summary>
/// Gets the preview profile.
/// </summary>
/// <value>The preview profile.</value>
public ObservableCollection<string> PreviewProfile
{
    get
    {
        return _PreviewProfile;
    }
    set
    {
        _PreviewProfile = value;
        OnPropertyChanged("PreviewProfile");
    }
}

private bool _EnablePreview;

/// <summary>
/// Determines whether this instance is enable preview.
/// </summary>
/// <returns><c>true</c> if this instance is enable preview; otherwise, <c>false</c>.</returns>
public bool EnablePreview
{
    get
    {
        return _EnablePreview;
    }
    set
    {
        _EnablePreview = value;
        OnPropertyChanged("EnablePreview");
    }
}

public SharpnessLevelEnum _Filter;

/// <summary>
/// Gets the filter.
/// </summary>
/// <returns>The filter.</returns>
public SharpnessLevelEnum Filter
{
    get
    {
        return _Filter;
    }
    set
    {
        _Filter = value;
        OnPropertyChanged("Filter");
        // Keeps the settings object in step with the page's filter. The two enums share a name in
        // different namespaces and are converted by numeric value.
        _ColorAdjustments.SharpeningFilter = (ZMOTIFPRINTERLib.SharpnessLevelEnum)_Filter;
        OnPropertyChanged("ColorAdjustments");
    }
}

/// <summary>
/// Gets the command save color.
/// </summary>
/// <value>The command save color.</value>
public ICommand cmdSaveColor
{
    get
    {
        return new PageCommand(this.SaveColor_Click);
    }
}

/// <summary>
/// Saves the color saving completed.
/// </summary>
/// <param name="Request">Request.</param>
private void SaveColor_Completed(ref CommRequest Request)
{
    // The request's response data carries the CommError from the printer call, and an empty
    // description means the printer accepted the values.
    CommError Error = (CommError)Request.responseData;
    if (Error.description.Length == 0)
    {
        // The adjustments are copied into the shared devmode only after the printer succeeds. The
        // sbyte casts assume the -100..100 slider ranges.
        viewModel_Page.devmode.brightness = (sbyte)_ColorAdjustments.Brightness;
        viewModel_Page.devmode.contrast = (sbyte)_ColorAdjustments.Contrast;
        viewModel_Page.devmode.sharpeningFilter = (ZMOTIFPRINTERLib.SharpnessLevelEnum)_Filter;
        viewModel_Page.devmode.colorPreHeat = (sbyte)_ColorAdjustments.Preheat;
        viewModel_Page.devmode.red = (sbyte)_ColorAdjustments.Red;
        viewModel_Page.devmode.green = (sbyte)_ColorAdjustments.Green;
        viewModel_Page.devmode.blue = (sbyte)_ColorAdjustments.Blue;
        viewModel_Page.devmode.gamma = (sbyte)_ColorAdjustments.Gamma;
        viewModel_Page.devmode.saturation = (sbyte)_ColorAdjustments.Saturation;

        // Standalone mode stores the devmode through SavePrinterSetting. Otherwise it is written
        // as XML named after the selected printer in the shared Config folder.
        if ((Application.Current as App).Standalone == true)
        {
            if (this.SavePrinterSetting(viewModel_Page.devmode) == true)
                MessageBox.Show("Settings saved successfully", "ZXPToolbox", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show("Failed to save settings", "ZXPToolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        else
        {
            DevModeParser Parser = new DevModeParser();
            string strLoctaion = System.Environment.GetEnvironmentVariable("ALLUSERSPROFILE") +
                "\\ZXP Series 9\\Config\\" +
                (Application.Current as App).SelectedPrinterName + ".xml";
            if (Parser.SaveDevmodeXML(strLoctaion, ref viewModel_Page.devmode) == true)
                MessageBox.Show("Settings saved successfully", "ZXPToolbox", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show("Failed to save settings", "ZXPToolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
    else
        MessageBox.Show(Error.description, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
}
public void SaveColor_Click(object Parameter)
{
    // The whole _ColorAdjustments object goes with the request, and SaveColor_Completed runs when
    // the reply arrives.
    if (ValidatePage)
    {
        CommRequest request = new CommRequest();
        request.requestType = CommRequestType.SetColorAdjustments;
        request.requestData = _ColorAdjustments;
        request.callBackFunction = SaveColor_Completed;
        App.SendRequest(request);
    }
}
 
/// <summary>
/// Gets the save profile.
/// </summary>
/// <value>The command save.</value>
public ICommand cmdSave
{
    get
    {
        return new PageCommand(this.SaveProfile_Click);
    }
}

/// <summary>
/// Saves the Profile.
/// </summary>
/// <param name="parameter">Parameter.</param>
private void SaveProfile_Click(object parameter)
{
    // Nothing is saved while no profile name is chosen.
    if (ColorAdjustments.SaveProfile.Length > 0)
    {
        ZMotifDevMode DevMode = new ZMotifDevMode();
        DevMode = viewModel_Page.devmode;

        DevMode.brightness = (sbyte)_ColorAdjustments.Brightness;
        DevMode.blue = (sbyte)_ColorAdjustments.Blue;
        DevMode.contrast = (sbyte)_ColorAdjustments.Contrast;
        DevMode.gamma = (sbyte)_ColorAdjustments.Gamma;
        DevMode.green = (sbyte)_ColorAdjustments.Green;
        DevMode.red = (sbyte)_ColorAdjustments.Red;
        DevMode.saturation = (sbyte)_ColorAdjustments.Saturation;
        DevMode.sharpeningFilter = (ZMOTIFPRINTERLib.SharpnessLevelEnum)_Filter;
        DevMode.colorPreHeat = (sbyte)_ColorAdjustments.Preheat;
        DevModeParser Parser = new DevModeParser();
        // The profile is written under the shared Config folder with the chosen name as the file
        // name, so a name reused from Profile overwrites that file.
        string strLoctaion = System.Environment.GetEnvironmentVariable("ALLUSERSPROFILE") +
                "\\ZXP Series 9\\Config\\" +
                ColorAdjustments.SaveProfile;
        Parser.SaveDevmodeXML(strLoctaion, ref DevMode);

    }
}
 
/// <summary>
/// Gets the preview.
/// </summary>
/// <value>The command preview.</value>
public ICommand cmdPreview
{
    get
    {
        return new PageCommand(this.PreviewProfile_click);
    }
}
/// <summary>
/// Previews the profile.
/// </summary>
/// <param name="parameter">Parameter.</param>
private void PreviewProfile_click(object parameter)
{
    if (_ColorAdjustments.PreviewProfile.Length > 0)
    {

        DevModeParser Parser=new DevModeParser();
        ZMotifDevMode DevMode=new ZMotifDevMode ();
        string strLoctaion = System.Environment.GetEnvironmentVariable("ALLUSERSPROFILE") +
                "\\ZXP Series 9\\Config\\" +
                _ColorAdjustments.PreviewProfile;
        // A profile is read only if it was saved before, otherwise the user is told and nothing
        // changes.
        if (!File.Exists(strLoctaion))
        {
            MessageBox.Show("Profile " + _ColorAdjustments.PreviewProfile + " has not been saved", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        // The whole XML file is read and parsed into a new devmode, and only its colour fields are
        // copied.
        StreamReader Reader = new StreamReader(strLoctaion);
        string Content = Reader.ReadToEnd();
        Reader.Close();
        Parser.ParseDevmodeXML(ref Content, ref DevMode);
        _ColorAdjustments.Brightness = DevMode.brightness;
        _ColorAdjustments.Blue = DevMode.blue;
        _ColorAdjustments.Contrast = DevMode.contrast;
        _ColorAdjustments.Gamma = DevMode.gamma;
        _ColorAdjustments.Green = DevMode.green;
        _ColorAdjustments.Red = DevMode.red;
        _ColorAdjustments.Saturation = DevMode.saturation;
        _ColorAdjustments.SharpeningFilter = DevMode.sharpeningFilter;
        // As in Fill_ColorOptimization, the field is set directly and "Filter" is raised by hand.
        _Filter = (SharpnessLevelEnum)_ColorAdjustments.SharpeningFilter;
        _ColorAdjustments.Preheat = DevMode.colorPreHeat;

        OnPropertyChanged("ColorAdjustments");
        OnPropertyChanged("Filter");
        // Reloads the black optimization values from the shared devmode and the printer, not from
        // the profile.
        this.Fill_BlackOptimization();
    }
}

/// <summary>
/// Gets the color adjustments.
/// </summary>
/// <returns>The color adjustments.</returns>
public CalOptimize_ColorAdjustments GetColorAdjustments()
{
    return _ColorAdjustments;
}

/// <summary>
/// Gets the command restore defaults.
/// </summary>
/// <value>The command restore defaults.</value>
public ICommand cmdRestoreDefaults
{
    get
    {
        return new PageCommand(this.RestoreDefaultColor_Click);
    }
}


/// <summary>
/// Four fixed optimization names for the page.
/// </summary>
string[] _OptimizationSettings = { "Text", "Barcode", "Mixed", "Pictures" };

/// <summary>
/// Gets the optimization settings.
/// </summary>
/// <value>The optimization settings.</value>
public string[] OptimizationSettings
{
    get
    {
        return _OptimizationSettings;
    }
}

BlackSide _Side;

/// <summary>
/// Gets the side.
/// </summary>
/// <returns>The side.</returns>
public BlackSide Side
{
    get
    {
        return _Side;
    }
    set
    {
        _Side = value;
        OnPropertyChanged("Side");
        // The shared Brightness, Contrast, Threshold, Preheat, Optimization, Conversion and
        // Intensity fields show one side at a time. This setter copies from the F or B values into
        // them and not back.
        _BlackOptimization.Side = (int)_Side;
        if(_Side== BlackSide.Front)
        {
            _BlackOptimization.Brightness = _BlackOptimization.FBrightness;
            _BlackOptimization.Contrast = _BlackOptimization.FContrast;
            _BlackOptimization.Threshold = _BlackOptimization.FThreshold;
            _BlackOptimization.Preheat = _BlackOptimization.FPreheat;
            _BlackOptimization.Optimization = _BlackOptimization.FOptimization;
            // Conversion is recomputed from the devmode's mono options instead of copied from
            // FConversion.
            _BlackOptimization.Conversion = GetMonoOptionToConversion(viewModel_Page.devmode.frontMono.monoOption, viewModel_Page.devmode.frontMono.kMode);
            _BlackOptimization.Intensity = _BlackOptimization.FIntensity;
        }
        else
        {
            _BlackOptimization.Brightness = _BlackOptimization.BBrightness;
            _BlackOptimization.Contrast = _BlackOptimization.BContrast;
            _BlackOptimization.Threshold = _BlackOptimization.BThreshold;
            _BlackOptimization.Preheat= _BlackOptimization.BPreheat;
            _BlackOptimization.Optimization = _BlackOptimization.BOptimization;
            _BlackOptimization.Conversion = GetMonoOptionToConversion(viewModel_Page.devmode.backMono.monoOption, viewModel_Page.devmode.backMono.kMode);
            _BlackOptimization.Intensity=_BlackOptimization.BIntensity;
        }
       
        OnPropertyChanged("BlackOptimization");

        
    }
}


/// <summary>
/// Gets the black save.
/// </summary>
/// <value>The command black save.</value>
public ICommand cmdBlackSave
{
    get
    {
        return new PageCommand(this.BlackSave_Click);
    }
}
/// <summary>
/// Blacks the save click.
/// </summary>
/// <param name="Parameter">Parameter.</param>
private void BlackSave_Click(object Parameter)
{
    // The request carries the whole _BlackOptimization object, and BlackSave_Completed handles the
    // reply.
    if (ValidatePage)
    {
        CommRequest request = new CommRequest();
        request.requestType = CommRequestType.SetBlackOptimization;
        request.requestData = _BlackOptimization;
        request.callBackFunction = BlackSave_Completed;
        App.SendRequest(request);
    }
}

/// <summary>
/// Gets the black restore defaults.
/// </summary>
/// <value>The command black restore defaults.</value>
public ICommand cmdBlackRestoreDefaults
{
    get
    {
        return new PageCommand(this.BlackRestoreDefaults_Click);
    }
}
/// <summary>
/// Blacks the restore defaults click.
/// </summary>
/// <param name="Parameter">Parameter.</param>
public void BlackRestoreDefaults_Click(object Parameter)
{
    // Only the shared, currently shown fields are reset. The per-side values and the printer stay
    // unchanged until a save.
    _BlackOptimization.Brightness = 0;
    _BlackOptimization.Contrast = 0;
    _BlackOptimization.Threshold = 128;
    _BlackOptimization.Preheat = 0;
    _BlackOptimization.Intensity = 0;
    _BlackOptimization.Optimization = 2;
    _BlackOptimization.Conversion = 1;
    OnPropertyChanged("BlackOptimization");
}


/// <summary>
/// Gets the browse LU.
/// </summary>
/// <value>The command browse LU.</value>
public ICommand cmdBrowseLUT
{
    get
    {
        return new PageCommand(this.BrowseLUT_Click);
    }
}
/// <summary>
/// Browses the LUT click.
/// </summary>
/// <param name="Parameter">Parameter.</param>
public void BrowseLUT_Click(object Parameter)
{
    DialogTitle = "Select a LUT filename";
    // This local Filter hides the Filter property within this method.
    string Filter = "Printer configuration files (*.xml)|*.xml|Text files (*.txt)|*.txt|All files (*.*)|*.*";
    string strPath = this.GetOpenFileName(DialogTitle, Filter, strLUTPath);
    // An empty path leaves CustomLUT and the Apply state unchanged.
    if (strPath.Length > 0)
    {
        _Calibrate.CustomLUT = strPath;
        _Calibrate.EnableApply = true;
        OnPropertyChanged("Calibrate");
    }
}

/// <summary>
/// Gets the download LU.
/// </summary>
/// <value>The command download LU.</value>
public ICommand cmdDownloadLUT
{
    get
    {
        return new PageCommand(this.DownloadSelectedLUT_Click);
    }
}

/// <summary>
/// Gets the restore LU.
/// </summary>
/// <value>The command restore LU.</value>
public ICommand cmdRestoreLUT
{
    get
    {
        return new PageCommand(this.RestoreDefaultLUT);
    }
}

/// <summary>
/// Restores the default LUT.
/// </summary>
/// <param name="parameter">Parameter.</param>
public void RestoreDefaultLUT(object parameter)
{
    CommError Error=new CommError();
    try
    {
        (Application.Current as App).Communication.RestoreDefaultLUT(ref Error);
        if (Error.description.Length > 0)
            MessageBox.Show("Failed to restore default LUT.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        else
        {
            // On success the calibration settings and LUT path are reloaded from the printer so
            // that CustomLUT and Apply reflect the restored LUT.
            this.GetCalibrateAndOptimize();
            MessageBox.Show("Default LUT has been restored successfully.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
    catch (Exception)
    {
        MessageBox.Show("Failed to restore default LUT.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
    }
}

/// <summary>
/// Gets the printer pass key.
/// </summary>
/// <returns><c>true</c>, if printer pass key was gotten, <c>false</c> otherwise.</returns>
public bool GetPrinterPassKey()
{
    bool bRet = false;
    IntPtr hPrinter;
    PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS();
    try
    {
        defaults.pDatatype = 0;
        defaults.pDevMode = 0;
        // The printer is opened with full access so that printer data can be written and read.
        defaults.DesiredAccess = PRINTER_ALL_ACCESS;
        Int32 ret = Convert.ToInt32(OpenPrinter((Application.Current as App).SelectedPrinterName, out hPrinter, ref defaults));

        uint pType = 3;
        byte[] pBuffer = new byte[4];
        uint pcbData = 0;

        // Writes the 4-byte buffer under "GetPassKey" and then reads the value back into the same
        // buffer.
        SetPrinterData(hPrinter, "GetPassKey", pType, pBuffer, 4);
        GetPrinterData(hPrinter, "GetPassKey", out pType, pBuffer, 4, out pcbData);
        // The pass key counts as enabled only when the first byte read back is 0x01. Any exception
        // shows its message and gives false.
        bRet = (pBuffer[0] == 0x01) ? true : false;

        ClosePrinter(hPrinter);
    }
    catch (Exception Ex)
    {
        MessageBox.Show(Ex.Message, "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
    }
    return bRet;
}
/// <summary>
/// Downloads to printer the selected LUT click.
/// </summary>
/// <param name="parameter">Parameter.</param>
public void DownloadSelectedLUT_Click(object parameter)
{

    string strLine="";
    string szXMLOut="";
    // A custom LUT path must have been chosen first.
    if (_Calibrate.CustomLUT.Length == 0)
    {
        MessageBox.Show("Please select a custom lut file and try again.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        return;
    }
    StreamReader Reader = new StreamReader(_Calibrate.CustomLUT);
    strLine=Reader.ReadLine();
    LUTParams stParams = new LUTParams(); 
    // The printer-side LUT name comes from the file name, whichever format the file has.
    VerifyBinFileName(ref stParams, _Calibrate.CustomLUT);
    // The first line decides the format. A known tag:value line means the text format, a line
    // starting with "<?xml" means the file is sent unchanged, and anything else is rejected.
    bool bRet = FillLUTParams(ref stParams, strLine);
    if (bRet == true)
    {
        // Remaining lines are parsed as tag:value pairs. Lines that FillLUTParams rejects are
        // skipped, and a later line for the same tag overwrites an earlier one.
        while (Reader.EndOfStream == false)
        {
            strLine = Reader.ReadLine();
            FillLUTParams(ref stParams, strLine);
        }
        ConvertLUTValues2XML(ref stParams, ref szXMLOut);
        if (szXMLOut.Length > 0)
        {
            Reader.Close();
        }
    }
    else if (strLine.StartsWith("<?xml") == true)
    {
        // The reader is reopened so that the first line, already read, is included when the file
        // is read whole.
        Reader.Close();
        Reader = new StreamReader(_Calibrate.CustomLUT);
        szXMLOut = Reader.ReadToEnd();
        Reader.Close();
    }
    else
    {
        MessageBox.Show("Invalid file.Please select a correct LUT file and try again.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        Reader.Close();
        return;
    }
    Reader.Close();
    // The printer is asked about its pass key only when the application has none cached. Once a
    // key is cached, later downloads skip both the check and the prompt.
    if ((Application.Current as App).Passkey == null || (Application.Current as App).Passkey.Length == 0)
    {
        bool passkeyEnabled=this.GetPrinterPassKey();
        (Application.Current as App).PasskeyEnabled = passkeyEnabled;
        if (passkeyEnabled==true)
        {
            ConfirmPasskey confirmpasskey = new ConfirmPasskey();
            confirmpasskey.ShowDialog();
            CommError Error = new CommError();
            Zebra.Printing.Communication.PrinterKeys PrinterKey = new Zebra.Printing.Communication.PrinterKeys();
            PrinterKey.curPassKey = confirmpasskey.stringPasskey;
            // The current and new keys are the same, so SetNewKey checks the entered pass phrase
            // against the printer without changing it.
            PrinterKey.newPassKey = confirmpasskey.stringPasskey;
            PrinterKey.passKey = true;
            PrinterKey.hostAuthKey = false;
            PrinterKey.encryptionKey = false;
            bool Result = (Application.Current as App).Communication.SetNewKey(PrinterKey, ref Error);
            if (Result != true)
            {
                MessageBox.Show("Pass-phrase mismatches with printer pass-phrase. Please enter a valid pass-phrase and try again", "Printer Passkey",
                MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            else
            {
                (Application.Current as App).Passkey = PrinterKey.newPassKey;

            }
        }
    }
    // CurrentLUT is the name sent to the printer (file name without path and extension, cut to 20
    // characters). SaveLutToFile later compares the name read back from the printer against it.
    _Calibrate.CurrentLUT = stParams.szFilename;
    CommError Error1=new CommError();
    int pRemainderLUT = 0;
    // The LUT XML is sent with the shared devmode and the cached pass key. Failure is shown
    // through the error description or an exception, and CurrentLUT keeps the name set above
    // either way.
    try
    {
        (Application.Current as App).Communication.UpdateLUT(viewModel_Page.devmode, szXMLOut,ref pRemainderLUT,
            (Application.Current as App).Passkey, ref Error1);
        if (Error1.description.Length > 0)
        {
            MessageBox.Show("Failed to download LUT values.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        else
        {
            OnPropertyChanged("Calibrate");
            MessageBox.Show("LUT values have been downloaded to printer successfully", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
    catch (Exception)
    {
        MessageBox.Show("Failed to download LUT values.", "ZXP Series 9 Toolbox", MessageBoxButton.OK, MessageBoxImage.Error);
    }
}

/// <summary>
/// Gets the command save LU.
/// </summary>
/// <value>The command save LU.</value>
public ICommand cmdSaveLUT
{
    get
    {
        return new PageCommand(this.SavedInstalledLUTToHost_Click);
    }
}

public bool SaveLutToFile(string Path, string XML, ref CommError Error)
{
    XmlReader Reader = XmlReader.Create(new StringReader(XML));
    XmlDocument xDoc = new XmlDocument();
    xDoc.Load(Reader);
    // The first cal_lut element under cal_luts must exist and carry a name attribute.
    XmlNode xNode = xDoc.DocumentElement.SelectSingleNode("/cal_luts/cal_lut");
    string szName = xNode.Attributes["name"].Value;
    // The LUT is written only when its name matches the one recorded by DownloadSelectedLUT_Click.
    // A mismatch returns false and leaves Error untouched.
    if (szName.CompareTo(_Calibrate.CurrentLUT) != 0)
        return false;

    string FileName = Path + szName + ".xml";
    try
    {
        // The XML text is written unchanged to Path + name + ".xml", replacing any file of that
        // name. A write failure puts its message in Error and returns false.
        StreamWriter Writer = new StreamWriter(FileName);
        Writer.Write(XML);
        Writer.Close();
    }
    catch (Exception Ex)
    {
        Error.description = Ex.Message;
        return false;
    }
    return true;
}

/// <summary>
/// Fields collected from a text LUT file. nType comes from the type line, szFilename from
/// VerifyBinFileName, and each other string from the line whose tag names that channel.
/// </summary>
struct LUTParams
{
    public int nType;
    public string szFilename;
    public string szCyan;
    public string szMagenta;
    public string szYellow;
    public string szKResin;
    public string szInhibit;
    public string szHelper;
    public string szUv;

}

private bool FillLUTParams(ref LUTParams stParams, string strParse)
{
    string szTag = "";
    string szData = "";
    string szLower = "";
    if (strParse.Length == 0)
        return false;
    // The line is split at its first colon, so a value may itself contain colons. Example:
    // "cyan:0:12" gives tag "cyan" and value "0:12".
    int cpPos = strParse.IndexOf(':');
    if (cpPos == -1)
        return false;

    szTag = strParse.Substring(0, cpPos);

    if (szTag.Length > 0)
    {
        // The value is taken unchanged, with no trimming. An empty line, a line without a colon or
        // one starting with a colon is rejected.
        szData = strParse.Substring(szTag.Length + 1);
    }
    else
    {
        return false;
    }
    szLower = szData;
    // Tags must match exactly and are case sensitive, so "Cyan:..." counts as unknown and returns
    // false. Only type is parsed as a number, and a non-numeric type fails.
    if (szTag.CompareTo("type") == 0)
    {
        try
        {
            stParams.nType = int.Parse(szData);
        }
        catch (Exception)
        {
            return false;
        }
    }
    else if (szTag.CompareTo("cyan") == 0)
        stParams.szCyan = szLower;
    else if (szTag.CompareTo("magenta") == 0)
        stParams.szMagenta = szLower;
    else if (szTag.CompareTo("yellow") == 0)
        stParams.szYellow = szLower;
    else if (szTag.CompareTo("k-resin") == 0)
        stParams.szKResin = szLower;
    else if (szTag.CompareTo("inhibit") == 0)
        stParams.szInhibit = szLower;
    else if (szTag.CompareTo("helper") == 0)
        stParams.szHelper = szLower;
    else if (szTag.CompareTo("uv") == 0)
        stParams.szUv = szLower;
    else
    {
        // Unknown tags return false. For the first line this makes DownloadSelectedLUT_Click try
        // the XML format instead.
        return false;
    }
    return true;

}

/// <summary>
/// Converts the LU tvalues to xm.
/// </summary>
/// <returns>The L u tvalues to xm.</returns>
/// <param name="stParams">St parameters.</param>
/// <param name="strXML">String x.</param>
private string ConvertLUTValues2XML(ref LUTParams stParams, ref string strXML)
{
    TextWriter Writer = new Utf8StringWriter ();
    
    try
    {
        XmlWriter xWrite = XmlWriter.Create(Writer);
        xWrite.WriteStartDocument();
        // Produces a cal_luts root holding a cal_lut element with type and name, followed by one
        // sibling element per channel, always in the order yellow, cyan, magenta, k-resin,
        // inhibit, helper, uv.
        xWrite.WriteStartElement("cal_luts");

        // Example: a file named Card.txt with "type:2" gives cal_lut containing type 2 and name
        // Card.
        xWrite.WriteStartElement("cal_lut");
        xWrite.WriteElementString("type", stParams.nType.ToString());
        xWrite.WriteElementString("name", stParams.szFilename);
        xWrite.WriteEndElement();

            // Channels with an empty value, or with no line in the file, are left out of the XML
            // entirely.
            if (!string.IsNullOrEmpty(stParams.szYellow))
            {
                xWrite.WriteElementString("yellow", stParams.szYellow.ToString());
            }
            if (!string.IsNullOrEmpty(stParams.szCyan))
            {
                xWrite.WriteElementString("cyan", stParams.szCyan.ToString());
            }
            if (!string.IsNullOrEmpty(stParams.szMagenta))
            {
                xWrite.WriteElementString("magenta", stParams.szMagenta.ToString());
            }
            if (!string.IsNullOrEmpty(stParams.szKResin))
            {
                xWrite.WriteElementString("k-resin", stParams.szKResin.ToString());
            }
            if (!string.IsNullOrEmpty(stParams.szInhibit))
            {
                xWrite.WriteElementString("inhibit", stParams.szInhibit.ToString());
            }
            if (!string.IsNullOrEmpty(stParams.szHelper))
            {
                xWrite.WriteElementString("helper", stParams.szHelper.ToString());
            }
            if (!string.IsNullOrEmpty(stParams.szUv))
            {
                xWrite.WriteElementString("uv", stParams.szUv.ToString());
            }

        // Closes the cal_luts root, and Flush pushes everything into the string writer before the
        // text is read.
        xWrite.WriteEndElement();
        xWrite.WriteEndDocument();
        xWrite.Flush();
    }
    catch (Exception ) { }
    // Any exception while writing is swallowed, so strXML holds whatever had been written by then.
    // The same text is returned and also left in the ref parameter.
    strXML = Writer.ToString();
    return strXML;

}


/// <summary>
/// Verifies the name of the bin file.
/// </summary>
/// <returns>The bin file name.</returns>
/// <param name="stParams">St parameters.</param>
/// <param name="strFile">String file.</param>
private string VerifyBinFileName(ref LUTParams stParams, string strFile)
{
    string szFilename;
    // Keeps the text after the last backslash, then drops everything from the last dot on, so
    // "a.b.txt" gives "a.b".
    szFilename = strFile.Substring(strFile.LastIndexOf("\\")+1);
    string szName = szFilename.Substring(0, szFilename.LastIndexOf('.'));
    // Names are cut to their first 20 characters. Example: "D:\luts\StandardCardColorProfileA.xml"
    // gives "StandardCardColorPro".
    if (szName.Length > 20)
    {
        szName = szName.Substring(0, 20);
    }
    stParams.szFilename = szName;
    return szName;
}

#endregion



}

}
