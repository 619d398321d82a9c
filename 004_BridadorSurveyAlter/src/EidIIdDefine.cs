/*
 * Names the tables and columns of two history stores. EID_DEFINE covers a history table with
 * export columns and its project-info table, and IID_DEFINE covers a history table with import
 * columns and its project-info table. Table names are static fields that can be reassigned at run
 * time, while column names are constants fixed at build time.
 */
namespace Bridador.SurveyAlter
{
    public class EID_DEFINE
    {
        public static string EID_HISHISTORY_TABLE = "EidHistory";
        public static string PRJ_INFO_TABLE = "EidPrjInfo";

        public const string EID_FLD_EXPORTPC = "ExportPC";
        public const string EID_FLD_BEGAINTIME = "EidBegainTime";
        public const string EID_FLD_ENDTIME = "EidEndTime";
        public const string EID_FLD_EXPORTTIME = "ExportTime";
        public const string EID_FLD_REMARKS = "Remarks";

        /// <summary>
        /// Same text as EID_FLD_EXPORTPC, so the history table and the project-info table use one
        /// column name for this value.
        /// </summary>
        public const string PRJ_FLD_PC = "ExportPC";
        public const string PRJ_FLD_PRJID = "PrjID";
        public const string PRJ_FLD_NAME = "PrjName";

    }


    public class IID_DEFINE
    {
        public static string IID_HISHISTORY_TABLE = "IidHistory";
        public static string PRJ_INFO_TABLE = "IidPrjInfo";

        public const string IID_FLD_ID = "ID";
        public const string IID_FLD_IMPORTTIME = "ImportTime";
        public const string IID_FLD_IMPORTDC = "ImportDC";
        public const string IID_FLD_IMPORTYEAR = "ImportYear";
        public const string IID_FLD_IMPORTSCALE = "ImportScale";
        public const string IID_FLD_IMPORTXZQ = "ImportXzq";
        public const string IID_FLD_IMPORTPC = "ImportPC";
        public const string IID_FLD_BAKPRE = "bakePre";
        public const string IID_FLD_REMARKS = "Remarks";

        /// <summary>
        /// Same text as IID_FLD_ID, so both import tables key their rows by a column called ID.
        /// </summary>
        public const string PRJ_FLD_IIDID = "ID";
        public const string PRJ_FLD_PRJID = "PrjID";
        public const string PRJ_FLD_NAME = "PrjName";
    }
}
