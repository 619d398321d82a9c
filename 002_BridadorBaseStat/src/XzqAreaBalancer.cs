/*
 * Base for balancers that work per region code. It builds the source and destination table names
 * from StatPara, reads the distinct six-character region codes of the source table, and loads
 * graded class codes from the BaseCode dictionary table. Subclasses supply only the dictionary
 * code type, through StrClassCodeNameInDataDictionary. Every query goes through the SqlGenerator
 * that AreaBalancer chose for the destination connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Bridador.BaseOper;
using Bridador.ServerDebugOper;
namespace Bridador.BaseStat
{
    public abstract class XzqAreaBalancer : AreaBalancer
    {
        private string _strSourceTable;
        private string _strDesTableGQ;
        private string _strDesTableMU;

        /// <summary>
        /// Destination names are set only for GQ and MU lengths 1 to 3: LPointLenGQ 2 gives prefix
        /// + strDesTable + "_GQ2". A null statPara leaves all three names null.
        /// </summary>
        public XzqAreaBalancer(string strSourceTable, string strDesTable,StatPara statPara)
            : base(statPara)
        {
            if (statPara != null)
            {
                _strSourceTable = statPara.StrblPrefix + strSourceTable;
            
                if (statPara.LPointLenGQ > 0 && statPara.LPointLenGQ < 4)
                {
                    _strDesTableGQ = string.Format("{0}{1}_GQ{2}", statPara.StrblPrefix, strDesTable, statPara.LPointLenGQ);
                }
                if (statPara.LPointLenMU > 0 && statPara.LPointLenMU < 4)
                {
                    _strDesTableMU = string.Format("{0}{1}_MU{2}", statPara.StrblPrefix, strDesTable, statPara.LPointLenMU);
                }
            }
        }

        public override bool BalanceArea()
        {
            // && binds tighter than ||, so this fails when the source name is empty or when both
            // destination names are empty; one destination is enough.
            if (string.IsNullOrEmpty(_strSourceTable) ||
                string.IsNullOrEmpty(_strDesTableGQ)
                && string.IsNullOrEmpty(_strDesTableMU))
            {
                BaseServerDebug.yDebugStrTime("源表或目标表为空，调平失败!");
                return false;
            }

            List<string> lstRegionCode = GetRegionCodeList(_strSourceTable, "座落单位代码");
            ClassCodeInfo classCodeInfo = GetAllClassCode();
            // Returns false when both lookups succeed and regions exist, and true when either
            // lookup comes back null or empty.
            if (classCodeInfo != null && lstRegionCode != null && lstRegionCode.Count > 0)
            {
                return false;
            }

            return true;
        }

        public List<string> GetRegionCodeList(string strTblName, string strFldName)
        {
            if (string.IsNullOrEmpty(strTblName) || string.IsNullOrEmpty(strFldName))
            {
                return null;
            }

            long nListNum = 0;
            List<string> lstRegionCode = new List<string>();
            // Groups by the first six characters of the field, e.g. substr(座落单位代码,1,6) on Oracle,
            // giving one row per six-character code.
            string strSql = string.Format("select {0} as tt  from {1} group by {0}", SqlGenerator.GetFuncExpressionOfSubString(strFldName, 6), strTblName);
            try
            {
                DataTable dtTemp = new DataTable();
                System.Data.Common.DbDataAdapter da = SqlGenerator.GetDbDataAdapter(strSql, StatPara.DbConnectionDes);
                // With NoneSqlGenerator the adapter is null, and the result is an empty list
                // rather than null.
                if (da != null)
                {
                    da.Fill(dtTemp);
                }
                nListNum = dtTemp.Rows.Count;
                if (nListNum > 0)
                {
                    lstRegionCode = new List<string>();
                    for (int i = 0; i < nListNum; ++i)
                    {
                        lstRegionCode.Add(dtTemp.Rows[i][0].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                string strInfo = ex.ToString();
                BaseServerDebug.yDebugStrTime("取行政区代码失败!");
                // A query failure returns null, which differs from the empty list returned when
                // there are no rows.
                return null;
            }

            return lstRegionCode;
        }

        public abstract  string StrClassCodeNameInDataDictionary
        {
            get;
        }

       public ClassCodeInfo GetAllClassCode()
       {
           if (string.IsNullOrEmpty(StrClassCodeNameInDataDictionary))
           {
               return null;
           }
            int nClassGrade = 0;
            long nListNum = 0;
            string strSql = "";
            string strClassCode ="";
            ClassCodeInfo classCodeInfo = new ClassCodeInfo();

            try
            {
                // Reads the codes of the subclass's code type from the StrblPrefix + "BaseCode"
                // table; the type value is quoted straight into the SQL text.
                strSql = string.Format("select 代码 from {0}{1} where 代码类型=  '{2}'",
                    m_statPara.StrblPrefix, "BaseCode", StrClassCodeNameInDataDictionary);
                DataTable dtTemp = new DataTable();
                SqlGenerator.GetDbDataAdapter(strSql, StatPara.DbConnectionDes).Fill(dtTemp);
                nListNum = dtTemp.Rows.Count;
                for (int i = 0; i < nListNum; ++i)
                {
                    strClassCode = dtTemp.Rows[i][0].ToString();
                    if (!string.IsNullOrWhiteSpace(strClassCode))
                    {
                        // The grade is the length without leading zeros: "1" is 1, "011" is 2,
                        // "101" is 3. "1001" is grade 4, which AddClassCode drops.
                        nClassGrade = strClassCode.TrimStart(new char[]{'0'}).Length;
                        classCodeInfo.AddClassCode(strClassCode, nClassGrade);
                    }
                }
            }
            catch (Exception ex)
            {
                string strInfo = ex.ToString();
                // Any error, a null adapter included, returns null.
                return null;
            }

            return classCodeInfo;
       }
    }
}
