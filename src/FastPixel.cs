using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace JohtoMap
{
    /// <summary>
    /// Writes 32-bit ARGB pixels of a bitmap through LockBits: Lock copies the pixels into
    /// rgbValues, SetPixel changes them there, and Unlock(true) copies them back.
    /// </summary>
    public class FastPixel
    {
        public byte[] rgbValues;

        private Bitmap bitmap;
        private BitmapData data;

        public FastPixel(Bitmap b)
        {
            bitmap = b;
        }

        public void Lock()
        {
            data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            Marshal.Copy(data.Scan0, rgbValues, 0, rgbValues.Length);
        }
        public void SetPixel(int x, int y, Color c)
        {
            // Each pixel is stored blue, green, red, alpha.
            int i = (y * data.Stride) + (x * 4);
            rgbValues[i] = c.B;
            rgbValues[i + 1] = c.G;
            rgbValues[i + 2] = c.R;
            rgbValues[i + 3] = c.A;
        }
        public void Unlock(bool setPixels)
        {
            if (setPixels)
                Marshal.Copy(rgbValues, 0, data.Scan0, rgbValues.Length);
            bitmap.UnlockBits(data);
        }
    }
}
