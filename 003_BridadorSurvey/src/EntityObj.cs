/*
 * Binds one layer's attribute grid to a DataTable whose rows hold a field name in 属性字段名 and a
 * value in 属性值, and optionally a 选择 flag. CreateM_DT must run before the row methods, since they
 * all read m_dt; the grid mode decides whether that table is the layer's shared one or a newly
 * built one. Edit callbacks look up each row's FldInfo, keep a related code or name row in step,
 * trim date and code|name values, and mark the rows they touch as selected. In STATIC mode the
 * edit methods do nothing, and selecting a row instead zooms the map to the record's feature and
 * highlights it.
 */
using System;
using System.Collections.Generic;
using System.Data;


using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.SpatialRef;

using Bridador.BaseGisOper;

namespace Bridador.Survey
{
    /// <summary>
    /// STATIC shows the layer's existing table and blocks editing; WRITEALL and WRITESINGLE build a
    /// new editable table, WRITESINGLE for one record given by its OID.
    /// </summary>
    public enum GridMode
    {
        STATIC,WRITEALL,WRITESINGLE
    }

    public class EntityObj
    {
        public string strType = "";
        public List<string> _listStrLayer = new List<string>();//临时改动
        
        public LyrParm m_LyrPam = null;
        /// <summary>
        /// The first entry becomes m_LyrPam, the layer every row method works against; an empty
        /// list makes the constructors throw.
        /// </summary>
        public List<LyrParm> m_parList = null;        

        public DataTable m_dt = null;
        public GridMode CurGridMode = GridMode.WRITESINGLE;
        /// <summary>
        /// Passed on to JumpToRecord; false makes a row selection refresh and highlight the record
        /// without moving the view.
        /// </summary>
        private bool m_bJumptoRcd = true;
        //构造实体对象的时候就AddNewRow,将这一行复制到m_dataTable,网格
        //界面的赋值只有一次,而且实体对象已经有模型了
        //List[0]的信息是当前的信息,跳转到的地方,保存到List[0]
        public EntityObj(List<LyrParm> parList, bool bJumptoRcd = true)
        {
            m_parList = parList;
            m_LyrPam = parList[0];
            m_bJumptoRcd = bJumptoRcd;
        }

        //加载这样的操作模式正确与否,不在列表不正确
        //图层列表
        public EntityObj(List<LyrParm> parList,List<string>listStrLayer, bool bJumptoRcd = true)
        {
            m_parList = parList;
            m_LyrPam = parList[0];
            // The same list object is shared by this entity and its LyrParm, so later changes to
            // the list are seen by both.
            m_LyrPam._listStrLayer = listStrLayer;
            _listStrLayer = listStrLayer;
            m_bJumptoRcd = bJumptoRcd;
        }


