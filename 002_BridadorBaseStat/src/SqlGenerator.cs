/*
 * Supplies database-specific SQL fragments. Each SqlGenerator subclass gives type names, a
 * substring expression, a rounding-format template, a decimal-scale rewrite and a data adapter for
 * one provider. Callers such as AreaBalancer get one from SqlGeneratorFactory by StatDbType and
 * use only the base members, so the same SQL text can be built for Access, Oracle, SQL Server or
 * SQLite. NoneSqlGenerator covers an unknown type and returns empty strings and no adapter.
 */
using System;

namespace Bridador.BaseStat
{
   public abstract class SqlGenerator
    {
        /// <summary>
        /// Type names in the target dialect, e.g. decimal for Access and NUMBER for Oracle.
        /// </summary>
        public abstract string FieldNameOfDouble { get; }
        public abstract string FieldNameOfLongInt { get; }

        public abstract string ReplaceExpresssionOfDoubleField(string strSql,long nScale);
        public abstract string GetFieldFormatString(string strPointLength);
        public abstract string GetFuncExpressionOfSubString(string originalString, int nSubStringLength);
        protected abstract System.Data.Common.DbDataAdapter GetDbDataAdapterEx(string strSql, System.Data.Common.DbConnection connection);
        /// <summary>
        /// Returns null for empty SQL or a null connection; otherwise the subclass builds the
        /// adapter. Callers must check for null before Fill.
        /// </summary>
        public System.Data.Common.DbDataAdapter GetDbDataAdapter(string strSql, System.Data.Common.DbConnection connection)
        {
              if (!string.IsNullOrEmpty(strSql) && connection!=null)
              {
                  return GetDbDataAdapterEx(strSql,connection);
              }
              return null;
        }
    }

   public class AccessSqlGenerator : SqlGenerator
   {
       public override string FieldNameOfDouble
       {
           get { return "decimal"; }
       }

       public override  string FieldNameOfLongInt
       {
           get { return "int"; }
       }

       /// <summary>
       /// Returns a composite-format template with four placeholders for the caller to fill; the
       /// result does not depend on strPointLength.
       /// </summary>
       public override string GetFieldFormatString(string strPointLength)
        {
            return "{0}=val(format({1} {2},'{3}')),";

        }

        public override string GetFuncExpressionOfSubString(string originalString, int nSubStringLength)
        {
            return string.Format("left({0},{1})", originalString, nSubStringLength);
        }


        /// <summary>
        /// Widens every literal "0.00" to the requested decimals: nScale 3 gives "0.000". Returns
        /// null for empty SQL or a scale below 1.
        /// </summary>
        public override string  ReplaceExpresssionOfDoubleField(string strSql, long nScale)
        {
           if (string.IsNullOrEmpty(strSql) || nScale < 1)
            {
                return null;
            }

            string strOriginalExp = "0.00";
            string strReplaceExp = "0.";

            for (long i = 0; i < nScale; ++i)
            {
                strReplaceExp += "0";
            }

            return strSql.Replace(strOriginalExp, strReplaceExp);

        }

        /// <summary>
        /// The connection is cast with as, so a connection from another provider leaves the adapter
        /// without one. Every subclass does the same.
        /// </summary>
        protected override System.Data.Common.DbDataAdapter GetDbDataAdapterEx(string strSql, System.Data.Common.DbConnection connection)
        {
            return new System.Data.OleDb.OleDbDataAdapter(strSql, connection as System.Data.OleDb.OleDbConnection);
        }
   }


    public class OracleSqlGenerator : SqlGenerator
    {
        public override  string FieldNameOfDouble
        {
            get { return "NUMBER"; }
        }

        public override  string FieldNameOfLongInt
        {
            get { return "NUMBER"; }
        }


        public override string GetFieldFormatString(string strPointLength)
        {
            // The same four-placeholder template as Access, built on to_number(to_char(...));
            // strPointLength does not change it.
            return "{0}=to_number(to_char({1} {2},'{3}')),";

        }


        public override string GetFuncExpressionOfSubString(string originalString, int nSubStringLength)
        {
            return string.Format("substr({0},1,{1})", originalString, nSubStringLength);
        }

