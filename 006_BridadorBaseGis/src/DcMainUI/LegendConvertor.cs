/*
 * Draws a small sample picture of a symbol from its graphic info on a white background. A region
 * is filled with its fill color and framed in black, a line is drawn across the middle, and
 * anything else is drawn as a black dot. Colors come by number from the default system library's
 * color table.
 */
using System;
using System.Drawing;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Info;

namespace Bridador.DcMainUI
{
    /// <summary>
    /// 图例符号转图片
    /// </summary>
    public class LegendConvertor
    {
        /// <summary>
        /// 按图形信息画符号样图：区填色，线画中线，点画圆点；颜色取系统库颜色号
        /// </summary>
        /// <param name="nPenWidth">线与点符号的笔宽(像素，不超过图高的四分之一)</param>
        public static Image GetImageByDrawSymbol(GeomInfo info, Size size, int nPenWidth, Guid sysLibGuid)
        {
            // Sizes below 1 are raised to 1 pixel, because a bitmap cannot have zero width or
            // height.
            Bitmap bmp = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            ColorLibrary colorLib = SystemLibrarys.GetSystemLibrarys().GetDefaultSystemLibrary().GetColorLibrary();
            // Example: pen 5 on a 16-pixel-high image gives min(5, 4) = 4; on a 2-pixel image 2/4
            // is 0, so the pen is raised to 1.
            float fPen = Math.Max(1, Math.Min(nPenWidth, bmp.Height / 4));
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                if (info is RegInfo)
                {
                    using (Brush brush = new SolidBrush(colorLib.GetColorByNo(((RegInfo)info).FillClr)))
                    {
                        // The fill is inset by 1 pixel, and the black frame drawn next covers the
                        // outermost pixels.
                        g.FillRectangle(brush, 1, 1, bmp.Width - 2, bmp.Height - 2);
                    }
                    g.DrawRectangle(Pens.Black, 0, 0, bmp.Width - 1, bmp.Height - 1);
                }
                else if (info is LinInfo)
                {
                    LinInfo lin = (LinInfo)info;
                    // A line with no outline colors uses color number 0.
                    using (Pen pen = new Pen(colorLib.GetColorByNo(lin.OutClr.Length > 0 ? lin.OutClr[0] : 0), fPen))
                    {
                        g.DrawLine(pen, 0, bmp.Height / 2f, bmp.Width, bmp.Height / 2f);
                    }
                }
                else if (info != null)
                {
                    // The dot is a circle of diameter 2×fPen centred in the image; a null info
                    // leaves the image plain white.
                    g.FillEllipse(Brushes.Black, bmp.Width / 2f - fPen, bmp.Height / 2f - fPen, 2 * fPen, 2 * fPen);
                }
            }
            return bmp;
        }
    }
}
