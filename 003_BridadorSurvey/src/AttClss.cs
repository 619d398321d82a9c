/*
 * Holds a string and a DataTable whose schema the constructor sets up.
 */
using System.Data;

namespace Bridador.Survey
{
    public class AttClss
    {
        public string m_strSm = "";
        public DataTable m_dt = null;
        public AttClss()
        {
            m_dt = new DataTable();
           
            // The table gets a bool column, then two string columns, and no rows.
            m_dt.Columns.Add("选择", typeof(bool));
            m_dt.Columns.Add("图层名称", typeof(string));
            m_dt.Columns.Add("赋值字段", typeof(string));
          
        }
    }
}
