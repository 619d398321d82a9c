using System.Drawing;

namespace Bridador.SurveyAlter.Properties
{
    /// <summary>
    /// 界面资源：原图片缺失，取空白占位图
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// 划归类型图标（空白 16x16 占位）
        /// </summary>
        internal static Bitmap 划归类型
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
