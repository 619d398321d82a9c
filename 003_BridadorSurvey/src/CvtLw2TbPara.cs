namespace Bridador.Survey
{
    /// <summary>
    /// 转换线文件成面参数列表
    /// </summary>
    public class CvtLw2TbPara
    {
        /// <summary>
        /// 最小面积     默认为0
        /// </summary>
        public double dMinArea = 0;
    }
}
