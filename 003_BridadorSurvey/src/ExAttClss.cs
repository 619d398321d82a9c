/*
 * Holds a description string and a DataTable whose columns the constructor builds, leaving the
 * table with no rows.
 */
namespace Bridador.Survey
{
    public class ExAttClss
    {
        //说明信息
        public string m_strSm = "";
        public System.Data.DataTable m_dt = null;
        public ExAttClss()
        {
            m_dt = new System.Data.DataTable();
            // Columns are fixed in this order: a bool selection flag first, then four string
            // columns.
            m_dt.Columns.Add("选择", typeof(bool));
            m_dt.Columns.Add("扩展表描述", typeof(string));
            m_dt.Columns.Add("扩展表名称", typeof(string));
            m_dt.Columns.Add("来源图层", typeof(string));
            m_dt.Columns.Add("关联字段", typeof(string));
        }
    }
}
