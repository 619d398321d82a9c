/*
 * Places text annotations for district names, taken from a field of a polygon feature class, into
 * an annotation class. One CreateAnnoLayer overload groups polygons by name and labels each name
 * once, at its largest polygon that has a label point, and styles a given main name differently.
 * The other overload labels every polygon record on its own. Both anchor a label just left of the
 * polygon's label point and drop any label whose rectangle reaches past an optional clip
 * rectangle. Helpers measure a polygon's horizontal span, remove an existing annotation class by
 * name, and cap other labels' sizes relative to the main label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Bridador.ToolOper;
using Bridador.BaseClrCls;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.SpatialRef;
using Bridador.BaseOper;
using System.Xml.Linq;

namespace Bridador.Survey
{
  public class XZQZJOper
    {
        /// <summary>
        /// Multiplier that turns a span in degrees into a rough distance; for example, 0.05 degrees
        /// gives 5,000.
        /// </summary>
        private const double m_DegreeToMeters = 100 * 1000;
        /// <summary>
        /// Returns false when the class is null, the field name is empty or not among the fields,
        /// or the query gives no record set. Otherwise it returns true, even when the database is
        /// not open and nothing is added.
        /// </summary>
        public bool CreateAnnoLayer(SFeatureCls jctjSfcls,AnnotationCls annCls,string pfSfclsXZQMcFldName,string mainXZQMc,MapGIS.GeoObjects.Geometry.Rect rectClip=null)
        {
            if (jctjSfcls == null || string.IsNullOrEmpty(pfSfclsXZQMcFldName))
                return false;
            //字段过滤
            MapGIS.GeoObjects.Att.Fields fds = jctjSfcls.Fields;
            int idx = fds.IndexOf(pfSfclsXZQMcFldName);
            if (idx < 0) //行政区名称不在字段列表中
                return false;

            MapGIS.GeoDataBase.QueryDef qDef = new QueryDef();
            qDef.CursorType = SetCursorType.Static;
            RecordSet rs = jctjSfcls.Select(qDef);
            if (rs == null)
                return false;
            //按照名称检索成员列表
            Dictionary<string, List<MapGIS.GeoObjects.Geometry.GeoPolygon>> dicXZQMc2GeoPolygonList = new Dictionary<string, List<MapGIS.GeoObjects.Geometry.GeoPolygon>>();//行政区名称为KEY，GEOPOLYGON LIST为行政区成份图形软列表
            rs.MoveFirst();
            // Records without attributes, with a null name or with non-polygon geometry are left
            // out of the grouping.
            for (; !rs.IsEOF; rs.MoveNext())
            {
                MapGIS.GeoObjects.Att.Record curAtt = rs.Att;
                if (curAtt == null)
                    continue;
                object fldVal = curAtt.get_FldVal(idx);
                if (fldVal == null)
                    continue;
                string xzqName = fldVal.ToString();
                MapGIS.GeoObjects.Geometry.GeoPolygon geoPolygon = rs.Geometry as MapGIS.GeoObjects.Geometry.GeoPolygon;
                if (geoPolygon == null)
                    continue;
                if (dicXZQMc2GeoPolygonList.ContainsKey(xzqName))//字典中存储有此行政区的注记点
                {
                    List<MapGIS.GeoObjects.Geometry.GeoPolygon> list = dicXZQMc2GeoPolygonList[xzqName];//之前所有成份的经纬度坐标表达
                    list.Add(geoPolygon);
                    dicXZQMc2GeoPolygonList[xzqName] = list;//字典对象替换
                }
                else//当前数字典中没有此注记
                {
                    List<MapGIS.GeoObjects.Geometry.GeoPolygon> list = new List<MapGIS.GeoObjects.Geometry.GeoPolygon>();
                    list.Add(geoPolygon);
                    dicXZQMc2GeoPolygonList.Add(xzqName, list);
                }
            }
            rs.Dispose();
            //将行政区语义信息转换为ANNO对象
            Dictionary<string, MapGIS.GeoObjects.Geometry.GeoPolygon> dicXZQMc2GeoPolygon = new Dictionary<string, MapGIS.GeoObjects.Geometry.GeoPolygon>();
            Dictionary<MapGIS.GeoObjects.Geometry.GeoPolygon, string> dicGeoPolygon2XZQMc = new Dictionary<MapGIS.GeoObjects.Geometry.GeoPolygon, string>();//存储汇总之后GeoPolygon的几何内容
            foreach (string xzqMc in dicXZQMc2GeoPolygonList.Keys)
            {
                List<MapGIS.GeoObjects.Geometry.GeoPolygon> list = dicXZQMc2GeoPolygonList[xzqMc];
                if (list == null)
                    continue;
                MapGIS.GeoObjects.Geometry.GeoPolygon geoPolygon = null;
                double area = 0;
                // Polygons whose label point cannot be computed are passed over, so the kept
                // polygon can always be labelled. For areas 4, 9 and 7, all with label points, the
                // polygon of area 9 is kept.
                foreach (MapGIS.GeoObjects.Geometry.GeoPolygon curGeoPolygon in list)//注记成分
                {
                    if (curGeoPolygon.CaculateLabel() == null)
                        continue;
                    if (geoPolygon == null)//geoPolygon存储中最大面积
                    {
                        geoPolygon = curGeoPolygon;
                        area = geoPolygon.CalArea();
                    }
                    else    //比较面积大小
                    {
                        double curArea = curGeoPolygon.CalArea();
                        if (curArea > area)
                        {
                            area = curArea;
                            geoPolygon = curGeoPolygon;
                        }
                    }
                }
                // If no polygon of a name has a label point, that name gets no annotation.
                if(geoPolygon==null)
                {
                    DebugTool.yDebugStr("包含["+xzqMc+"]注记的所有图形都无法计算LAB点,此注记添加失败!");//转换时，由于可能某一注记的所有polygon中的label点由于某些问题导致计算失败；添加时，看下这个注记是否在XZQMC列表中，如果有这个注记但是没有做添加时会有这样的提示
                    continue;
                }
                DebugTool.yDebugStr( xzqMc+",注记已添加");
                dicXZQMc2GeoPolygon.Add(xzqMc, geoPolygon);
            }
            //1   添加一个公共的行政区注记点
            DataBase db = jctjSfcls.GDataBase;
            if (db.HasOpened)
            {
                int id = db.SpatialRefMng.GetID("中国2000国家大地坐标系_度");
                float height = 0;
                float width = 0;
                foreach (string key in dicXZQMc2GeoPolygon.Keys)
                {
                    MapGIS.GeoObjects.Geometry.TextAnno curTextAnno=new MapGIS.GeoObjects.Geometry.TextAnno();
                    curTextAnno.Text = key;
                    DebugTool.yDebugStr("当前注记内容:" + key);
                    MapGIS.GeoObjects.Geometry.GeoPolygon curGeoPolygon = dicXZQMc2GeoPolygon[key];
                    if (curGeoPolygon==null)
                    {
                        DebugTool.yDebugStr("取行政区[" + key + "]的图形Geopolygon为空,添加当前注记失败");
                        continue;
                    }
                    MapGIS.GeoObjects.Geometry.Dot curLabelDot=curGeoPolygon.CaculateLabel();
                    if(curLabelDot==null)//此处防止有些地方无法计算出LABEL点
                    {
                        DebugTool.yDebugStr("计算行政区["+key+"]的图形Lab点失败,添加当前注记失败");
                        continue;
                    }
                    curTextAnno.AnchorDot = curLabelDot;
                    MapGIS.GeoObjects.Info.TextAnnInfo curTextAnnInfo =new MapGIS.GeoObjects.Info.TextAnnInfo();
                    // The main name gets colour 5, bold and a left shift of 0.003; every other
                    // name gets colour 3 and a shift of 0.0015. Both use size 0.0005.
                    if (key == mainXZQMc)
                    {
                        curTextAnno.Width = 0.0005f;
                        curTextAnno.Height = 0.0005f;
                        curTextAnnInfo.Height = (float)0.0005;
                        curTextAnnInfo.Width = (float)0.0005;
                        width = curTextAnnInfo.Width;
                        height = curTextAnnInfo.Height;
                        curTextAnnInfo.Color = 5;
                        curTextAnnInfo.Bold = true;
                        curTextAnno.AnchorDot = new MapGIS.GeoObjects.Geometry.Dot(curLabelDot.X - 0.003, curLabelDot.Y);
                    }
                    else
                    {
                        curTextAnno.Width = 0.0005f;
                        curTextAnno.Height = 0.0005f;
                        curTextAnnInfo.Height = (float)0.0005;
                        curTextAnnInfo.Width = (float)0.0005;
                        curTextAnnInfo.Color = 3;
                        curTextAnno.AnchorDot = new MapGIS.GeoObjects.Geometry.Dot(curLabelDot.X - 0.0015, curLabelDot.Y);
                    }
                    curTextAnno.SetAnnInfo(curTextAnnInfo);
                    MapGIS.GeoObjects.Geometry.Rect rectCurXZQZJAnno = curTextAnno.CalRect();
                    // A label is dropped when its rectangle passes any edge of rectClip. When
                    // there is no clip rectangle, or no rectangle can be computed for the label,
                    // the label is always appended.
                    if(rectClip != null && rectCurXZQZJAnno!= null && (rectCurXZQZJAnno.XMin < rectClip.XMin || rectCurXZQZJAnno.XMax > rectClip.XMax || rectCurXZQZJAnno.YMin < rectClip.YMin || rectCurXZQZJAnno.YMax > rectClip.YMax))
                    {
                        DebugTool.yDebugStr("当前注记超出裁剪范围:"+key);
                    }
                    else//注记没超范围，需要创建
                    {
                        annCls.Append(curTextAnno, null, curTextAnnInfo);
                    }
                }
                //2 对每个图元添加一个注记点
                foreach (MapGIS.GeoObjects.Geometry.GeoPolygon curGeoPolygon in dicGeoPolygon2XZQMc.Keys)
                {
                    if (curGeoPolygon == null)
                        continue;
                    MapGIS.GeoObjects.Geometry.TextAnno curTextAnno = new MapGIS.GeoObjects.Geometry.TextAnno();
                    string key = dicGeoPolygon2XZQMc[curGeoPolygon];
                    DebugTool.yDebugStr("当前注记内容:" + key);
                    curTextAnno.Text = key;

                    double crossDegree = 0;
                    double CrossDis = horizontalCrossDis(curGeoPolygon, out crossDegree);
                    int iHeight = (int)(CrossDis / 10.0);
                    int iWidth = (int)(CrossDis / 10.0);

                    curTextAnno.Width = 0.0005f;
                    curTextAnno.Height = 0.0005f;

                    MapGIS.GeoObjects.Info.TextAnnInfo curTextAnnInfo = new MapGIS.GeoObjects.Info.TextAnnInfo();
                    curTextAnnInfo.Height = (float)0.0005;
                    curTextAnnInfo.Width = (float)0.0005;
                    curTextAnnInfo.Color = 3;//行政区注记时设置的字体颜色
                    curTextAnno.SetAnnInfo(curTextAnnInfo);
                    //考虑中心落在图形外的问题；
                    MapGIS.GeoObjects.Geometry.Dot curDot = curGeoPolygon.CaculateLabel();
                    if (curDot == null)//防止在添加注记点时计算不出来LAB点
                    {
                        DebugTool.yDebugStr("计算当前注记所在图形的LABEl点失败:"+key);
                        continue;
                    }
                    curTextAnno.AnchorDot = new MapGIS.GeoObjects.Geometry.Dot(curDot.X - 0.0015, curDot.Y);
                    MapGIS.GeoObjects.Geometry.Rect rectCurXZQZJAnno=curTextAnno.CalRect();
                    if(rectClip != null&& rectCurXZQZJAnno != null)
                    {
                        if (rectCurXZQZJAnno.XMin < rectClip.XMin || rectCurXZQZJAnno.XMax > rectClip.XMax || rectCurXZQZJAnno.YMin < rectClip.YMin || rectCurXZQZJAnno.YMax > rectClip.YMax)
                            continue; //注记超出范围了，就不添加了
                    }
                    annCls.Append(curTextAnno, null, curTextAnnInfo);
                }

            }
            return true;
        }
      ///<summary>
      ///通过行政区图元的字段，向注记层添加注记
      ///
      ///</summary>
        public bool CreateAnnoLayer(SFeatureCls jctjSfcls, AnnotationCls annCls, string pfSfclsXZQMcFldName,MapGIS.GeoObjects.Geometry.Rect rectClip=null)
        {
            if (jctjSfcls == null || string.IsNullOrEmpty(pfSfclsXZQMcFldName))
                return false;
            //字段过滤
            MapGIS.GeoObjects.Att.Fields fds = jctjSfcls.Fields;
            int idx = fds.IndexOf(pfSfclsXZQMcFldName);
            if (idx < 0) //行政区名称不在字段列表中
                return false;
            Dictionary<MapGIS.GeoObjects.Geometry.GeoPolygon, string> dicGeoPolygon2XZQMc = new Dictionary<MapGIS.GeoObjects.Geometry.GeoPolygon, string>();//存储汇总之后GeoPolygon的几何内容
            //写入到注记层中
            QueryDef qDef = new QueryDef();
            qDef.CursorType = SetCursorType.Static;
            RecordSet rs = jctjSfcls.Select(qDef);
            if (rs == null)
                return false;
            rs.MoveFirst();
            for (; ! rs.IsEOF; rs.MoveNext())
            {
                MapGIS.GeoObjects.Att.Record curAtt = rs.Att;
                if (curAtt == null)
                    continue;
                object fldVal = curAtt.get_FldVal(idx);
                if (fldVal == null)
                    continue;
                string xzqName = fldVal.ToString();
                MapGIS.GeoObjects.Geometry.GeoPolygon geoPolygon = rs.Geometry as MapGIS.GeoObjects.Geometry.GeoPolygon;
                if (geoPolygon == null)
                    continue;
                // Keys are polygon objects, so if the same object comes up twice, the later name
                // replaces the earlier one.
                if (!dicGeoPolygon2XZQMc.ContainsKey(geoPolygon))//添加注记
                {                 
                    dicGeoPolygon2XZQMc.Add(geoPolygon, xzqName);
                }
                else//字典中已经存有该图形，更新其行政区名称
                {
                    dicGeoPolygon2XZQMc[geoPolygon] = xzqName;
                }                 
                   
            }
            rs.Dispose();
            //按照图形获得内部点以创建注记
            foreach (MapGIS.GeoObjects.Geometry.GeoPolygon curGeoPolygon in dicGeoPolygon2XZQMc.Keys)
            {
                if (curGeoPolygon == null)
                    continue;
                MapGIS.GeoObjects.Geometry.TextAnno curTextAnno = new MapGIS.GeoObjects.Geometry.TextAnno();
                string key = dicGeoPolygon2XZQMc[curGeoPolygon];
                curTextAnno.Text = key;

                double crossDegree = 0;
                double CrossDis=horizontalCrossDis(curGeoPolygon,out crossDegree);
                int iHeight = (int)(CrossDis / 10.0);
                int iWidth = (int)(CrossDis / 10.0);

                curTextAnno.Width = 0.0005f;
                curTextAnno.Height = 0.0005f;

                MapGIS.GeoObjects.Info.TextAnnInfo curTextAnnInfo = new MapGIS.GeoObjects.Info.TextAnnInfo();
                curTextAnnInfo.Height = (float)0.0005;
                curTextAnnInfo.Width = (float)0.0005;
                curTextAnnInfo.Color = 3;//行政区注记时设置的字体颜色
                curTextAnno.SetAnnInfo(curTextAnnInfo);
/*考虑中心落在图形外的问题；
 * */
                MapGIS.GeoObjects.Geometry.Dot curDot=curGeoPolygon.CaculateLabel();
                // A polygon without a computable label point gets no annotation.
                if (curDot == null)//防止取某个值的时候出现NULL
                    continue;
                curTextAnno.AnchorDot = new MapGIS.GeoObjects.Geometry.Dot(curDot.X-0.0015 , curDot.Y );
                MapGIS.GeoObjects.Geometry.Rect rectCurXZQZJAnno = curTextAnno.CalRect();
                if(rectClip != null&& rectCurXZQZJAnno != null)
                {
                    // The same clip rule as the other overload applies: a label rectangle that
                    // crosses any edge of rectClip is skipped.
                    if (rectCurXZQZJAnno.XMin < rectClip.XMin || rectCurXZQZJAnno.XMax > rectClip.XMax || rectCurXZQZJAnno.YMin < rectClip.YMin || rectCurXZQZJAnno.YMax > rectClip.YMax)
                        continue; //注记超出范围了，就不添加了
                }
                annCls.Append(curTextAnno, null, curTextAnnInfo);
            }
            return true;
        }

        /// <summary>
        /// Returns the width of the polygon's bounding rectangle multiplied by m_DegreeToMeters,
        /// and gives the raw width through crossDegree. For XMin 113.20 and XMax 113.25, the width
        /// is 0.05, so the result is 5,000. A null rectangle gives 0 for both.
        /// </summary>
        private double horizontalCrossDis(MapGIS.GeoObjects.Geometry.GeoPolygon geoPolygon,out double crossDegree)
        {
            MapGIS.GeoObjects.Geometry.Rect curRect = geoPolygon.CalRect();
            if(curRect==null)
            {
                crossDegree = 0;
                return 0;
            }
            double cutCrossDegree= curRect.XMax - curRect.XMin;
            double iCrossDis= cutCrossDegree * m_DegreeToMeters;
            crossDegree = cutCrossDegree;
            // The rectangle from CalRect is disposed once its values have been read.
            curRect.Dispose();
            return iCrossDis ;              
        }
        ///<summary>
        ///删除图元类库，
        ///
        ///</summary>
        private bool DeleteExistAnnCls(DataBase db,string vecClsName)
        {
            if (db == null || !db.HasOpened||string.IsNullOrEmpty(vecClsName))
                return false;
            // A positive result is the id of the existing annotation class, and Remove takes that
            // id.
            int iRet = db.XClsIsExist(XClsType.Anno, vecClsName);//若存在，删除
            if(iRet>0)
            {
               return AnnotationCls.Remove(db,iRet);//删除
            }
            return true;

        }
        /// <summary>
        /// Caps every annotation except the main name at a third of the main label's width and
        /// height, and writes the changed ones back to the class. Does nothing for a null or empty
        /// class, an empty name or a zero size.
        /// </summary>
        private void ResetAnnoSize(AnnotationCls annCls,string mainXZQMC,float mainXZQWidth,float mainXZQHeight)
        {
            if (annCls == null || annCls.Count == 0 || string.IsNullOrEmpty(mainXZQMC) || mainXZQWidth == 0 || mainXZQHeight == 0)
                return;
            QueryDef qDef = new QueryDef();
            qDef.CursorType = SetCursorType.Static;
            RecordSet rs=annCls.Select(qDef);
            if (rs == null)
                return;
            // For a main size of 0.0006, the cap is 0.0002 in each direction.
            float maxWidth = mainXZQWidth / 3;
            float maxHeight = mainXZQHeight / 3;
            /*修改注记的大小*/
            rs.MoveFirst();
            while(!rs.IsEOF)
            {
                MapGIS.GeoObjects.Geometry.TextAnno ann = rs.Geometry as MapGIS.GeoObjects.Geometry.TextAnno;
                if(ann!=null)
                {
                    // The main name keeps its size. MoveNext must run before continue, because the
                    // while loop only advances at its end.
                    if(ann.Text==mainXZQMC)
                    { rs.MoveNext(); continue; }
                    MapGIS.GeoObjects.Info.TextAnnInfo annInfo = ann.GetAnnInfo() as MapGIS.GeoObjects.Info.TextAnnInfo;
                    // If either dimension is over the cap, both are set to the cap. A label 0.0001
                    // wide and 0.0003 high therefore becomes 0.0002 by 0.0002.
                    if(ann.Width>maxWidth || ann.Height>maxHeight)
                    {
                        ann.Width = maxWidth;
                        ann.Height = maxHeight;
                        annInfo.Width = maxWidth;
                        annInfo.Height = maxHeight;
                        ann.SetAnnInfo(annInfo);
                        // The change is stored under the current record id and keeps the record's
                        // attributes.
                        annCls.Update(rs.CurrentID, ann, rs.Att, ann.GetAnnInfo());                   
                    }

                }
                rs.MoveNext();
            }
            rs.Dispose();
        }

    }

}
