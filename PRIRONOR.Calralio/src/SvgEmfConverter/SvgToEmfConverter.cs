/*
 * Renders an SVG file into an Enhanced Metafile through GDI+ and hands the result back as Base64
 * text. The SVG is opened with the Svg library and drawn onto a Graphics bound to a Metafile that
 * writes to a temporary file; the bytes of that file are then read and encoded. The temporary file
 * is deleted in a finally block whether drawing succeeds or throws.
 */
using Svg;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace PRIRONOR.Calralio.SvgEmfConverter
{
    public static class SvgToEmfConverter
    {
        public static void myTest()
        {
            string tempFile = Path.GetTempFileName();
            try
            {
                var svgDocument = SvgDocument.Open(@"c:\bakt\SvgTest\chart-600-300.svg");

                string svgData;

                using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    using (var metaFile = new Metafile(tempFile, graphics.GetHdc()))
                    {
                        using (var metaFileGraphics = Graphics.FromImage(metaFile))
                        {
                            svgDocument.Draw(metaFileGraphics);
                        }
                    }
                }

                svgData = Convert.ToBase64String(File.ReadAllBytes(tempFile));
                
                File.WriteAllText(@"c:\bakt\SvgTest\chart-600-300.emf", svgData);
            }
            finally
            {
                File.Delete(tempFile);
            }
        }
        /// <summary>
        /// Output height follows the SVG's own aspect ratio: for bounds of 600 by 300 the ratio is
        /// 2, so a Width of 400 gives a 400 by 200 pixel frame for both the metafile bounds and the
        /// drawing size.
        /// </summary>
        public static string ConvertSvgFileToEmf(string fullPath, float Width)
        {
            string tempFile = Path.GetTempFileName();
            try
            {
                var svgDocument = SvgDocument.Open(fullPath);

                float ratio = (float)svgDocument.Bounds.Size.Width / svgDocument.Bounds.Size.Height;

                float height = Width / ratio;

                var outRect = new SizeF(Width, height);

                RectangleF bounds = new RectangleF(0.0F, 0.0F, (float)outRect.Width, (float)outRect.Height);


                // A Graphics for the screen, taken from a zero window handle, supplies the
                // reference device context that the metafile is created against.
                using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    using (var metaFile = new Metafile(tempFile, graphics.GetHdc(), bounds, MetafileFrameUnit.Pixel, EmfType.EmfOnly))
                    {
                        using (Graphics g = Graphics.FromImage(metaFile))
                        {
                            svgDocument.Draw(g, outRect);
                        }
                    }
                }

                // The bytes are read only after the using blocks have disposed the metafile and
                // its Graphics, so the file on disk has been written out completely.
                return Convert.ToBase64String(File.ReadAllBytes(tempFile));
            }
            finally
            {
                File.Delete(tempFile);
            }
        }

    }
}
