/*
 * Handles a change step on the context layer named by strLyrName. Oper walks its records inside an
 * add batch and succeeds whenever the layer is found. GetBGRQFromClassifyInfo extracts a
 * four-digit field from a comma-separated string.
 */
using System;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using Bridador.BaseSurveyAlter;
using Bridador.JxEdit;
using Bridador.ToolOper;
using Bridador.ToolOper.Dltb;
using Bridador.ToolOper.Xzqsxg;
using MapGIS.GeoDataBase;

namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 重置地类图斑图层通用字段属性值
    /// </summary>
    public class AO_MG_ResetDltbValue : MG_AlterOper
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public AO_MG_ResetDltbValue()
        {
            m_bShowProgress = false;
        }

        /// <summary>
        /// 变更处理
        /// </summary>
        /// <param name="iOperCode">变更处理码（-1为撤销处理，0为正常处理）</param>
        public override bool Oper(int iOperCode)
        {
            if (mg_contextObj == null)
            {
                return false;//重置失败
            }
            // Uses GetLayerInfo with the base class's strLyrName, not a fixed temporary-layer
            // name.
            MG_LayerInfo lyrInfo = mg_contextObj.GetLayerInfo(strLyrName);
            if (lyrInfo == null || lyrInfo.TmpSFCls == null)
            {
                return false;//重置失败
            }
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.RandomReadData;
            RecordSet recordSet = lyrInfo.TmpSFCls.Select(queryDef);
            if (recordSet != null)
            {
                lyrInfo.TmpSFCls.BeginBatch(BatchType.Add);
                recordSet.MoveFirst();
                // The loop body only advances the cursor, so no attribute is written. A null
                // selection still returns true.
                while (!recordSet.IsEOF)
                {
                    recordSet.MoveNext();
                }
                lyrInfo.TmpSFCls.EndBatch();
            }

            return true;
        }

        /// <summary>
        /// 从分类信息里截取变更日期
        /// </summary>
        /// <param name="strClassifyInfo"></param>
        /// <returns></returns>
        private string GetBGRQFromClassifyInfo(string strClassifyInfo)
        {
            if (strClassifyInfo == null)
            {
                return null;
            }

            // Only the first comma-separated item is examined, and it needs at least 12
            // characters.
            string[] array = strClassifyInfo.Split(',');
            if (array.Length == 0 || array[0].Length < 12)
            {
                return null;
            }
            // Returns the characters at positions 8 to 11 if Convert.ToInt32 accepts them.
            // Example: "XXXXXXXX1234" gives "1234". A leading sign or whitespace also passes the
            // parse.
            string text = array[0].Substring(8, 4);
            try
            {
                Convert.ToInt32(text);
                return text;
            }
            catch
            {
                return null;
            }
        }
    }
}
