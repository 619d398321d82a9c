/*
 * Holds the per-layer state of a change run: the subject, layer name, two attribute conditions and
 * a spatial condition, and the class type. It also keeps temporary, current and history handles
 * for feature, annotation and object classes, plus ID lists for features in range, added, deleted
 * and added in special cases.
 */
using Bridador.BaseAlter;
using Bridador.BaseArcFileGDB;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using System.Collections.Generic;
using System.Windows;
using MapGIS.GeoObjects;
using MapGIS.UI.Controls;
using MapGIS.GeoObjects.Att;
using MapGIS.GISControl;
using MapGIS.GeoMap;
using MapGIS.PluginEngine;


namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 变更属性标志类型
    /// </summary>
    public class MG_LayerInfo
    {
        public string strSubject = "";
        public string strLayerName = "";
        public string strAttCond1 = "";
        public string strAttCond2 = "";
        public string strSpaCond = "";

        /// <summary>
        /// Starts as undefined until a caller sets the kind of class this layer is.
        /// </summary>
        public XClsType LayerType = XClsType.DBXCLS_UNDEFINED;
        public SFeatureCls TmpSFCls = null;
        public SFeatureCls CurSFCls = null;
        public SFeatureCls HisSFCls = null;
        public AnnotationCls TmpAnnCls = null;
        public AnnotationCls CurAnnCls = null;
        public AnnotationCls HisAnnCls = null;
        public ObjectCls TmpOCls = null;
        public ObjectCls CurOCls = null;
        public ObjectCls HisOCls = null;

        public List<long> CurIDS = null; //当前导出范围内Cls的FID
        public List<long> AppendIDs = null;    //新增要素Cls的FID
        public List<long> DeleteIDs = null;     //删除要素Cls的FID
        public List<long> CurAddedIDs = null;     //特殊情况下当前新增结果要素Cls的FID
        /// <summary>
        /// Search tolerance, 1e-12 unless a caller changes it.
        /// </summary>
        public double dFindEsp = 1e-12;   //容差值

        public bool isTop = false;    //是否最顶层

        /// <summary>
        /// Every ID list starts empty rather than null, so callers can add IDs without checks; the
        /// class handles stay null until they are assigned.
        /// </summary>
        public MG_LayerInfo()
        {
            CurIDS = new List<long>();
            AppendIDs = new List<long>();
            DeleteIDs = new List<long>();
            CurAddedIDs = new List<long>();
        }
    }
}
