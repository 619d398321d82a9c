namespace Bridador.Survey
{
    /// <summary>
    /// 二调耕地统计后的信息
    /// </summary>
    public class NewClnDataInfo
    {
        /// <summary>
        /// 图斑编号
        /// </summary>
        public string StrTbbh { get; set;}
        /// <summary>
        /// 水田面积
        /// </summary>
        public double DStmj{get;set;}
        /// <summary>
        /// 水浇地面积
        /// </summary>
        public double DSjdmj { get; set; }
        /// <summary>
        /// 旱地面积
        /// </summary>
        public double DHdmj { get; set; }
        /// <summary>
        /// 其他农用地面积
        /// </summary>
        public double DQtnydmj { get; set; }
        /// <summary>
        /// 建设用地面积
        /// </summary>
        public double DJsydmj { get; set; }
        /// <summary>
        /// 未利用地面积
        /// </summary>
        public double DWlydmj { get; set; }
        /// <summary>
        /// 基本农田面积
        /// </summary>
        public double DJbntmj { get; set; }
    }
}
