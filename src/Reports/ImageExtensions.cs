/*
 * Turns a stored image (a logo setting) into a System.Drawing image for a report.
 */
using System.Drawing;
using System.IO;

namespace SelteFen.Reports
{
    internal static class ImageExtensions
    {
        /// <summary>
        /// The image held in pBuffer, or null for a null or empty buffer. The stream stays open,
        /// as the image reads from it for its whole life.
        /// </summary>
        public static Image ImageFromBuffer(this byte[] pBuffer)
        {
            if (pBuffer == null || pBuffer.Length == 0)
            {
                return null;
            }

            return Image.FromStream(new MemoryStream(pBuffer));
        }
    }
}
