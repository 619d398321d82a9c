/*
 * Overlays a new and an old polygon class of districts and lists each piece whose district code
 * differs between them, with its district name on each side, its area and its geometry. Callers
 * set sfclsOld and sfclsNew, call Compare, then read the rows through GetResult. Compare builds
 * the overlay in a temporary class obtained for sfclsNew and computes areas there. It then copies
 * each matching record into the shared DataTable and frees the temporary class.
 */
using System.Linq;
using System.Data;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.SpatialRef;
using Bridador.BaseGisOper;
using Bridador.ToolOper;

namespace Bridador.Survey
{
    /// <summary>
    /// 两个数据集比较
    /// </summary>
    public class CompareRegion
    {
        public const string COL_TRXZQ = "调入行政区";
        public const string COL_TCXZQ = "调出行政区";
        public const string COL_TZMJ = "调整面积";
        public const string COL_ZB = "坐标";
        public SFeatureCls sfclsOld;
        public SFeatureCls sfclsNew;
        /// <summary>
        /// Built once in the constructor with the four columns below and reused by every call.
        /// Compare clears it first, so a table already taken from GetResult loses its rows on the
        /// next Compare.
        /// </summary>
        private DataTable m_dt;       
        public CompareRegion()
        {
            m_dt = new DataTable();
            m_dt.Columns.Add(COL_TCXZQ, typeof(string));
            m_dt.Columns.Add(COL_TRXZQ, typeof(string));
            m_dt.Columns.Add(COL_TZMJ, typeof(double));
            m_dt.Columns.Add(COL_ZB, typeof(byte[]));
        }
        
        public bool Compare()
        {
            // The table is cleared before the null check, so a call that returns false leaves an
            // empty table rather than the previous result.
            m_dt.Clear();
            if (sfclsNew == null || sfclsOld == null) 
                return false;
            
            IVectorCls tmpVector = null;
            MapGIS.GeoDataBase.DataBase tmpdb = null;
            tmpVector = Bridador.BaseGisOper.BaseClsOper.bridadorOpenTempClsFromCls(sfclsNew, ref tmpdb);

            MapGIS.GeoDataBase.SFeatureCls tmpSfcls = tmpVector as MapGIS.GeoDataBase.SFeatureCls;

            SRefData srData = sfclsNew.GDataBase.SpatialRefMng.Get(sfclsNew.SrID);
            // Reference ids belong to a database, so the id of sfclsNew's reference is looked up
            // again by its SRS name in the temporary class's own database.
            tmpSfcls.SrID = tmpSfcls.GDataBase.SpatialRefMng.GetID(srData.SRSName);

          
            MapGIS.Analysis.SpatialAnalysis.SPOverlayOption overlayOpt = new MapGIS.Analysis.SpatialAnalysis.SPOverlayOption();
            overlayOpt.OverlayType = MapGIS.Analysis.SpatialAnalysis.OverlayType.Overlay;
            // sfclsNew is the left input and sfclsOld the right, and the attributes of both are
            // joined onto each output piece.
            overlayOpt.AttOptType = MapGIS.Analysis.SpatialAnalysis.OverlayAttOptType.L_join_R;
            overlayOpt.InfoOptType = MapGIS.Analysis.SpatialAnalysis.OverlayInfoOptType.L_join_R;
            MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis curSptAnalysis = new MapGIS.Analysis.SpatialAnalysis.SpatialAnalysis();
            curSptAnalysis.ShowBar = false;
            curSptAnalysis.SP_OverLay(sfclsNew, sfclsOld, tmpSfcls, overlayOpt);
            overlayOpt.Dispose();
            curSptAnalysis.Dispose();
            // Areas are written to 计算面积 only for pieces whose two district codes differ, which is
            // the same filter the query below uses.
            ToolOper.ExCuteTool.BridadorCalcEllipseArea(tmpSfcls, "行政区代码!=行政区代码0", "计算面积", 2);
            
            MapGIS.GeoDataBase.QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.Static;
            queryDef.Filter = string.Format("行政区代码!=行政区代码0");
            MapGIS.GeoDataBase.RecordSet rs = tmpSfcls.Select(queryDef);
            if (rs == null) return true;
            MapGIS.GeoObjects.Att.Record curAtt = null;
            int iField_XZQMC = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(tmpSfcls, "行政区名称", false);
            int iField_XZQMC0 = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(tmpSfcls, "行政区名称0", false);
            int iField_JSMJ = Bridador.BaseGisOper.BaseFldOper.bridadorGetFieldNo(tmpSfcls, "计算面积", false);
            rs.MoveFirst();
            while (!rs.IsEOF)
            {
                curAtt = rs.Att;
                // A piece leaves its old district and enters its new one: the right (old) name goes
                // to the 调出 column and the left (new) name to the 调入 column.
                string tcxzqName = curAtt.GetFldToStr(iField_XZQMC0);
                string trxzqName = curAtt.GetFldToStr(iField_XZQMC);

                double area = 0;
                object ar = curAtt.get_FldVal(iField_JSMJ);
                // A record with no area value is skipped. A value that fails to parse leaves area
                // at 0, and the row is still added.
                if (ar == null)
                { rs.MoveNext(); continue; }
                double.TryParse(ar.ToString(), out area);

                DataRow newRow = m_dt.NewRow();
                newRow[COL_TCXZQ] = tcxzqName;
                newRow[COL_TRXZQ] = trxzqName;
                newRow[COL_TZMJ] = area;
                // Only polygon geometry is stored, as the bytes from Save. For any other geometry
                // the 坐标 cell stays DBNull.
                if (rs.Geometry is MapGIS.GeoObjects.Geometry.GeoPolygon)
                {
                    MapGIS.GeoObjects.Geometry.GeoPolygon gp = rs.Geometry as MapGIS.GeoObjects.Geometry.GeoPolygon;
                    byte[] geobyte = gp.Save();
                    newRow[COL_ZB] = geobyte;
                    
                }
                
                m_dt.Rows.Add(newRow);
                rs.MoveNext();
            }

            BaseClsOper.bridadorFreeTempCls(tmpVector, tmpdb);
            return true;
        }
        



        /// <summary>
        /// Returns the live table, not a copy, so it is only meaningful after Compare has run.
        /// </summary>
        public DataTable GetResult()
        {
            return m_dt;
        }
       
    }
}
