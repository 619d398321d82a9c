/*
 * Groups four layer names with a type string; the existing comments mark the names as region,
 * line, point and annotation entities. Each property reads and writes a public field, so setting
 * either the property or the field changes the same value. The only constructor takes all five
 * strings, so callers must supply every value when they create an instance.
 */
using System;

namespace Bridador.Survey
{
    /// <summary>
    /// 特殊6x图层信息配置
    /// </summary>
    public class Special6xLayers
    {
        #region 实体属性

        /// <summary>
        /// 面实体
        /// </summary>
        public string RegLayer
        {
            get { return m_sRegLayer; }
            // The setter also accepts null, which overwrites the empty-string default.
            set { m_sRegLayer = value; }
        }

        /// <summary>
        /// 线实体
        /// </summary>
        public string LinLayer
        {
            get { return m_sLinLayer; }
            set { m_sLinLayer = value; }
        }

        /// <summary>
        /// 点实体
        /// </summary>
        public string PntLayer
        {
            get { return m_sPntLayer; }
            set { m_sPntLayer = value; }
        }

        /// <summary>
        /// 注记实体
        /// </summary>
        public string AnnLayer
        {
            get { return m_sAnnLayer; }
            set { m_sAnnLayer = value; }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            get { return m_stype; }
            set { m_stype = value; }
        }

        #endregion

        #region 字段

        /// <summary>
        /// 面实体
        /// </summary>
        public string m_sRegLayer = "";
        /// <summary>
        /// 线实体
        /// </summary>
        public string m_sLinLayer = "";
        /// <summary>
        /// 点实体
        /// </summary>
        public string m_sPntLayer = "";
        /// <summary>
        /// 注记实体
        /// </summary>
        public string m_sAnnLayer = "";
        /// <summary>
        /// 类型
        /// </summary>
        public string m_stype = "";

        #endregion

        #region 构造函数

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public Special6xLayers(string strReg, string strLin, string strPnt, string strAnn, string strType)
        {
            // Arguments are stored as given; field initializers run first, so a null argument
            // replaces the empty-string default with null.
            m_sRegLayer = strReg;
            m_sLinLayer = strLin;
            m_sPntLayer = strPnt;
            m_sAnnLayer = strAnn;
            m_stype = strType;
        }

        #endregion
    }
}