        /// <summary>
        /// Row 0 is never searched, which matches the other methods that ignore rowHandle 0; names
        /// compare case-insensitively. Returns -1 in STATIC mode, for an empty name, or when no row
        /// matches.
        /// </summary>
        public int GetRowHandleByName(string strFldName)
        {
            if (string.IsNullOrEmpty(strFldName) || CurGridMode == GridMode.STATIC) return -1;
            for (int i = 1; i < m_dt.Rows.Count; i++)
            {
                if (string.Compare(strFldName,m_dt.Rows[i]["属性字段名"].ToString(),true)==0)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Maps a grid row to its field settings by the field name stored in that row; returns null
        /// for rows at or below 0 or when the name has no entry in the layer's field dictionary.
        /// </summary>
        public FldInfo GetRowFldInfo(int rowHandle)
        {
            if (rowHandle<=0||m_LyrPam ==null) return null;
            FldInfo info = null;
            string strFld = m_dt.Rows[rowHandle]["属性字段名"].ToString();
            m_LyrPam.m_FldsInfo.m_dicFldName2Info.TryGetValue(strFld,out info);
            return info;
        }
        public void GridValueChanging(int rowHandle,string strColName)
        {
            if (CurGridMode == GridMode.STATIC || m_LyrPam == null) return;
            if (rowHandle <= 0) return;
        }
        /// <summary>
        /// Runs after a grid cell changes: marks the row selected, then updates the row named by
        /// strRelateFld. For a CODE field the related row gets the name for the typed code, for
        /// NAME it gets the code, and for ALL it gets the same text. Date and DateTime values are
        /// then cut at the first space.
        /// </summary>
        public void GridValueChanged(int rowHandle,string strColName)
        {
            if (CurGridMode == GridMode.STATIC || m_LyrPam == null) return;
            if (rowHandle <= 0) return;
            string strfldVal = m_dt.Rows[rowHandle]["属性值"].ToString();
            if (m_dt.Columns.Contains("选择"))
            {
                m_dt.Rows[rowHandle]["选择"] = true;
            }
            FldInfo info = GetRowFldInfo(rowHandle);
            if (info == null) return;
            int rowHandle2 = GetRowHandleByName(info.strRelateFld);
            // Nothing is mirrored when the field has no code table or its related field has no
            // row.
            if (info.cmbInfo != null && rowHandle2 >= 0)
            {
                if (info.m_CmbType == EnumCodeOrName.CODE)
                {
                    m_dt.Rows[rowHandle2]["属性值"] = info.cmbInfo.GetNameByCode(strfldVal);
                    if (m_dt.Columns.Contains("选择"))
                    {
                        m_dt.Rows[rowHandle2]["选择"] = true;
                    }

                }
                else if(info.m_CmbType == EnumCodeOrName.NAME)
                {
                    m_dt.Rows[rowHandle2]["属性值"] = info.cmbInfo.GetCodeByName(strfldVal);
                    if (m_dt.Columns.Contains("选择"))
                    {
                        m_dt.Rows[rowHandle2]["选择"] = true;
                    }
                }
                else if(info.m_CmbType == EnumCodeOrName.ALL)
                {
                    m_dt.Rows[rowHandle2]["属性值"] = strfldVal;
                    if (m_dt.Columns.Contains("选择"))
                    {
                        m_dt.Rows[rowHandle2]["选择"] = true;
                    }
                }
            }
            //对于特殊的格式进行特殊处理
            if (info.m_MGType == FieldType.DateTime||
                info.m_MGType == FieldType.Date)
            {
                ModifyDateText(rowHandle);
            }

        }

        /// <summary>
        /// Keeps only the text before the first space, so a value with a time part after a space
        /// loses that part. Returns the uncut value when it trims, otherwise null; a value with no
        /// space, or one that starts with a space, is left unchanged.
        /// </summary>
        private string ModifyDateText(int rowHandle)
        {
            if (rowHandle <= 0 || m_LyrPam == null || CurGridMode ==GridMode.STATIC ) return null;
            string strFldVal = m_dt.Rows[rowHandle]["属性值"].ToString();
            int iSubIndex = strFldVal.IndexOf(" ");
            if (iSubIndex > 0)
            {
                m_dt.Rows[rowHandle]["属性值"] = strFldVal.Substring(0,iSubIndex);
                return strFldVal;
            }
            //而且不输入间隔符,那么还是以保存的为主
            return  null;
        }

        //宗地代码和坐落的时候需要用上
        public string ModifyCmbText(int rowHandle,EnumCodeOrName CmbType,string strFldVal = null)
        {
            // Splits a combo value of the form code|name, as built by FldInfo.ModifyCmbFldInfo:
            // for 01|A, CODE gives 01 and NAME gives A, and the result is written back to the row
            // and returned. With ALL the full text is written back unchanged. A value with no '|'
            // after its first character is returned and not written. When the guards fail, the
            // passed value is returned as given, which may be null.
            if (rowHandle <= 0 || m_LyrPam == null || CurGridMode == GridMode.STATIC) return strFldVal;
            if (strFldVal == null) strFldVal = m_dt.Rows[rowHandle]["属性值"].ToString();
            //宗地代码不用特殊处理
            int iSubIndex = strFldVal.IndexOf("|");
            if (iSubIndex > 0)
            {
                //必定是存在的
                if (CmbType == EnumCodeOrName.CODE) strFldVal = strFldVal.Substring(0, iSubIndex);
                else if(CmbType == EnumCodeOrName.NAME) strFldVal = strFldVal.Substring(iSubIndex+1, strFldVal.Length - iSubIndex-1);
                m_dt.Rows[rowHandle]["属性值"] = strFldVal;
                return strFldVal;
            }
            else
            {
                return strFldVal;
            }
        }

        //这个函数将m_dt初始化的时候初始化,取得已经存在的.或者增加一行
        //需要将实体对象的关键信息带在实体对象里面
        public void CreateM_DT(long oid)
        {
            // Must run before any row method, since they all read m_dt. STATIC reuses the layer's
            // own table instead of building one, so the oid is used only in WRITESINGLE mode.
            m_LyrPam.strType = this.strType;
            if(CurGridMode == GridMode.STATIC)m_dt = m_LyrPam.m_dt;
            else if(CurGridMode == GridMode.WRITEALL)m_dt = m_LyrPam.CreateDataTblWriteAll();
            else m_dt = m_LyrPam.CreateDataTblForRow(oid);//p=>create only one
        }
        /// <summary>
        /// Finds the layer by m_LyrPam.m_LayerName in the current map and returns its spatial
        /// reference, or null when there is no current map or no such layer.
        /// </summary>
        public SRefData GetLyrSref()
        {
            if (m_LyrPam == null) return null;
            Map curMap = BaseGlobalOper.bridadorGetCurMap();
            if (curMap == null) return null;
            MapLayer mapLyr = BaseMapOper.bridadorMapGetLayer(curMap, m_LyrPam.m_LayerName, true);
            if (mapLyr != null)
            {
                return mapLyr.GetSrefInfo();
            }
            return null;
        }
        public void ModifyLastRowValNodeChild(int rowHandle)
        {
            //这个函数试一种全新的思路,不能是特例化和特制假定
            if (m_LyrPam == null || rowHandle <= 0) return;
            // Only STATIC mode navigates: the row's OID column names the record to zoom to and
            // highlight.
            if (CurGridMode ==GridMode.STATIC)
            {
                long oid = Convert.ToInt64(m_dt.Rows[rowHandle]["OID"].ToString());
                JumpToRecord(m_LyrPam.m_VectCls, oid, this.GetLyrSref(), m_bJumptoRcd);
            }
        }

        /// <summary>
        /// Stops any running flash. When the record's bounds are found, it can zoom there, then
        /// refreshes and makes this record's geometry the only focus item. Without srefData, the
        /// vector class's spatial reference is read from its database. Flashing starts whenever a
        /// map control exists, even if the class or the bounds are missing.
        /// </summary>
        public static void JumpToRecord(IVectorCls vectCls, long oid, SRefData srefData = null, bool bJumpToRcd = true, bool bEndFlash = true)
        {
            if (srefData == null && vectCls != null)
            {
                srefData = vectCls.GDataBase.SpatialRefMng.Get(vectCls.SrID);
            }

            MapGIS.GISControl.MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl(BaseGlobalOper.bridadorGetCurApplication());
            if (mapCtrl != null)
            {
                if (bEndFlash)
                {
                    mapCtrl.EndFlash();
                }
                if (vectCls != null)
                {
                    MapGIS.GeoObjects.Geometry.Rect rect = vectCls.GetRect(oid);
                    if (rect != null)
                    {
                        if (bJumpToRcd)
                        {
                            // With a rate of 0.3, LocationRect widens each axis to 1.7 times its
                            // span when the record's and the map's spatial references differ; the
                            // result then goes through ZoomRect and is converted with the
                            // control's transformation before the jump.
                            MapGIS.GeoObjects.Geometry.Rect locateRect = LocationRect(rect, srefData, 0.3);
                            locateRect = Bridador.MGBaseSurvey.SurveyDispOper.ZoomRect(locateRect, 3);
                            MapGIS.GeoObjects.Geometry.Rect rectPrj = MapGIS.Desktop.UI.Controls.CoordinateTran.LpToDp(mapCtrl.Transformation, srefData, locateRect);
                            mapCtrl.JumpTo(rectPrj);
                        }
                        mapCtrl.Refresh();

                        MapGIS.GeoObjects.Geometry.IGeometry geometry = null;
                        Record record = null;
                        MapGIS.GeoObjects.Info.GeomInfo geomInfo = null;
                        vectCls.Get(oid, out geometry, out record, out geomInfo);

                        // Clearing first leaves only this record in focus for the flash.
                        mapCtrl.ClearFocusData();
                        mapCtrl.PushFocusData(geometry, geomInfo);
                    }
                }
                //StartFlash:这是移到界址线的时候的显示
                mapCtrl.StartFlash(500,5,6);
            }
        }
        /// <summary>
        /// 对Rect进行微量的放大
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="srefData">矩形的空间参考</param>
        /// <param name="dRate">放大倍数</param>
        /// <returns>输出的矩形</returns>
        public static MapGIS.GeoObjects.Geometry.Rect LocationRect(MapGIS.GeoObjects.Geometry.Rect rect, MapGIS.GeoObjects.SpatialRef.SRefData srefData, double dRate = 1.0)
        {
            if (rect == null)
            {
                return rect;
            }

            MapGIS.GISControl.MapControl mapCtrl = BaseGlobalOper.bridadorGetCurMapCtrl();
            if (mapCtrl != null && mapCtrl.ActiveMap != null)
            {
                MapGIS.GeoObjects.Geometry.Rect rectPrj = rect;
                MapGIS.GeoObjects.Geometry.Rect rectRet = rectPrj;
                MapGIS.GeoObjects.Geometry.GeoRect geoRectPrj = new MapGIS.GeoObjects.Geometry.GeoRect();
                geoRectPrj.Set(new MapGIS.GeoObjects.Geometry.Dot(rect.XMin, rect.YMin), new MapGIS.GeoObjects.Geometry.Dot(rect.XMax, rect.YMax), 0);
                geoRectPrj.DisperseToDots();
                MapGIS.GeoObjects.SpatialRef.SRefData curSrefData = mapCtrl.ActiveMap.GetProjTrans();
                // The target is the map's projection-transform reference when IsProjTrans is set,
                // otherwise the map's own SRSInfo.
                MapGIS.GeoObjects.SpatialRef.SRefData toSrefData = mapCtrl.ActiveMap.IsProjTrans ? curSrefData : mapCtrl.ActiveMap.SRSInfo;

                // The rectangle is projected and grown only when both references are known and
                // differ; otherwise it is returned as given, so dRate has no effect on a map that
                // already uses the record's reference.
                if (srefData != null && toSrefData != null)
                {
                    if (!BaseClip.isSameSRef(srefData, toSrefData))
                    {
                        MapGIS.GeoObjects.Geometry.IGeometry geoPrj = geoRectPrj.TransSRS(srefData, toSrefData);
                        rectPrj = geoPrj.CalRect();
                        if (rectPrj != null)
                        {
                            // Each side moves out by (1 - dRate) times half the span: for a span
                            // of 100 and dRate 0.3, XMin drops by 35 and XMax rises by 35, giving
                            // 170. A dRate of 1 keeps the span, and a rate above 1 shrinks it.
                            rectRet.XMin = rectPrj.XMin - (1 - dRate) * (rectPrj.XMax - rectPrj.XMin) * 0.5;
                            rectRet.XMax = rectPrj.XMax + (1 - dRate) * (rectPrj.XMax - rectPrj.XMin) * 0.5;

                            rectRet.YMin = rectPrj.YMin - (1 - dRate) * (rectPrj.YMax - rectPrj.YMin) * 0.5;
                            rectRet.YMax = rectPrj.YMax + (1 - dRate) * (rectPrj.YMax - rectPrj.YMin) * 0.5;
                            return rectRet;
                        }
                    }
                }
            }
            return rect;
        }

        /// <summary>
        /// Writes a code and a name into this row and its related row: for a CODE field, rowHandle
        /// takes the code and the related row takes the name; otherwise the roles are swapped.
        /// </summary>
        public void ModifyXzxqCodeAndName(int rowHandle,string strCode,string strName = null)
        {
           BaseDC.RegionTool tool = new BaseDC.RegionTool();
            if (CurGridMode == GridMode.STATIC || m_LyrPam == null || rowHandle <= 0) return;
            FldInfo info = GetRowFldInfo(rowHandle);
            int codeRow = GetRowHandleByName(info.strRelateFld);//相应的名称
            int nRow = info.m_CmbType == EnumCodeOrName.CODE ? rowHandle : codeRow;
            int nRow2 = info.m_CmbType == EnumCodeOrName.CODE ? codeRow : rowHandle;
            // A -1 from GetRowHandleByName skips that half of the write.
            if (nRow > 0)
            {
                // With a positive iRegionLen the code is cut or padded with '0' to that length:
                // for 6, 1234567 becomes 123456 and 12 becomes 120000.
                if (info.iRegionLen > 0)
                {
                    if (strCode.Length > info.iRegionLen)
                    {
                        m_dt.Rows[nRow]["属性值"] = strCode.Substring(0, info.iRegionLen);
                    }
                    else
                    {
                        m_dt.Rows[nRow]["属性值"] = strCode.PadRight(info.iRegionLen, '0');
                    }
                }
                else
                {
                    m_dt.Rows[nRow]["属性值"] = strCode;
                }
                if (m_dt.Columns.Contains("选择"))
                {
                    m_dt.Rows[nRow]["选择"] = true;
                }
            }
            if (nRow2 > 0)
            {
                // Without a given name, RegionTool looks the name up from the code as passed, not
                // from the cut or padded one.
                if(strName == null)
                {
                    
                    m_dt.Rows[nRow2]["属性值"] = tool.GetNameByCode(strCode, null);//某些是不知道的
                    if (m_dt.Columns.Contains("选择"))
                    {
                        m_dt.Rows[nRow2]["选择"] = true;
                    }
                }
                else
                {
                    m_dt.Rows[nRow2]["属性值"] = strName;
                    if (m_dt.Columns.Contains("选择"))
                    {
                        m_dt.Rows[nRow2]["选择"] = true;
                    }
                }
            }
        }
    }
}
