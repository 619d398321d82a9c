/*
 * Holds string constants that name map layers and the attribute fields read or written on them, so
 * callers refer to a layer or field through a constant rather than repeating its literal text.
 * Because these are const, their values are compiled into each caller, and a change here reaches
 * other assemblies only after they are rebuilt.
 */
using Bridador.BaseOper;
using Bridador.GisOper;
using MapGIS.GeoDataBase;
using System.Data.OleDb;

namespace Bridador.Survey
{
    /// <summary>
    /// Each value is the literal layer-name text; nothing in this class checks it against any
    /// loaded data.
    /// </summary>
    public class MapLayerName
    {
        public const string MapLyr_JCTB = "遥感监测图斑";
        public const string MapLyr_JSYDGZQ = "建设用地管制区";
        public const string MapLyr_JBNT = "永久基本农田";
        public const string MapLyr_TBHSQKMX = "图斑核实情况明细";
        public const string MapLyr_YPW = "有批文";
        public const string MapLyr_WPW = "无批文";
        public const string MapLyr_LSYDFW = "临时用地范围";
    }
    /// <summary>
    /// Field-name constants grouped by prefix, with the numbered comments marking sections. Within
    /// a section, area fields mostly come in pairs: a name ending in MJ followed by one ending in
    /// GD or GDMJ.
    /// </summary>
    public class FieldName
    {
        //图斑
        public const string JCTB_FLDNAME_JCTBMJ = "监测面积";
        //2.2规划
        public const string JCTB_FLDNAME_GH_FHMJ = "规划符合面积";
        public const string JCTB_FLDNAME_GH_BFHMJ = "规划不符合面积";
        public const string JCTB_FLDNAME_GH_BFHJBNTMJ = "规划不符合基本农田";
        //2.3有批文
        public const string JCTB_FLDNAME_YPW_MJ = "有批文面积";
        public const string JCTB_FLDNAME_YPW_GDMJ = "有批文耕地面积";
        /// <summary>
        /// Has the same text as YPW_FLDNAME_BZPZWH and LSYD_FLDNAME_PZWH, so all three name the
        /// same field text. Editing one of them does not change the other two.
        /// </summary>
        public const string JCTB_FLDNAME_YPW_PZWH = "批准文号";
        public const string JCTB_FLDNAME_YPW_PZLX = "批准类型";
        //2.4无批文
        public const string JCTB_FLDNAME_WPW_YZJ = "已组件待批面积";
        public const string JCTB_FLDNAME_WPW_YZJGD = "已组件耕地面积";

        public const string JCTB_FLDNAME_WPW_NZJ = "拟组件面积";
        public const string JCTB_FLDNAME_WPW_NZJGD = "拟组件耕地面积";

        public const string JCTB_FLDNAME_WPW_BZJ = "不组件面积";
        public const string JCTB_FLDNAME_WPW_BZJGD = "不组件耕地面积";

        public const string JCTB_FLDNAME_WPW_WF = "违法拟拆除面积";
        public const string JCTB_FLDNAME_WPW_WFGD = "违法耕地面积";
        //2.5其他不占建设用地
        public const string JCTB_FLDNAME_QT_SSNYMJ = "设施农用面积";
        public const string JCTB_FLDNAME_QT_SSNYGDMJ = "设施农用占耕地";
        public const string JCTB_FLDNAME_QT_DLMJ = "农村道路面积";
        public const string JCTB_FLDNAME_QT_DLGD = "农村道路占耕地";
        public const string JCTB_FLDNAME_QT_LSMJ = "临时用地面积";
        public const string JCTB_FLDNAME_QT_LSGD = "临时用地占耕地";
        public const string JCTB_FLDNAME_QT_LSWH = "临地批准文号";
        public const string JCTB_FLDNAME_WBG_CCMJ = "未变更拆除面积";
        public const string JCTB_FLDNAME_WBG_CCGD = "未变更拆除耕地";

        public const string JCTB_FLDNAME_WBG_QTMJ = "未变更其他面积";
        public const string JCTB_FLDNAME_WBG_QTGD = "未变更其他耕地";

        public const string GZQ_FLDNAME_GZQLXDM = "管制区类型代码";
        public const string YPW_FLDNAME_BZPZWH = "批准文号";
        /// <summary>
        /// Same text as LSYD_FLDNAME_PZWH0. It differs from the plain name above only by a trailing
        /// 0 character.
        /// </summary>
        public const string YPW_FLDNAME_BZPZWH0 = "批准文号0";
        public const string WPW_FLDNAME_WBZXMLX = "无批文类型";
        public const string LSYD_FLDNAME_PZWH = "批准文号";
        public const string LSYD_FLDNAME_PZWH0 = "批准文号0";
    }
}
