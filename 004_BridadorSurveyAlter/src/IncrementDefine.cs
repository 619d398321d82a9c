/*
 * Holds the fixed layer identifiers and alteration-operation names used by the incremental merge.
 * It also offers a helper that opens a town and village selection dialog and returns the regions
 * the user checked.
 */
using System.Collections.Generic;

using System.Data.OleDb;
using System.Windows.Forms;
using Bridador.BaseOper;
using Bridador.BaseArcFileGDB;
using Bridador.BaseDC;
using MapGIS.GISControl;

using MapGIS.MapEditor.Plugin;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using Bridador.BaseOneMap;
using Bridador.DataCheck;

namespace Bridador.SurveyAlter
{
    //增量合并配置参数
    public class IncrementDefine
    {
        //空间数据图层标识
        public const string LAYER_CJDCQ = "CJDCQ";
        public const string LAYER_CJDCQJX = "CJDCQJX";
        public const string LAYER_XZQ = "XZQ";
        public const string LAYER_XZQJX = "XZQJX";
        public const string LAYER_DLTB = "DLTB";
        public const string LAYER_DLTBGX = "DLTBGX";
        public const string LAYER_DLTBGXGC = "DLTBGXGC";



        public const string ALTERNAME_ZLHB = "增量合并";//增量合并
        public const string ALTERNAME_LYGXXZQ = "利用更新行政区";//利用更新行政区
        public const string ALTERNAME_LYGXCJDCQ = "利用更新村级调查区";//利用更新村级调查区
        public const string ALTERNAME_HBTB = "合并相邻属性相同地类图斑";
    }

    /// <summary>
    /// Static entry point for region selection. It keeps no state, so each call builds and shows a
    /// new dialog.
    /// </summary>
    public class PublicInvokerVilltown
    {
        /// <summary>
        /// 选择镇村
        /// </summary>
        /// <param name="rootRegionCode"> 作为根节点构造时的行政区划编码</param>
        /// <param name="levelDepth">向下查找的深度</param>
        /// <param name="bMulSel">是否多选</param>
        /// <param name="bJump">是否跳级显示</param>
        /// <param name="hasYear">行政全码是否有年</param>
        public static List<BaseRegionObject> SelectRegion(string rootRegionCode, int levelDepth, bool bMulSel, bool bJump, bool hasYear = true)
        {
            FormVillTownSetting frmVillSetting = new FormVillTownSetting(rootRegionCode, levelDepth, bMulSel, bJump, hasYear);
            // Only an OK result returns the dialog's checked nodes. Cancelling or closing the
            // dialog returns null, so callers must test for null before using the list.
            if (frmVillSetting.ShowDialog() == DialogResult.OK)
            {
                return frmVillSetting.ArrCheckedNode;
            }
            else
            {
                return null;
            }
        }
    }

}
