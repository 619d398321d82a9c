/*
 * Turns scattered features into land-parcel polygons. Features above a minimum area are copied
 * into a temporary class, and each one is buffered by a per-feature radius. Their attributes are
 * carried onto the buffers, and the buffers are then overlaid onto the parcel class. Both
 * temporary classes share one temporary database, which is released at the end.
 */
using Bridador.BaseOper;
using Bridador.BaseClrCls;
using Bridador.BaseGisOper;
using Bridador.GisOper;
using Bridador.Subject;
using Bridador.GISControlClr;



using MapGIS.GISControl;
using MapGIS.GeoDataBase;
using MapGIS.Analysis.SpatialAnalysis;
using MapGIS.GeoObjects;
using MapGIS.GeoMap;

using DataTable = System.Data.DataTable;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.Survey
{
    public partial class CvtXwAndLwOper
    {
        //线性地物转换到图斑
        public bool CvtLW2Dltb(SFeatureCls sfClsDLTB, SFeatureCls sfclsLXDW, CvtLw2TbPara para)
        {
            // Missing inputs return false before any temporary class is opened.
            if ((null == sfClsDLTB) || (null == sfclsLXDW) || (null == para))
                return false;


            DataBase dbTemp = null;
            SFeatureCls    sfClsLXDWTemp = null;   //用于缓冲分析的图层
            SFeatureCls     sfClsDLTBDest = null;   //用于创建我们地类图斑的图层
            IVectorCls vecCls = null;

            // dbTemp is passed by ref, so both temporary classes sit in the same temporary
            // database that the later free calls receive.
            vecCls = BaseClsOper.bridadorOpenTempClsFromCls(sfclsLXDW, ref dbTemp);
            if(null == vecCls)
            {
                DebugTool.yDebugStr("零星地物创建临时简单要素类失败");
                return false;
            }
            sfClsLXDWTemp = vecCls as SFeatureCls;

            vecCls = BaseClsOper.bridadorOpenTempClsFromCls(sfClsDLTB, ref dbTemp);
            if(null == vecCls)
            {
                DebugTool.yDebugStr("零星地物创建临时简单要素类失败");
                return false;
            }

            sfClsDLTBDest = vecCls as SFeatureCls;

            // A negative field number means the class has no MJ field, so the filter falls back to
            // the other area field name.
            string sWhere = string.Format("{0} >{1}", BaseFldOper.bridadorGetFieldNo(sfclsLXDW, "MJ", false) < 0 ? "零星地物面积" : "MJ", para.dMinArea.ToString());                  
     
            // Only features whose area (the field CalLxdwRadius reads) exceeds para.dMinArea are
            // copied; with dMinArea 0.5 the filter reads "零星地物面积 >0.5". The value is formatted
            // with the current culture, so a comma decimal separator would change the expression.
            if (!BaseClsOper.bridadorClsCopy(sfClsLXDWTemp, sfclsLXDW, sWhere, true, true))
            {
                DebugTool.yDebugStr("零星地物拷贝临时简单要素类失败");
                return false;
            }


            //计算要素的范围大小
            CalLxdwRadius(sfClsLXDWTemp);

            // With IsByAtt set, each buffer distance comes from the radius field, so CalLxdwRadius
            // must fill that field first.
            BufferOption option = new BufferOption();
            option.AngleType = BufJointType.Round;
            option.DynPrjRad = 0.00;
            option.FldName = FLDNAME_LXDW_RADIUS;
            option.IsByAtt = true;
            // With dissolve off, overlapping buffers stay as separate polygons instead of being
            // merged.
            option.IsDissolve = false;
            option.IsDynPrj = false;
            option.IsShowProgress = true;
            SpatialAnalysis spatialAnaly = new SpatialAnalysis();
            spatialAnaly.ShowBar = false;
            if (!spatialAnaly.BufferEx(sfClsLXDWTemp, sfClsDLTBDest, null, option))
            {
                return false;
            }

            if (null != spatialAnaly)
                spatialAnaly.Dispose();

            

            // Attributes are copied onto the buffer polygons before the overlay.
            AttSFClsToSFClsByLabel(sfClsLXDWTemp, sfClsDLTBDest);

            //缓冲结果叠加到地类图斑
            bool bCover = CoverAppendToDLTB3(sfClsDLTB, sfClsDLTBDest);

            // The temporary classes are freed only after the overlay has read them.
            BaseClsOper.bridadorFreeTempCls(sfClsLXDWTemp, dbTemp);
            BaseClsOper.bridadorFreeTempCls(sfClsDLTBDest, dbTemp);

            return bCover;
        }

    }
}
