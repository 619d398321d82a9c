namespace Bridador.Survey
{
    /// <summary>
    /// 土分统计结果
    /// </summary>
    public class TFTJInfo
    {
        /// <summary>
        /// 土壤总面积
        /// </summary>
        public double dTFMJ = 0;
        /// <summary>
        /// 范围总面积
        /// </summary>
        public double dFWMJ = 0;
        /// <summary>
        /// 零星图斑的总面积
        /// </summary>
        public double dTFLLMJ = 0;
    }
    /// <summary>
    /// 土壤行面积统计信息
    /// </summary>
    public class TFRowTJInfo
    {
        /// <summary>
        /// 土壤的总面积
        /// </summary>
        public double dTFMJ = 0;
        /// <summary>
        /// 坡分的总个数
        /// </summary>
        public int iPFNum = 0;
        /// <summary>
        /// 坡分的总面积
        /// </summary>
        public double dPFMJ = 0;
        /// <summary>
        /// 带状坡分的总个数
        /// </summary>
        public int iZFNum = 0;
        /// <summary>
        /// 带状坡分的总面积
        /// </summary>
        public double dZFMJ = 0;
        /// <summary>
        /// 总的坡分和带状坡分的面积的和
        /// </summary>
        public double dZMJ = 0;
    }
}
