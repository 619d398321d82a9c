/*
 * Exposes the interface resources as static properties: fixed Chinese label text for a simple
 * feature class, an annotation class and a point file, and an icon that is a new blank 16x16
 * bitmap.
 */
using System.Drawing;

namespace Bridador.SurveyAlter.Properties
{
    /// <summary>
    /// 界面资源：文字；原图片缺失，取空白占位图
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// 划归类型图标（空白 16x16 占位）
        /// </summary>
        internal static Bitmap 划归类型
        {
            // Every read allocates a new Bitmap, so each caller gets its own image to dispose.
            get { return new Bitmap(16, 16); }
        }

        internal static string String_SFCls
        {
            get { return "简单要素类"; }
        }

        internal static string String_ACls
        {
            get { return "注记类"; }
        }

        internal static string String_PointFile
        {
            get { return "点文件"; }
        }
    }
}
