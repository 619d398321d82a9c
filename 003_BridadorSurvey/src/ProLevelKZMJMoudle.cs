/*
 * Carries one row of provincial figures between the KZMJ_GJXFSJXZQ table and
 * ProvincialLevelKZMJ_GJXF: a year string, a code and three areas. The properties store whatever
 * they are given without any checks.
 */
namespace Bridador.Survey
{
    public class ProLevelKZMJMoudle
    {
        /// <summary>
        /// The strings start as null and the areas as 0 until set. BolInsertValueToDB writes a null
        /// string as DBNull.
        /// </summary>
        private string m_date_Year = null;
        private string m_sjCode = null;
        private double m_totalArea = 0;
        private double m_totalArea_LD = 0;
        private double m_totalArea_HD = 0;
        public string Date_Year
        {
            get { return m_date_Year; }
            set { m_date_Year = value; }
        }
        public string SjCode
        {
            get { return m_sjCode; }
            set { m_sjCode = value; }
        }
        public double TotalArea
        {
            get { return m_totalArea; }
            set { m_totalArea = value; }
        }
        public double TotalArea_LD
        {
            get { return m_totalArea_LD; }
            set { m_totalArea_LD = value; }
        }
        public double TotalArea_HD
        {
            get { return m_totalArea_HD; }
            set { m_totalArea_HD = value; }
        }
    }
}
