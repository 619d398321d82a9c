/*
 * Adjusts a double in place to a set number of decimals, by truncation or rounding, and lists
 * supported ellipsoids.
 */
using System;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 数值的小数位处理
    /// </summary>
    public class FigureDigitOper
    {
        /// <summary>
        /// 把dValue保留nDigits位小数：nMode为0时截去多余位（取小），否则四舍五入
        /// </summary>
        public static void xcKeepPoint(ref double dValue, int nDigits, int nMode)
        {
            if (nMode == 0)
            {
                // For nDigits 2, dScale is 100, so 1.239 scales to 123.9, truncates to 123 and
                // returns 1.23.
                double dScale = Math.Pow(10, nDigits);
                // 先修正到6位小数，避免0.29这类数乘后成为28.999…被截成0.28
                dValue = Math.Truncate(Math.Round(dValue * dScale, 6)) / dScale;
            }
            else
            {
                // Ties move away from zero: 0.5 at zero digits gives 1, not 0.
                dValue = Math.Round(dValue, nDigits, MidpointRounding.AwayFromZero);
            }
        }
    }

    /// <summary>
    /// 坐标系的椭球
    /// </summary>
    public enum EllipseType
    {
        /// <summary>
        /// 西安80
        /// </summary>
        XA80,
        /// <summary>
        /// 国家2000
        /// </summary>
        GD2000,
        /// <summary>
        /// 其他（未支持的椭球）
        /// </summary>
        SM95
    }
}
