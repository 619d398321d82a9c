namespace Bridador.Survey
{
    /// <summary>
    /// 分割参数设置
    /// </summary>
    public class SplitPara
    {
        /// <summary>
        /// Each limit has its own on/off flag, and both flags start false.
        /// </summary>
        public bool m_bLenBs = false;//是否按最大边限
        public double m_dLenBs = 2.5;//图根控制点图上最大边长
        public bool m_bR = false;//是否按最小内切圆直径限
        public double m_dR = 0.50;//破碎带地质点最小内切圆直径
    }
}