        /// <summary>
        /// Rewrites only the exact text NUMBER(18,2), e.g. to NUMBER(18,4) for nScale 4. There is
        /// no argument check, so strSql must not be null.
        /// </summary>
        public override string ReplaceExpresssionOfDoubleField(string strSql, long nScale)
        {
            string strOriginalExp = "NUMBER(18,2)";
            string strReplaceExp = string.Format("NUMBER(18,{0})", nScale);

            return strSql.Replace(strOriginalExp, strReplaceExp);
        }

       protected override System.Data.Common.DbDataAdapter GetDbDataAdapterEx(string strSql, System.Data.Common.DbConnection connection)
        {
            return new System.Data.OracleClient.OracleDataAdapter(strSql, connection as System.Data.OracleClient.OracleConnection);
        }
    
    }


   public class SqlSqlGenerator : SqlGenerator
    {
        public override  string FieldNameOfDouble
        {
             get { return "decimal"; }
        }

        public override  string FieldNameOfLongInt
        {
             get { return "NUMBER"; }
        }

        /// <summary>
        /// Embeds the scale directly: strPointLength "3" gives "{0}=CAST({1}{2}AS NUMERIC(18,3)),",
        /// still with three placeholders and a trailing comma.
        /// </summary>
        public override string GetFieldFormatString(string strPointLength)
        {
            string strTemp = string.Format("AS NUMERIC(18,{0})),", strPointLength);
            strTemp = "{0}=CAST({1}{2}" + strTemp;

            return strTemp;
        }

        public override string GetFuncExpressionOfSubString(string originalString, int nSubStringLength)
        {
            return string.Format("substring({0},1,{1})", originalString, nSubStringLength);
        }

        /// <summary>
        /// Case-sensitive: only upper-case DECIMAL(18,2) is rewritten, e.g. to DECIMAL(18,5) for
        /// nScale 5.
        /// </summary>
        public override string ReplaceExpresssionOfDoubleField(string strSql, long nScale)
        {
            string strOriginalExp = "DECIMAL(18,2)";
            string strReplaceExp = string.Format("DECIMAL(18,{0})", nScale);

            return strSql.Replace(strOriginalExp, strReplaceExp);
        }

       protected override System.Data.Common.DbDataAdapter GetDbDataAdapterEx(string strSql, System.Data.Common.DbConnection connection)
        {
            return new System.Data.SqlClient.SqlDataAdapter(strSql, connection as System.Data.SqlClient.SqlConnection);
        }

   }


   public class SqlliteSqlGenerator : SqlGenerator
   {
       public override string FieldNameOfDouble
       {
           get { return "DOUBLE"; }
       }

       public override string FieldNameOfLongInt
       {
           get { return "NUMBER"; }
       }

       public override string GetFieldFormatString(string strPointLength)
       {
           return "";
       }

       public override string GetFuncExpressionOfSubString(string originalString, int nSubStringLength)
       {
           return string.Format("substr({0},1,{1})", originalString, nSubStringLength);
       }

       /// <summary>
       /// Replaces the ROUNDPOINT token with the bare scale number, e.g. 2. GetFieldFormatString
       /// offers no template here and returns an empty string.
       /// </summary>
       public override string ReplaceExpresssionOfDoubleField(string strSql, long nScale)
       {
            string strOriginalExp = "ROUNDPOINT";
            string strReplaceExp = string.Format("{0}",nScale);

            return strSql.Replace(strOriginalExp, strReplaceExp);
       }

       protected override System.Data.Common.DbDataAdapter GetDbDataAdapterEx(string strSql, System.Data.Common.DbConnection connection)
        {
            return new System.Data.SQLite.SQLiteDataAdapter(strSql, connection as System.Data.SQLite.SQLiteConnection);
        }
   }

   /// <summary>
   /// Used for unrecognised database types. Every member yields an empty string and the adapter
   /// method returns null, so GetDbDataAdapter returns null as well.
   /// </summary>
   public class NoneSqlGenerator : SqlGenerator
   {
       public override string FieldNameOfDouble
       {
           get { return ""; }
       }

       public override string FieldNameOfLongInt
       {
           get { return ""; }
       }

       public override string GetFieldFormatString(string strPointLength)
       {
           return "";
       }

       public override string GetFuncExpressionOfSubString(string originalString, int nSubStringLength)
       {
           return "";
       }

       public override string ReplaceExpresssionOfDoubleField(string strSql, long nScale)
       {
           return "";
       }

       protected override System.Data.Common.DbDataAdapter GetDbDataAdapterEx(string strSql, System.Data.Common.DbConnection connection)
       {
           return null;
       }
   }
}
