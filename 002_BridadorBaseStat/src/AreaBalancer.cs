/*
 * Base for area balancers. It holds the StatPara and a SQL generator picked from its database
 * type, and leaves BalanceArea to subclasses.
 */
using System.Data;

namespace Bridador.BaseStat
{
    public abstract class AreaBalancer
    {
        private SqlGenerator m_SqlGenerator = new NoneSqlGenerator();
        public StatPara m_statPara = null;

        protected SqlGenerator SqlGenerator
        {
            get { return m_SqlGenerator; }
        }

        /// <summary>
        /// A null statPara leaves StatPara null and keeps NoneSqlGenerator, whose adapter is null.
        /// </summary>
        public AreaBalancer(StatPara statPara)
        {
            if (statPara != null)
            {
                m_statPara = statPara;
                m_SqlGenerator = SqlGeneratorFactory.CreateGenerator(statPara.StatDbType);
            }
        }

        public StatPara StatPara
        {
            get { return m_statPara; }
        }
        

        public abstract bool BalanceArea(); 
 
        /// <summary>
        /// Any failure, a null adapter included, is swallowed, and the method returns whatever rows
        /// were filled, possibly none.
        /// </summary>
        DataTable GetDataTableOfDesConnection(string strSql)
        {
           DataTable dtTable = new DataTable();

            try
            {
                this.SqlGenerator.GetDbDataAdapter(strSql, m_statPara.DbConnectionDes).Fill(dtTable); 
            }
            catch
            {
            }
           return dtTable;
        }
    }
}
