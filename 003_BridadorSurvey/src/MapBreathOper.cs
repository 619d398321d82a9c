/*
 * Builds a map-sheet index layer: one polygon per standard map sheet covering the extent of a
 * reference layer. Each public GenerateJhtb entry point first stores the reference layer in
 * m_sfcls. TransSRef then gets that layer's extent in geographic degrees. GenerateBreadthNo walks
 * the extent one sheet at a time and writes a DataTable row for each sheet, with a code from
 * CountBreadthSerialNumber. NewSfcls prepares the output polygon class from a template, and
 * GenerateJhtb(DataTable, SFeatureCls) appends one polygon per row. The output is built in degrees
 * and only afterwards projected into the reference layer's reference and given areas. All scale
 * tables are indexed 0–10 by the scale letter minus 'A'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;

using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;
using DevExpress.XtraEditors;
using MapGIS.UI.Controls;
using Bridador.BaseOper;
using Bridador.BaseFormMsg;
using Bridador.BaseDC;

namespace Bridador.Survey
{
  public class MapBreathOper
  {
     /// <summary>
     /// Longitude width of one sheet, in arc-seconds, per scale index. 21600 (6°) divided by an
     /// entry gives the number of columns in a 6° zone, e.g. 21600 / 900 = 24 at index 4.
     /// </summary>
     private double[] m_dXSub = new double[11];
     /// <summary>
     /// Latitude height of one sheet, in arc-seconds, per scale index. 14400 (4°) divided by an
     /// entry gives the number of rows in a 4° band, e.g. 14400 / 600 = 24 at index 4.
     /// </summary>
     private double[] m_dYSub = new double[11];
     /// <summary>
     /// Rows in a 4° band per scale index, equal to 14400 / m_dYSub and to 21600 / m_dXSub (e.g.
     /// 192 at index 7). CountBreadthSerialNumber subtracts from it to number rows from the band's
     /// north edge.
     /// </summary>
     private int[] m_nCount = new int[11];
     /// <summary>
     /// Copied unchanged into the 比例尺分母 column for the chosen scale index.
     /// </summary>
     private long[] m_lDen = new long[11];

      
		/// <summary>
		/// Range layer shared across the stages. Every GenerateJhtb entry point sets it, and
		/// GenerateBreadthNo and the row-writing GenerateJhtb read it. GenerateBreadthNo
		/// dereferences it, so it must be set before that method runs.
		/// </summary>
		private MapGIS.GeoDataBase.SFeatureCls m_sfcls = null;
        /// <summary>
        /// When true, row geometry comes from MapSheetTool.GetGeomertyOfSheet. When false, it is a
        /// five-point rectangle built from the row's XMIN..YMAX degrees.
        /// </summary>
        public bool BolAddPoit = false;//是否根据制定比例尺生成不规则图幅接合图标数据.若为true则是更加制定的比例尺参考轮廓划分接合图表图片，若为false则是按照传进来的比例尺参考范围大小划分接合图幅图片
        /// <summary>
        /// When true, a temporary copy of m_sfcls, projected into the output's reference, filters
        /// the rows. Only sheets whose polygon intersects something in that copy are appended.
        /// </summary>
        public bool BolNoUnion = false;//是否使用其他图层进行相交或包含性判断，在制定比例尺生成不规则图幅接合图标数据的过程中使用

        /// <summary>
        /// Read only by the dictionary overload of GenerateJhtb, which passes it to methode.
        /// methode takes the decimal places from the target field instead.
        /// </summary>
        public short shAreaPointLen = (short)2;
        /// <summary>
        /// Checked only by the dictionary overload. The other two entry points always compute the
        /// area.
        /// </summary>
        public bool bCalArea = true;//是否计算图幅接合表的面积
     /// <summary>
     /// Entry k of every table belongs to scale letter 'A' + k, so "A" uses index 0 and "K" uses
     /// index 10.
     /// </summary>
     public MapBreathOper()
     {
            m_dXSub[0] = 6 * 60 * 60;
            m_dXSub[1] = 3 * 60 * 60;
            m_dXSub[2] = 90 * 60;
            m_dXSub[3] = 1 * 30 * 60;
            m_dXSub[4] = 15 * 60;
            m_dXSub[5] = 7.5 * 60;
            m_dXSub[6] = 3.75 * 60;
            m_dXSub[7] = 112.5;
            m_dXSub[8] = 37.5;
            m_dXSub[9] = 18.75;
            m_dXSub[10] = 9.375;

            m_dYSub[0] = 4 * 60 * 60;
            m_dYSub[1] = 2 * 60 * 60;
            m_dYSub[2] = 1 * 60 * 60;
            m_dYSub[3] = 20 * 60;
            m_dYSub[4] = 10 * 60;
            m_dYSub[5] = 5 * 60;
            m_dYSub[6] = 2.5 * 60;
            m_dYSub[7] = 75;
            m_dYSub[8] = 25;
            m_dYSub[9] = 12.5;
            m_dYSub[10] = 6.25;

            m_nCount[0] = 1;
            m_nCount[1] = 2;
            m_nCount[2] = 4;
            m_nCount[3] = 12;
            m_nCount[4] = 24;
            m_nCount[5] = 48;
            m_nCount[6] = 96;
            m_nCount[7] = 192;
            m_nCount[8] = 576;
            m_nCount[9] = 1152;
            m_nCount[10] = 2304;

            m_lDen[0] = 1000000;
            m_lDen[1] = 500000;
            m_lDen[2] = 250000;
            m_lDen[3] = 100000;
            m_lDen[4] = 50000;
            m_lDen[5] = 25000;
            m_lDen[6] = 10000;
            m_lDen[7] = 5000;
            m_lDen[8] = 2000;
            m_lDen[9] = 1000;
            m_lDen[10] = 500;
     }

     /// <summary>
		/// 转换坐标系
		/// </summary>
		/// <param name="SfCls">传进的轮廓图参考图层:制定比例尺生成不规则图幅接合图标数据则为检查图层，按比例生成时为轮廓范围</param>
		/// <returns></returns>
		public static Rect TransSRef(MapGIS.GeoDataBase.SFeatureCls SfCls)
     {
         // Returns the layer's extent in geographic degrees, or null after a message on any
         // failure. Only a temporary copy is projected, so the passed layer keeps its own
         // coordinates.
         if (SfCls == null || SfCls.Range == null)
         {
				DevExpress.XtraEditors.XtraMessageBox.Show("图层为空！", "提示信息");
            return null;
         }
            //判断参考图层投影是否正确
         MapGIS.GeoObjects.SpatialRef.SRefData srefData1 = null;
         MapGIS.GeoObjects.SpatialRef.SRefData srefData2 = null;
         // The layer's own spatial reference must resolve. Otherwise the temporary copy could not
         // be given a source reference to project from.
         srefData1 = SfCls.GDataBase.SpatialRefMng.Get(SfCls.SrID);
         if (srefData1 == null)
         {
				DevExpress.XtraEditors.XtraMessageBox.Show("图层空间参照系不正确！", "提示信息");
            return null;
         }

            // 2.创建临时库;
            MapGIS.GeoDataBase.DataBase dataBase = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            if (dataBase != null)
            {
                long lSRID1;
                lSRID1 = dataBase.SpatialRefMng.GetID("地理坐标系(西安)_度");
                srefData2 = dataBase.SpatialRefMng.Get((int)lSRID1);
                MapGIS.GeoDataBase.DataBase.FreeTempDB(dataBase);
            }

            if (srefData2 == null)
                return null;

			DataBase dbTemp = null;
			MapGIS.GeoDataBase.SFeatureCls sfclsTemp = Bridador.BaseGisOper.BaseClsOper.bridadorOpenTempClsFromCls(SfCls, ref dbTemp) as SFeatureCls;
            // Simple feature classes are copied directly. Any other class type goes through the
            // copy overload with extra options.
            if(SfCls.Type == XClsType.sfcls)
                Bridador.BaseGisOper.BaseClsOper.bridadorClsCopy(sfclsTemp, SfCls);
            else
                Bridador.BaseGisOper.BaseClsOper.bridadorClsCopy(sfclsTemp, SfCls, null, true, true);

            // The copy receives the source reference by name inside the temporary database, so
            // ProjTrans knows what it is converting from.
            sfclsTemp.SrID = dbTemp.SpatialRefMng.GetID(srefData1.SRSName);
            sfclsTemp.ProjTrans(srefData2);
				MapGIS.GeoObjects.Geometry.Rect rect = sfclsTemp.Range;
				// Extents outside longitude 0–180 or latitude 0–88 are rejected.
				// CountBreadthSerialNumber numbers rows and columns by integer division of
				// non-negative degrees.
				if (rect == null || rect.XMax > 180 || rect.XMin < 0 || rect.YMax > 88 || rect.YMin < 0)
				{
					Bridador.BaseGisOper.BaseClsOper.bridadorFreeTempCls(sfclsTemp, dbTemp);
					DevExpress.XtraEditors.XtraMessageBox.Show(string.Format("图层(URL:{0})空间参照系或者图层数据不正确！（检查是否区分【北】或【北2】）", SfCls.URL));
					return null;
				}
				// The temporary copy is freed on both exit paths. rect is read from it before
				// freeing.
				Bridador.BaseGisOper.BaseClsOper.bridadorFreeTempCls(sfclsTemp, dbTemp);
            return rect;
         }

     /// <summary>
		/// 进行坐标数据放入类参数变量变换
		/// </summary>
		/// <param name="dCoor">传入的精度（维度）进行划分为度分秒</param>
		/// <param name="nDegree">度（°）</param>
		/// <param name="nMinute">分（'）</param>
		/// <param name="dSecond">秒（"）</param>
     public static void CoorConvert(double dCoor, out int nDegree, out int nMinute, out double dSecond)
     {
			// Rounding to 7 decimals first absorbs floating noise. 39.66666666 becomes 39.6666667,
			// giving 39°, 40.000002' → 40', and 0.00012" → 0.000".
			double dTemp = Math.Round(dCoor, 7);
         double dSecTemp = 0;
			nDegree = (int)(dTemp);
         dSecTemp = (dTemp - nDegree) * 60;

         nMinute = (int)(dSecTemp);
         dSecTemp = (dSecTemp - nMinute) * 60;
			 // Seconds are rounded to 3 decimals after minutes are fixed; a result of 60.000
			 // seconds, for values just below a minute boundary, is carried into the minute and
			 // 60 minutes into the degree.
			 dSecond = Math.Round(dSecTemp, 3);
			 if (dSecond >= 60) { dSecond -= 60; nMinute++; }
			 if (nMinute >= 60) { nMinute -= 60; nDegree++; }
     }

     /// <summary>
		/// 图幅接合表生成图幅编号
		/// </summary>
		/// <param name="dX">经度</param>
		/// <param name="dY">纬度</param>
		/// <param name="nScale">比例尺A-M</param>
		/// <param name="strScale">比例尺CK500</param>
		/// <param name="dxStart">经度的开始值</param>
		/// <param name="dyStart">纬度的开始值</param>
		/// <returns>图幅编号（西南角）</returns>
     public string CountBreadthSerialNumber(double dX, double dY, int nScale, string strScale,out double dxStart, out double dyStart)
     {
         int nXDegreee, nXMinute;
         double dXSecond;
         int nYDegree, nYMinute;
         double dYSecond;
         double dSeconds = 0;
         double dY1 = 0;
         double dTemp = 0;
         
         CoorConvert(dX, out nXDegreee, out nXMinute, out dXSecond);
         CoorConvert(dY, out nYDegree, out nYMinute, out dYSecond);
			char chRow = 'A';
			// Latitude row letter, one per 4° band starting at 'A' for 0–4°. For 39.5°: 39 / 4 + 1
			// = 10, and 10 + 64 = 74 = 'J'.
			int nRowInt = nYDegree / 4 + 1;
			nRowInt += 64;
			chRow = (char)nRowInt;
			// Longitude column, one per 6° zone, numbered from 31 at 0°. For 116.5°: 116 / 6 + 31
			// = 50.
			int nColumn = nXDegreee / 6 + 31;
         // Latitude in seconds, minus the start of its 4° band, gives the offset inside the band.
         // For 39.5°: 142200 − 9 × 14400 = 12600.
         dTemp = nYDegree * 3600 + nYMinute * 60 + dYSecond;
			dSeconds = (int)(dTemp / (4 * 60 * 60));
			dY1 = dTemp - dSeconds * 3600 * 4;
			// Rows are counted downward from the band's north edge. At index 4 (600"): 12600 / 600
			// = 21, so nX = 24 − 21 = 3.
			int nX = m_nCount[nScale] - (int)(dY1 / m_dYSub[nScale]);

         // Longitude in seconds minus the start of its 6° zone. For 116.5°: 419400 − 19 × 21600 =
         // 9000.
         dTemp = nXDegreee * 3600 + nXMinute * 60 + dXSecond;
			 double dx1 = (int)(dTemp / (6 * 60 * 60));
         dx1 = dx1 * 3600 * 6;
         dx1 = dTemp - dx1;
			// Columns are counted eastward from 1. At index 4 (900"): 9000 / 900 = 10, so nY = 11.
			int nY = (int)(dx1 / m_dXSub[nScale]) + 1;

			// West edge of the sheet in seconds: 19 × 21600 + 10 × 900 = 419400 (116.5°).
			dxStart = (nColumn - 31) * 6 * 3600 + (nY - 1)*m_dXSub[nScale];
			// This is the sheet's north edge, not its south edge: 10 × 14400 − 2 × 600 = 142800
			// (39°40'). GenerateBreadthNo subtracts one sheet height to get the south edge.
			dyStart = (nRowInt - 64) * 4 * 3600 - (nX - 1)*m_dYSub[nScale];

			strScale = strScale.Substring(0, 1);
			// The scale letter comes from strScale, not from nScale. The caller must pass both for
			// the same scale. The traced example gives "J50E003011".
			string strRet = string.Format("{0}{1}{2}{3,3:D3}{4,3:D3}", chRow, nColumn, strScale, nX, nY);
			// Only the first letter of strScale is used. Scales J and K have row counts above 999,
			// so their row and column are padded to four digits.
			if (strScale.Equals("J") || strScale.Equals("K"))
			{
				strRet = string.Format("{0}{1}{2}{3:D4}{4:D4}", chRow, nColumn, strScale, nX, nY);
			}
			return strRet;
     }
     /// <summary>
		/// 生成接合图标图幅号信息表
		/// </summary>
		/// <param name="dXmin">经度最小值</param>
		/// <param name="dYmin">纬度最小值</param>
		/// <param name="dXMax">经度最大值</param>
		/// <param name="dYMax">纬度最大值</param>
		/// <param name="strScale">比例尺CK500</param>
		/// <returns></returns>
     public System.Data.DataTable GenerateBreadthNo(double dXmin, double dYmin, double dXMax, double dYMax, string strScale)
     {
			// The first character selects the table index, e.g. "E..." → 4. A letter past 'K'
			// falls outside the 11-entry tables and throws here, before the try block.
			int nScaleIndex = strScale.ToCharArray()[0] - 'A';

			// Sheet size in degrees, used as the step of the sampling loops so that each step
			// lands in the next sheet.
			double dXSpan = m_dXSub[nScaleIndex] / 3600;
			double dYSpan = m_dYSub[nScaleIndex] / 3600;

			double dX = dXmin;
			double dY = dYmin;
			string strBreadthNo = null;
			// The span columns hold seconds as text, while XMIN..YMAX hold degrees. GenerateJhtb
			// relies on 纬向跨度 being in seconds.
			string strXKD = m_dXSub[nScaleIndex].ToString();
			string strYWD = m_dYSub[nScaleIndex].ToString();
			double dStartX = 0, dStartY = 0;

			double dOrigXMin = 0, dOrigYMin = 0, dOrigXMax = 0, dOrigYMax = 0;
			System.Data.DataTable dt = new System.Data.DataTable();
			dt.Columns.Add("图幅号");
			dt.Columns.Add("比例尺");
			dt.Columns.Add("左下角经度");
			dt.Columns.Add("左下角纬度");
			dt.Columns.Add("左下角经度_度分秒");
			dt.Columns.Add("左下角纬度_度分秒");
			dt.Columns.Add("经向跨度");
			dt.Columns.Add("纬向跨度");
			dt.Columns.Add("XMIN");
			dt.Columns.Add("YMIN");
			dt.Columns.Add("XMAX");
			dt.Columns.Add("YMAX");
			dt.Columns.Add("图幅面积");
			dt.Columns.Add("比例尺分母");
			dt.Columns.Add("中央子午线");
			dt.Columns.Add("投影体系");
			dt.Columns.Add("椭球体");
			dt.Columns.Add("图幅编号");

			// Supplies the meridian, projection and spheroid columns from the range layer. This
			// throws if m_sfcls has not been set yet.
			MapGIS.GeoObjects.SpatialRef.SRefData sr = m_sfcls.GDataBase.SpatialRefMng.Get(m_sfcls.SrID);
			try
			{
				do
				{
					do
					{
						// Each sample point is mapped to the sheet that contains it. The sheet's
						// edges, not the sample point, go into the row.
						strBreadthNo = CountBreadthSerialNumber(dX, dY, nScaleIndex, strScale,out dStartX,out dStartY);

						dOrigXMin = dStartX / 3600;
						dOrigYMin = (dStartY - m_dYSub[nScaleIndex]) / 3600;
						dOrigXMax = (dStartX + m_dXSub[nScaleIndex]) / 3600;
						dOrigYMax = dStartY / 3600;
						// Strict overlap test against the extent, so a sheet that only shares an
						// edge with the range is left out.
						if (dOrigXMin < dXMax && dOrigYMin < dYMax && dOrigXMax > dXmin && dOrigYMax > dYmin)
						{
							DataRow dr = dt.NewRow();
							dr["图幅号"] = strBreadthNo;
							dr["比例尺"] = strScale;
							// Both corner columns store seconds. 左下角纬度 actually holds the north
							// edge from CountBreadthSerialNumber.
							dr["左下角经度"] = dStartX.ToString();
							dr["左下角纬度"] = dStartY.ToString();
							//添加度分秒

							int idX, idX1;
							double ddX1;
							int idY, idY1;
							double ddY1;

							// Builds a DDDMMSS.fraction string. For 116.5°: 116, "30", "00" and
							// GetSecondXs(0, 0) = "0" give "1163000.0".
							CoorConvert(dOrigXMin, out idX, out idX1, out ddX1);
							int nSecond_Zs = Convert.ToInt16(Math.Floor(ddX1));
							string ssSec = GetSecondXs(ddX1, nSecond_Zs);

							CoorConvert(dOrigYMin, out idY, out idY1, out ddY1);
							int nSecond_Zs1 = Convert.ToInt16(Math.Floor(ddY1));
							string ssSec1 = GetSecondXs(ddY1, nSecond_Zs1);
							dr["左下角经度_度分秒"] = (idX).ToString() + (idX1).ToString().PadLeft(2, '0') + (nSecond_Zs).ToString().PadLeft(2, '0') + "." + ssSec;
							dr["左下角纬度_度分秒"] = (idY).ToString() + (idY1).ToString().PadLeft(2, '0') + (nSecond_Zs1).ToString().PadLeft(2, '0') + "." + ssSec1;

							dr["经向跨度"] = strXKD;
							dr["纬向跨度"] = strYWD;
							dr["XMIN"] = dOrigXMin;
							dr["YMIN"] = dOrigYMin;
							dr["XMAX"] = dOrigXMax;
							dr["YMAX"] = dOrigYMax;
							// Placeholder area. methode fills it in after the output has been
							// projected.
							dr["图幅面积"] = 0;
							dr["比例尺分母"] = m_lDen[nScaleIndex];
							dr["中央子午线"] = sr.Lon;
							dr["投影体系"] = sr.ProjName;
							dr["椭球体"] = sr.Spheroid.ToString();
							dr["图幅编号"] = strBreadthNo;
							dt.Rows.Add(dr);
						}
						// The extra span in the loop bounds makes sure the sheet holding the
						// maximum is sampled. With 116.1–116.3 and a span of 0.25, samples 116.1
						// and 116.35 reach the sheets 116.0–116.25 and 116.25–116.5.
						dX += dXSpan;
					}
					while (dX <= (dXMax + dXSpan));
					dY += dYSpan;
					dX = dXmin;
				}
				while (dY <= (dYMax + dYSpan));
			}
			catch (Exception ex)
			{
				// On an error the message is logged and the rows collected so far are returned.
				DebugTool.yDebugStr(ex.Message);
				return dt;
			}

			return dt;
     }

     /// <summary>
		/// 字符串中小数部分
		/// </summary>
		/// <param name="scond"></param>
		/// <param name="second_Zs"></param>
		/// <returns></returns>
		private string GetSecondXs(double scond, int second_Zs)
		{
			// Takes the digits after the decimal point of the fractional remainder's string form.
			// For 12.5 and 12 the remainder 0.5 gives "5". A zero or negative remainder gives "0".
			double ssc = scond - Convert.ToDouble(second_Zs);
			if (ssc > 0)
			{
				string[] sXss = ssc.ToString().Split('.');
				return sXss[1];
			}
			else
			{
				return "0";

			}
		}
		/// <summary>
		/// 通过图层路径打开数据库
		/// </summary>
		/// <param name="strUrl"></param>
		/// <returns></returns>
		private MapGIS.GeoDataBase.DataBase OpenGdb(string strUrl)
		{
         int pos = 0;
         // The database URL is everything before "/ds/", or before "/sfcls" when there is no
         // dataset segment. A marker found at position 0 counts as not found.
         pos = strUrl.IndexOf("/ds/");
         if (pos <= 0)
         {
            pos = strUrl.IndexOf("/sfcls");
         }
         if (pos <= 0)
            return null;
			string strGDbUrl = strUrl.Substring(0, pos);
			return DataBase.OpenByURL(strGDbUrl);
		}


     /// <summary>
		/// 获取图层路径的图层名称
		/// </summary>
		/// <param name="strUrl"></param>
		/// <returns></returns>
		private string GetSfclsName(string strUrl)
		{
         // The class name is the text after the last '/'. Null is returned when there is no slash,
         // or when the only slash is the first character.
         int pos = strUrl.LastIndexOf("/");
         if (pos <= 0)
            return null;
         return strUrl.Substring(pos + 1);
		}


     /// <summary>
      /// 获取图层路径的数据集名称
      /// </summary>
      /// <param name="strUrl"></param>
      /// <returns></returns>
      private string GetDsName(string strUrl)
      {
         int pos = 0;
         // The dataset name is the text between "/ds/" and the next '/'.
         pos = strUrl.IndexOf("/ds/");
         if (pos < 0)
            return null;
            string strDSName = strUrl.Substring(pos + 4);
         strDSName = strDSName.Substring(0, strDSName.IndexOf('/'));
         return strDSName;
      }


		/// <summary>
		/// 生成存储的空间数据类
		/// </summary>
		/// <param name="strUrl"></param>
		/// <returns></returns>
		private MapGIS.GeoDataBase.SFeatureCls NewSfcls(string strUrl)
		{
			//加载接合图表模板结构
			string hdfName = Bridador.BaseGisOper.BaseGlobalOper.bridadorGetCurSystemHdfName(null);
			MapGIS.GeoDataBase.Server server = new MapGIS.GeoDataBase.Server();
			if (!server.Connect("MapGisLocal", "", ""))
			{
				DebugTool.yDebugStrTime("打开数据源失败!");
				return null;
			}
			DataBase hdfDataBase = server.OpenGDB(@hdfName);
			SFeatureCls currSfcls = new SFeatureCls(hdfDataBase);
			if (!currSfcls.Open("JHTB", 1))
			{
				DebugTool.yDebugStrTime("取接合图表模板失败!");
				return null;
			}
			MapGIS.GeoObjects.Att.Fields fields = currSfcls.Fields;
			currSfcls.Close();

			//创建图层
			DataBase dataBase = OpenGdb(strUrl);
            if (dataBase == null)
                return null;
            string strSfclsName = GetSfclsName(strUrl);
			if (string.IsNullOrWhiteSpace(strSfclsName))
				return null;
            int dsIndex = 0;
            string strDsName = GetDsName(strUrl);
            if (!string.IsNullOrWhiteSpace(strDsName))
            {
                dsIndex = dataBase.XClsIsExist(XClsType.dataset, strDsName);
            }
         MapGIS.GeoDataBase.SFeatureCls sfcls = null;
         int nSRID;
         nSRID = dataBase.SpatialRefMng.GetID("地理坐标系(西安)_度");

         int nIndex = dataBase.XClsIsExist(XClsType.sfcls, strSfclsName);
         // An existing class is reused. It is cleared, takes the template fields only if Clear
         // succeeds, and is switched to the geographic reference so it matches the degree
         // coordinates written later.
         if (nIndex > 0)
         {

            sfcls = GDBURLHelp.OpenXCls(strUrl) as SFeatureCls;
            if (sfcls.Clear())
            {
               sfcls.Fields = fields;
            }
            sfcls.SrID = nSRID;
         }
         else
         {
            // A new class is created as polygons in the geographic reference with the template
            // fields.
            sfcls = new SFeatureCls(dataBase);
            if (sfcls.Create(strSfclsName, MapGIS.GeoObjects.GeomType.geoPolygon, dsIndex, nSRID, fields) <= 0)
            {
               return null;
            }
         }

			// The two 度分秒 text fields are appended on both paths, because GenerateJhtb writes
			// values into them for every record.
			Bridador.BaseGisOper.BaseFldOper.bridadorAppendFld(sfcls, "左下角经度_度分秒", MapGIS.GeoObjects.Att.FieldType.attChar, 0, 15, 3);
			Bridador.BaseGisOper.BaseFldOper.bridadorAppendFld(sfcls, "左下角纬度_度分秒", MapGIS.GeoObjects.Att.FieldType.attChar, 0, 15, 3);
         return sfcls;
      }

     /// <summary>
		/// 将矩形的坐标点存储起来
		/// </summary>
		/// <param name="xmin">矩形在地理坐标系下的范围的X最小值，单位：度</param>
		/// <param name="ymin">矩形在地理坐标系下的范围的Y最小值，单位：度</param>
		/// <param name="xmax">矩形在地理坐标系下的范围的X最大值，单位：度</param>
		/// <param name="ymax">矩形在地理坐标系下的范围的Y最大值，单位：度</param>
		public Dots3D ConstructDots(object xmin, object ymin, object xmax, object ymax)
     {
         // Returns a closed ring of five points: south-west, south-east, north-east, north-west,
         // and south-west again.
         Dots3D dt = new Dots3D();
         MapGIS.GeoObjects.Geometry.Dot3D dt2 = new MapGIS.GeoObjects.Geometry.Dot3D();
			dt2.X = Convert.ToDouble(xmin);
			dt2.Y = Convert.ToDouble(ymin);
         dt2.Z = 0;
         dt.Append(dt2);

			dt2.X = Convert.ToDouble(xmax);
			dt2.Y = Convert.ToDouble(ymin);
         dt.Append(dt2);

			dt2.X = Convert.ToDouble(xmax);
			dt2.Y = Convert.ToDouble(ymax);
         dt.Append(dt2);

			dt2.X = Convert.ToDouble(xmin);
			dt2.Y = Convert.ToDouble(ymax);
         dt.Append(dt2);

			dt2.X = Convert.ToDouble(xmin);
			dt2.Y = Convert.ToDouble(ymin);
         dt.Append(dt2);
         return dt;
     }

     /// <summary>
      /// 执行生成接合图表操作
      /// </summary>
      /// <param name="dt"></param>
      /// <param name="sfcls"></param>
      /// <returns></returns>
      public bool GenerateJhtb(DataTable dt, MapGIS.GeoDataBase.SFeatureCls sfcls)
      {
          if (dt == null)
              return false;
          if (sfcls == null)
              return false;

          // Any open batch is ended before the attribute batch starts. The batch is closed again
          // after all rows are written.
          sfcls.EndBatch();
          sfcls.BeginBatch(BatchType.attBatch);
			MapGIS.GeoObjects.Att.Record rec = new MapGIS.GeoObjects.Att.Record();
          rec.Fields = sfcls.Fields;
          SFeatureCls sfclsTemp = null;
          // The filter copy is projected into the output's reference, which is geographic for a
          // class from NewSfcls, so the intersection tests compare like coordinates.
          if (BolNoUnion)
          {
					DataBase dbTemp = null;
					sfclsTemp = Bridador.BaseGisOper.BaseClsOper.bridadorOpenTempClsFromCls(m_sfcls, ref dbTemp) as SFeatureCls;
              Bridador.BaseGisOper.BaseClsOper.bridadorClsCopy(sfclsTemp, m_sfcls);
				sfclsTemp.SrID = dbTemp.SpatialRefMng.GetID(m_sfcls.GDataBase.SpatialRefMng.Get(m_sfcls.SrID).SRSName);
              sfclsTemp.ProjTrans(sfcls.GDataBase.SpatialRefMng.Get(sfcls.SrID));
          }
          foreach (DataRow drRow in dt.Rows)
          {
              rec.set_FldVal("图幅号", drRow["图幅号"]);
              rec.set_FldVal("比例尺", drRow["比例尺"]);
              rec.set_FldVal("左下角经度", drRow["左下角经度"]);
				// Turns the stored north edge into the south edge in seconds: 142800 − 600 =
				// 142200 (39.5°).
				rec.set_FldVal("左下角纬度", Convert.ToDouble(drRow["左下角纬度"]) - Convert.ToDouble(drRow["纬向跨度"]));
				rec.set_FldVal("左下角经度_度分秒", drRow["左下角经度_度分秒"]);
				rec.set_FldVal("左下角纬度_度分秒", drRow["左下角纬度_度分秒"]);
              rec.set_FldVal("经向跨度", drRow["经向跨度"]);
              rec.set_FldVal("纬向跨度", drRow["纬向跨度"]);
              rec.set_FldVal("比例尺分母", drRow["比例尺分母"]);
              rec.set_FldVal("中央子午线", drRow["中央子午线"]);
              rec.set_FldVal("投影体系", drRow["投影体系"]);
              rec.set_FldVal("椭球体", drRow["椭球体"]);
              rec.set_FldVal("图幅面积", drRow["图幅面积"]);
              rec.set_FldVal("图幅编号", drRow["图幅编号"]);

              // Every record gets the same fixed state and lock values.
              rec.set_FldVal("FROM_STATEID", 0);
              rec.set_FldVal("TO_STATEID", 100000000);
              rec.set_FldVal("PRJ_LOCK", 0);

				DebugTool.yDebugStr(drRow["左下角经度"].ToString() + "           " + drRow["左下角纬度"]);
              // The sheet object takes the south-west corner and the spans in seconds. It is used
              // only on the BolAddPoit path.
              MapSheetObject msoSheet = new MapSheetObject(drRow["图幅编号"].ToString(), "", drRow["比例尺"].ToString(), Convert.ToDouble(drRow["左下角经度"]), Convert.ToDouble(drRow["左下角纬度"]) - Convert.ToDouble(drRow["纬向跨度"]), Convert.ToDouble(drRow["经向跨度"]), Convert.ToDouble(drRow["纬向跨度"]), 0.0);
              MapGIS.GeoObjects.Info.GeomInfo gmRect = null;
              if (BolAddPoit)
              {
					// With BolNoUnion set, a null sheet geometry appends nothing. Without the
					// filter, the result is appended as returned.
					MapGIS.GeoObjects.Geometry.GeoPolygon gLine = MapSheetTool.GetGeomertyOfSheet(msoSheet, null) as MapGIS.GeoObjects.Geometry.GeoPolygon;
                    if (BolNoUnion)
                    {
                        if (gLine != null)
                        {
                            if (sfclsTemp != null)
                            {
                                QueryDef queryDef = new QueryDef();
                                queryDef.SetSpatial(gLine, SpaQueryMode.InterPolygon);
                                RecordSet rcSet = sfclsTemp.Select(queryDef);
                                if (rcSet != null && rcSet.Count > 0)
                                {
                                    sfcls.Append(gLine, rec, gmRect);
                                }
                            }
                            else
                            {
                                sfcls.Append(gLine, rec, gmRect);
                            }
                        }
                    }
                    else
                    {
                        sfcls.Append(gLine, rec, gmRect);
                    }
              }
              else
              {
                  try
                  {
                      // Rectangle path. An exception is logged and only that row is skipped, and
                      // the loop goes on.
                      GeoPolygons plys = new GeoPolygons();
                      GeoLines glines = new GeoLines();

                      Dots3D dts = ConstructDots(drRow["XMIN"], drRow["YMIN"], drRow["XMAX"], drRow["YMAX"]);
                      MapGIS.GeoObjects.Geometry.GeoVarLine glVarLine = new MapGIS.GeoObjects.Geometry.GeoVarLine(dts);
                      glines.Append(glVarLine);
                      GeoPolygon gpoly = new GeoPolygon();
                      gpoly.Append(glines);
                      plys.Append(gpoly);

                        if (BolNoUnion)
                        {
                            if (gpoly != null)
                            {
                                if (sfclsTemp != null)
                                {
                                    QueryDef queryDef = new QueryDef();
                                    queryDef.SetSpatial(gpoly, SpaQueryMode.InterPolygon);
                                    RecordSet rcSet = sfclsTemp.Select(queryDef);
                                    if (rcSet != null && rcSet.Count > 0)
                                    {
                                        sfcls.Append(gpoly, rec, gmRect);
                                    }
                                }
                                else
                                {
                                    sfcls.Append(gpoly, rec, gmRect);
                                }
                            }
                        }
                        else
                        {
                            sfcls.Append(gpoly, rec, gmRect);
                        }
                  }
                  catch (Exception ex)
                  {
                      LogFormMsg.OutputLog(string.Concat(ex.Source, ex.StackTrace));
                      DebugTool.yDebugStr(ex.Message);
                  }
              }
              
          }
          sfcls.EndBatch();
          // Returns true whenever both arguments are non-null, however many rows were actually
          // appended.
          return true;
      }

        /// <summary>
      /// 图幅接合表生成接口1
      /// </summary>
      /// <param name="sfclsRange">范围类</param>
      /// <param name="strScale">比例尺</param>
      /// <param name="strJhtbUrl"></param>
      /// <returns></returns>
      public bool GenerateJhtb(MapGIS.GeoDataBase.SFeatureCls sfclsRange, string strScale, string strJhtbUrl)
      {
          // The order matters: m_sfcls must be set before GenerateBreadthNo and the row writer
          // read it, and projection and area follow the writing.
          if(sfclsRange == null || sfclsRange.Range == null)
              return false;
          m_sfcls = sfclsRange;
          MapGIS.GeoObjects.Geometry.Rect curRect = TransSRef(sfclsRange);
          if (curRect == null)
              return false;
          DataTable dt = GenerateBreadthNo(curRect.XMin, curRect.YMin, curRect.XMax, curRect.YMax, strScale);
          if (dt == null || dt.Rows.Count == 0)
              return false;
          MapGIS.GeoDataBase.SFeatureCls sfcls = NewSfcls(strJhtbUrl);
          if (sfcls == null)
              return false;
          bool bRet = GenerateJhtb(dt, sfcls);
            //投影到图层坐标系
            if (bRet)
            {
                // Rows were written in degrees, so the finished layer is projected into the range
                // layer's reference. The area is computed after that, in the final coordinates.
                sfcls.ProjTrans(m_sfcls.GDataBase.SpatialRefMng.Get(m_sfcls.SrID));
                //计算面积
                IntPtr pSrsData = new IntPtr();
                IntPtr pSrsReal = new IntPtr();
					short shPointLen = 2;
					// Writes each sheet's area into 图幅面积, replacing the 0 placeholder.
					methode(sfcls, pSrsData, pSrsReal, shPointLen, "图幅面积");
            }
            sfcls.Close();
            return bRet;
      }

        /// <summary>
      /// 图幅接合表生成接口2
      /// </summary>
      /// <param name="strUrlRange">范围图层路径</param>
      /// <param name="strScale">比例尺</param>
      /// <param name="strJhtbUrl"></param>
      /// <returns></returns>
      public bool GenerateJhtb(string strUrlRange, string strScale, string strJhtbUrl)
      {
          // Same pipeline as the overload above, but this one opens the range layer from its URL
          // and closes it itself.
          MapGIS.GeoDataBase.SFeatureCls sfclsrange = new MapGIS.GeoDataBase.SFeatureCls();
          if (!sfclsrange.Open(strUrlRange))
          {
              return false;
          }
          if (sfclsrange.Range == null)
          {
              sfclsrange.Close();
              return false;
          }
          m_sfcls = sfclsrange;
          MapGIS.GeoObjects.Geometry.Rect curRect = TransSRef(sfclsrange);
          if (curRect == null)
          {
              sfclsrange.Close();
              return false;
          }
          DataTable dt = GenerateBreadthNo(curRect.XMin, curRect.YMin, curRect.XMax, curRect.YMax, strScale);
          if (dt == null || dt.Rows.Count == 0)
              return false;
          MapGIS.GeoDataBase.SFeatureCls sfcls = NewSfcls(strJhtbUrl);
          if (sfcls == null)
              return false;
          
          bool bRet = GenerateJhtb(dt, sfcls);
            //投影到图层坐标系
            if (bRet)
            {
                sfcls.ProjTrans(m_sfcls.GDataBase.SpatialRefMng.Get(m_sfcls.SrID));

                //计算面积
                IntPtr pSrsData = new IntPtr();
                IntPtr pSrsReal = new IntPtr();
					short shPointLen = 2;
					methode(sfcls, pSrsData, pSrsReal, shPointLen, "图幅面积");
            }
            sfcls.Close();
            if (m_sfcls != null)
            {
                m_sfcls.Close();
            }
            if (sfclsrange != null)
            {
                sfclsrange.Close();
            }
            return bRet;
      }

        /// <summary>
      /// 图幅接合表生成接口3，在指定范围内按其他比例尺细分图幅
      /// </summary>
      /// <param name="strUrlRange">范围图层路径</param>
      /// <param name="strScale">比例尺</param>
      /// <param name="strJhtbUrl"></param>
      /// <param name="dicScaleAndRange">比例尺及其细分范围图层路径</param>
      /// <returns></returns>
      public bool GenerateJhtb(string strUrlRange, string strScale, string strJhtbUrl, Dictionary<string, string> dicScaleAndRange)
      {
          // First builds the sheets at strScale. Then, inside each extra range layer, it replaces
          // every sheet that range touches with sheets at that entry's scale. Projection and area
          // come last.
          DebugTool.yDebugStrTime("开始生成接合图表");
          MapGIS.GeoDataBase.SFeatureCls sfclsrange = new MapGIS.GeoDataBase.SFeatureCls();
          if (!sfclsrange.Open(strUrlRange))
          {
              DebugTool.yDebugStr("打开范围图层失败");
              return false;
          }
          if (sfclsrange.Range == null)
          {
              DebugTool.yDebugStr("图层范围为空");
              sfclsrange.Close();
              return false;
          }
          m_sfcls = sfclsrange;
          MapGIS.GeoObjects.Geometry.Rect curRect = TransSRef(sfclsrange);
          if (curRect == null)
          {
              DebugTool.yDebugStr("图层经纬度范围为空");
              sfclsrange.Close();
              return false;
          }
          DataTable dt = GenerateBreadthNo(curRect.XMin, curRect.YMin, curRect.XMax, curRect.YMax, strScale);
          if (dt == null || dt.Rows.Count == 0)
          {
              DebugTool.yDebugStr("生成图幅号信息表为空");
              return false;
          }
          MapGIS.GeoDataBase.SFeatureCls sfcls = NewSfcls(strJhtbUrl);
          if (sfcls == null)
          {
              DebugTool.yDebugStr("创建接合图表简单要素类失败");
              return false;
          }

          bool bRet = GenerateJhtb(dt, sfcls);
          if (bRet)
          {
              //在细分范围内按对应比例尺重新生成图幅
              foreach (KeyValuePair<string, string> kvScale in dicScaleAndRange)
              {
                  // The key is the finer scale string and the value is the URL of its range layer.
                  // Entries whose layer cannot be opened are skipped.
                  SFeatureCls sfclsScaleRange = GDBURLHelp.OpenXCls(kvScale.Value) as SFeatureCls;
                  if (sfclsScaleRange == null)
                      continue;

                  GeoPolygons bigPolygon = CreateBigPolygon(sfclsScaleRange);
                  QueryDef queryDef = new QueryDef();
                  queryDef.SetSpatial(bigPolygon, SpaQueryMode.InterPolygon);
                  queryDef.CursorType = SetCursorType.Static;
                  // Selects the sheets written so far that intersect the combined range polygon.
                  // The output is still in geographic degrees, the same reference CreateBigPolygon
                  // converts to.
                  RecordSet rcSet = sfcls.Select(queryDef);
                  if (rcSet != null)
                  {
                      List<long> lstDelIds = new List<long>();
                      rcSet.MoveFirst();
                      while (!rcSet.IsEOF)
                      {
                          if (rcSet.Geometry != null)
                          {
                              // The parent sheet's rectangle is in degrees, so it can feed
                              // GenerateBreadthNo directly.
                              MapGIS.GeoObjects.Geometry.Rect rectSheet = rcSet.Geometry.CalRect();
                              DataTable dtSub = GenerateBreadthNo(rectSheet.XMin, rectSheet.YMin, rectSheet.XMax, rectSheet.YMax, kvScale.Key);
                              if (dtSub != null && dtSub.Rows.Count > 0)
                              {
                                  //只保留中心点落在原图幅内的子图幅
                                  DataTable dtInside = dtSub.Clone();
                                  foreach (DataRow drSub in dtSub.Rows)
                                  {
                                      double dCenterX = (Convert.ToDouble(drSub["XMIN"]) + Convert.ToDouble(drSub["XMAX"])) / 2;
                                      double dCenterY = (Convert.ToDouble(drSub["YMIN"]) + Convert.ToDouble(drSub["YMAX"])) / 2;
                                      // Keeps a finer sheet only if its centre lies strictly
                                      // inside the parent. With parent 116.0–116.25 and 7.5'
                                      // sub-sheets, 116.0–116.125 (centre 116.0625) stays, while
                                      // neighbours that only touch the edge drop out.
                                      if (dCenterX > rectSheet.XMin && dCenterX < rectSheet.XMax && dCenterY > rectSheet.YMin && dCenterY < rectSheet.YMax)
                                      {
                                          DataRow drNew = dtInside.Rows.Add();
                                          drNew.ItemArray = drSub.ItemArray;
                                      }
                                  }
                                  // The parent sheet is marked for deletion once its finer sheets
                                  // have been appended.
                                  if (GenerateJhtb(dtInside, sfcls))
                                  {
                                      lstDelIds.Add(rcSet.CurrentID);
                                  }
                              }
                          }
                          rcSet.MoveNext();
                      }
                      // IDs are collected during the walk and deleted after it, so the record set
                      // is not changed while it is being traversed.
                      foreach (long lId in lstDelIds)
                      {
                          sfcls.Delete(lId);
                      }
                      rcSet.Detach();
                  }
                  sfclsScaleRange.Close();
              }

              //投影到图层坐标系
              sfcls.ProjTrans(m_sfcls.GDataBase.SpatialRefMng.Get(m_sfcls.SrID));
              //计算面积
              IntPtr pSrsData = new IntPtr();
              IntPtr pSrsReal = new IntPtr();
              if (bCalArea)
              {
                  methode(sfcls, pSrsData, pSrsReal, shAreaPointLen, "图幅面积");
              }
          }
          else
          {
              DebugTool.yDebugStr("GenerateJhtb fail");
          }

          MapGIS.GeoObjects.Att.Fields fields = sfcls.Fields;
          if (fields != null)
          {
              // Area and perimeter are written into mpArea and mpPerimeter after the bRet branch,
              // so this runs even when writing the sheets failed.
              int nAreaIndex = fields.IndexOf("mpArea");
              int nPerimeterIndex = fields.IndexOf("mpPerimeter");
              sfcls.AreaToField(true, nAreaIndex);
              sfcls.LengthToField(true, nPerimeterIndex);
          }
          sfcls.Close();
          if (m_sfcls != null)
          {
              m_sfcls.Close();
          }
          if (sfclsrange != null)
          {
              sfclsrange.Close();
          }
          return bRet;
      }

        /// <summary>
        /// 将图层中所有区合成一个多区（各区保持为其中的一个区），并转换到地理坐标系
        /// </summary>
        /// <param name="sfcls"></param>
        /// <returns></returns>
        private GeoPolygons CreateBigPolygon(MapGIS.GeoDataBase.SFeatureCls sfcls)
        {
            if (sfcls == null)
                return null;

            GeoPolygon polygon = null;
            GeoPolygons polygons = null;
            // Collects every polygon of the layer, and every part of a multi-polygon, into one
            // collection that serves as the spatial filter.
            GeoPolygons bigPolygon = new GeoPolygons();
            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.Static;
            RecordSet rcSet = sfcls.Select(queryDef);
            if (rcSet == null)
                return null;

            rcSet.MoveFirst();
            while (!rcSet.IsEOF)
            {
                // Every polygon, and every part of a multi-polygon, is appended as a polygon of
                // its own, so each outline keeps its own rings.
                switch (rcSet.Geometry.Type)
                {
                    case MapGIS.GeoObjects.GeometryType.GeoPolygon:
                        polygon = rcSet.Geometry as GeoPolygon;
                        if (polygon.Dots != null)
                        {
                            bigPolygon.Append(polygon);
                        }
                        break;
                    case MapGIS.GeoObjects.GeometryType.GeoPolygons:
                        polygons = rcSet.Geometry as GeoPolygons;
                        if (polygons != null)
                        {
                            for (int i = 0; i < polygons.Count; i++)
                            {
                                bigPolygon.Append(polygons[i]);
                            }
                        }
                        break;
                }
                rcSet.MoveNext();
            }
            rcSet.Detach();

            // Converts from the layer's reference to the geographic reference looked up by name.
            // If the temporary database cannot be opened, the collection is returned unconverted.
            MapGIS.GeoObjects.SpatialRef.SRefData srefSrc = sfcls.GDataBase.SpatialRefMng.Get(sfcls.SrID);
            MapGIS.GeoDataBase.DataBase dataBase = MapGIS.GeoDataBase.DataBase.OpenTempDB();
            if (dataBase != null)
            {
                long lSRID;
                lSRID = dataBase.SpatialRefMng.GetID("地理坐标系(西安)_度");
                MapGIS.GeoObjects.SpatialRef.SRefData srefDest = dataBase.SpatialRefMng.Get((int)lSRID);
                bigPolygon = bigPolygon.TransSRS(srefSrc, srefDest) as GeoPolygons;
                MapGIS.GeoDataBase.DataBase.FreeTempDB(dataBase);
            }
            return bigPolygon;
        }

        /// <summary>
        /// 开始计算面积
        /// </summary>
        public void methode(MapGIS.GeoDataBase.SFeatureCls sfcls, IntPtr pSrsData, IntPtr pSrsReal, short shPointLen, string strFldName)
        {
            string idStrName = "";
            // The pointer arguments and shPointLen are not used. The number of decimal places
            // comes from the target field's PointLength.
            MapGIS.GeoObjects.Att.Field cantVarAttField = sfcls.Fields.GetItem(strFldName);
            int intValue = cantVarAttField.PointLength;
            Bridador.ToolOper.ExCuteTool.BridadorCalcEllipseArea(sfcls, idStrName, strFldName, intValue);
        }
  }
}
