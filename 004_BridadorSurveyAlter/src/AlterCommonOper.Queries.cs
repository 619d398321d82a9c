/*
 * Static query helpers for MapGIS vector classes, maps and databases, shared through the partial
 * AlterCommonOper class; none of them keeps state between calls. Map-wide identifier numbering
 * runs from GetMaxBsmFromMap through GetAllSingleLyrNames, which flattens nested group layers
 * depth-first into a name list, then IsLayerHasBSM and GetMaxBsmFromLyr, keeping the largest value
 * found. Boundary-point text is built by DotAskRegLst, which returns a count-prefixed OID array,
 * then KickExistEle, which zeroes unwanted slots, then GetStrLst, which reads one field from the
 * surviving OIDs; GetJzdMsInfoWhenAlter and GetJzdZddmInfoWhenAlter join the collected values into
 * a string. Other methods fetch points or lines, check database objects, propagate tree-list check
 * states and pass administrative-unit features to ReCalcuLen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoMap;


using Bridador.BaseOper;
using Bridador.BaseDC;
using Bridador.BaseGisOper;
using Bridador.BaseGisOneMap;
using Bridador.GisOper;
using Bridador.GeoSqlite3;
using Bridador.MGBaseSurvey;
using System.Data;


namespace Bridador.SurveyAlter
{   
    public partial class AlterCommonOper
    {

        #region 常用方法


        /// <说明>
        /// 根据sql语句，取矢量层记录的集合，返回记录对应的OID.
        /// </说明>
        public static long[] GetOidArray(string strExp, IVectorCls vecls)
        {
            // Returns null both for a null class and when the filter matches nothing, so callers
            // must handle null rather than an empty array.
            if (vecls == null)
            {
                return null;
            }

            QueryDef pQuery = new QueryDef();

            pQuery.Filter = strExp;
            RecordSet pRecSet = vecls.Select(pQuery);

            if (pRecSet == null || pRecSet.Count <= 0)
            {
                return null;
            }

            // The array is sized to the full record count, but only records with CurrentID > 0 are
            // stored, filled from index 0 upward, so each skipped record leaves a trailing 0.
            // nCount starts at -1 so that the pre-increment writes slot 0 first.
            long[] oidArray = new long[pRecSet.Count];
            int nCount = -1;

            // 遍历检查符合条件的对象.
            pRecSet.MoveFirst();
            // The cursor is walked from MoveFirst until Att comes back null, the end-of-records
            // test used by most record loops in this class.
            while (pRecSet.Att != null)
            {
                if (pRecSet.CurrentID > 0)
                {
                    oidArray[++nCount] = pRecSet.CurrentID;
                }

                pRecSet.MoveNext();
            }

            return oidArray;
        }



        /// <summary>
        /// 提取图中所有单入图层的名称，放到字符串列表中.
        /// </summary>
        public static void GetAllSingleLyrNames(MapGIS.GeoMap.MapLayer lyr, ref List<string> listRtn)
        {
            // Leaf case of the recursion: adds the layer's Name once per call. listRtn must
            // already be non-null here, because only the Map overload creates it.
            if (lyr == null)
            {
                return;
            }

            listRtn.Add(lyr.Name);
        }
        /// <summary>
        /// 提取图中所有单入图层的文件名称，放到字符串列表中.
        /// </summary>
        public static void GetAllSingleLyrNames(MapGIS.GeoMap.GroupLayer groupLyr, ref List<string> listRtn)
        {
            if (groupLyr == null)
            {
                return;
            }

            int nTotalLyrNum = 0;
            MapGIS.GeoMap.GroupLayer subGrpLyr = null;
            MapGIS.GeoMap.MapLayer subLyr = null;
            // 遍历图层.
            nTotalLyrNum = groupLyr.Count;
            // Each child is dispatched by its runtime type. Group layers recurse and other layers
            // go to the MapLayer overload, so names come out depth-first in layer order and group
            // layers add no name of their own. Null children are skipped.
            for (int j = 0; j < nTotalLyrNum; j++)
            {
                subLyr = groupLyr[j];
                if (subLyr == null)
                {
                    continue;
                }

                //嵌套
                if (subLyr is GroupLayer)
                {
                    subGrpLyr = subLyr as GroupLayer;
                    GetAllSingleLyrNames(subGrpLyr, ref listRtn);
                }
                else
                {
                    GetAllSingleLyrNames(subLyr, ref listRtn);
                }
            } // 遍历一个组图层.

        }
        /// <summary>
        /// 提取图中所有单入图层的文件名称，放到字符串列表中.
        /// </summary>
        public static void GetAllSingleLyrNames(MapGIS.GeoMap.Map map, ref List<string> listRtn)
        {
            if (map == null)
            {
                return;
            }

            // Only this entry overload creates the list when it is null, and the ref parameter
            // hands the new list back to the caller. Existing entries are kept, so a second call
            // appends duplicate names.
            if (listRtn == null)
            {
                listRtn = new List<string>();
            }

            GroupLayer grpLyr = null;
            MapGIS.GeoMap.MapLayer mapLyr = null;

            // 遍历图层.
            for (int i = 0; i < map.LayerCount; i++)
            {
                // The top-level loop mirrors the group-layer loop, dispatching each layer by its
                // runtime type in the same way.
                mapLyr = map.get_Layer(i);
                if (mapLyr == null)
                {
                    continue;
                }

                //嵌套
                if (mapLyr is GroupLayer)
                {
                    grpLyr = mapLyr as GroupLayer;
                    GetAllSingleLyrNames(grpLyr, ref listRtn);
                }
                else
                {
                    GetAllSingleLyrNames(mapLyr, ref listRtn);
                }
            }
        }


        //计算指定图层的最大指体编号
        public static long GetMaxBsmFromLyr(MapLayer lyr, string strBsmFld)
        {
            // Returns 0 for a null layer and for layers named templin, tempReg or tempPnt. The
            // comparison ignores case, so TEMPLIN is excluded as well.
            if (lyr == null
                || string.Compare("templin", lyr.Name, true) == 0
                || string.Compare("tempReg", lyr.Name, true) == 0
                || string.Compare("tempPnt", lyr.Name, true) == 0)//临时图层不要标识码
            {
                return 0;
            }
            // A null or empty field name falls back to FN_COMM_MG.strBsm, the same default that
            // GetMaxBsmFromMap and IsLayerHasBSM apply.
            if (string.IsNullOrEmpty(strBsmFld))
            {
                strBsmFld = FN_COMM_MG.strBsm;
            }

            long lRtn = 0;

            //矢量图层的处理
            if (lyr.Type == LayerType.E00 || lyr.Type == LayerType.DirectfileVector)
            {
                // Only E00 and DirectfileVector layers reach this branch; every other layer type
                // returns 0 in the else branch.
                IVectorCls lyrCls = lyr.GetData() as IVectorCls;
                if (lyrCls == null)
                {
                    return 0;
                }

                string[] arybzmfld = { strBsmFld };
                System.Data.DataTable bzmtable = null;
                try
                {
                    // Only the identifier column is copied into the DataTable. Any exception from
                    // the conversion is logged through DebugTool and reported as 0.
                    bzmtable = BaseClsOper.bridadorClsToDataTable(lyrCls, false, arybzmfld, null);
                }
                catch (Exception objEx)
                {
                    DebugTool.yDebugStr(objEx.Message);
                    return 0;
                }

                if (bzmtable == null || bzmtable.Rows.Count <= 0)
                {
                    return 0;
                }

                // The filter "1 = 1" keeps every row and the rows are sorted descending on the
                // field, so only row 0 is read afterwards.
                DataRow[] foundRows = bzmtable.Select("1 = 1", strBsmFld + " DESC");
                if (foundRows == null || foundRows.Length == 0)
                {
                    return 0;
                }

                // A DBNull cell is not null here but formats as an empty string, so the whitespace
                // check skips it. A value that doesn't parse as Int64 also leaves the result at 0.
                if (foundRows[0][strBsmFld] != null)
                {
                    string strVal = string.Format("{0}", foundRows[0][strBsmFld]);
                    if (!string.IsNullOrWhiteSpace(strVal))
                    {
                        long n = 0;
                        if (Int64.TryParse(strVal, out n))
                        {
                            lRtn = n;
                        }
                    }
                }
            }
            else //其他图层的处理
            {
                return 0;
            }

            return lRtn;
        }

        //计算指定地图文件中的最大指体编号
        public static long GetMaxBsmFromMap(MapGIS.GeoMap.Map map, string strBsmFld = null)
        {
            // Returns 0 for a null map and also when no layer yields a code, so 0 covers both
            // cases.
            if (map == null)
            {
                return 0;
            }
            if (string.IsNullOrEmpty(strBsmFld))
            {
                strBsmFld = FN_COMM_MG.strBsm;
            }

            long lRtn = 0;

            //获取图层名称集合, 然后依次求最大值
            int lyrNum = 0;
            List<string> lyrNames = new List<string>();

            // Layers are first flattened to a list of names and then fetched again by name, one at
            // a time.
            AlterCommonOper.GetAllSingleLyrNames(map, ref lyrNames);
            Bridador.BaseOper.DebugTool.yDebugStr("GetAllSingleLyrNames()");

            lyrNum = lyrNames.Count;
            MapGIS.GeoMap.MapLayer subLyr = null;
            long lMax = 0;

            for (int i = 0; i < lyrNum; i++)
            {
                subLyr = Bridador.BaseGisOper.BaseMapOper.bridadorMapGetLayer(map, lyrNames[i], true);

                // Layers that are not vector classes or that lack the field are skipped before any
                // table conversion takes place.
                if (!IsLayerHasBSM(subLyr, strBsmFld))
                {
                    continue;
                }

                // An exception from one layer is shown in two message boxes, the message and then
                // the stack trace, and the loop goes on. lMax then still holds a value that cannot
                // exceed lRtn, so the maximum is unchanged. Example: layers whose maxima are 120,
                // 0 and 345 give 345.
                try
                {
                    lMax = GetMaxBsmFromLyr(subLyr, strBsmFld);
                }
                catch (Exception objEx)
                {
                    System.Windows.Forms.MessageBox.Show(objEx.Message);
                    System.Windows.Forms.MessageBox.Show(objEx.StackTrace);
                }

                if (lMax > lRtn)
                {
                    lRtn = lMax;
                }
            }//end for

            return lRtn;

        }
        //判断lyr是否是矢量图层，若是，看看其有没有名为strFldName的属性
        public static bool IsLayerHasBSM(MapLayer lyr, string strBsmFld)
        {
            // Returns true only when the layer data casts to IVectorCls and its Fields collection
            // returns a non-null entry for the name. The layer type is not checked, so
            // GetMaxBsmFromLyr may still return 0 for a layer that passes here.
            if (lyr == null)
            {
                return false;
            }

            //矢量图层的处理
            IVectorCls vecls = lyr.GetData() as IVectorCls;
            if (vecls == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(strBsmFld))
            {
                strBsmFld = FN_COMM_MG.strBsm;
            }
            MapGIS.GeoObjects.Att.Field fld = vecls.Fields[strBsmFld];
            if (fld == null)
            {
                return false;
            }

            return true;
        }

        // 返回矢量文件记录中，OID的最大值
        public static long GetMaxOidFromSfcls(SFeatureCls sfcls)
        {
            // Scans every record and keeps the largest CurrentID. Returns 0 for a null class, a
            // null record set or an empty result.
            if (sfcls == null)
            {
                return (long)0;
            }

            long oidMax = 0;
            RecordSet pRecSet = sfcls.Select(null);

            if (pRecSet != null)
            {
                if (pRecSet.Count <= 0)
                {
                    return 0;
                }

                // 遍历检查符合条件的对象.
                pRecSet.MoveFirst();
                while (pRecSet.Att != null)
                {
                    if (pRecSet.CurrentID > oidMax)
                    {
                        oidMax = pRecSet.CurrentID;
                    }

                    pRecSet.MoveNext();
                }
            }

            return oidMax;
        }


        //把数字变为编号
        public static string longToString(long num, int length)
        {
            // Left-pads the decimal digits with zeros to exactly length characters. Example: num
            // 42 with length 5 gives "00042". num 12345 with length 3 gives null because the
            // digits don't fit, and negative numbers also give null.
            if (num < 0)
            {
                return null;
            }

            string strNum = System.Convert.ToString(num);
            int len = strNum.Length;

            if (length < len)
            {
                return null;
            }

            for (int i = 0; i < (length - len); i++)
            {
                strNum = "0" + strNum;
            }

            return strNum;
        }


        //判断序号是否存在
        public static bool IsSequenceExist(CBaseOleDb baseOleDb, string strSequName)
        {
            // Returns false without querying when the connection object is null, when
            // m_isConnecValid is false, or when the name is empty.
            if (baseOleDb == null || !baseOleDb.m_isConnecValid
                || string.IsNullOrEmpty(strSequName))
            {
                return false;
            }

            // Queries the user_sequences view. Single quotes are doubled for the literal, but the
            // match uses LIKE, so % and _ in the name act as wildcards and any matching sequence
            // counts.
            string strsql = string.Format("select * from user_sequences where sequence_name like '{0}'", strSequName.Replace("'", "''"));
            DebugTool.yDebugStr(strsql);
            System.Data.DataSet ds = baseOleDb.GetDataSetBySql(strsql);


            // The object exists when the first returned table has at least one row.
            if (ds == null || ds.Tables.Count <= 0
                || ds.Tables[0].Rows.Count <= 0)
            {
                return false;
            }

            return true;
        }


        //判断触发器是否存在
        public static bool IsTriggerExist(CBaseOleDb baseOleDb, string strTriggerName)
        {
            if (baseOleDb == null || !baseOleDb.m_isConnecValid
                || string.IsNullOrEmpty(strTriggerName))
            {
                return false;
            }

            // Same check as IsSequenceExist, run against user_triggers with an exact = match
            // instead of LIKE.
            string strsql = string.Format("select * from user_triggers where trigger_name = '{0}'", strTriggerName.Replace("'", "''"));
            DebugTool.yDebugStr(strsql);
            System.Data.DataSet ds = baseOleDb.GetDataSetBySql(strsql);


            if (ds == null || ds.Tables.Count <= 0
                || ds.Tables[0].Rows.Count <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检查表是否存在, 是返回真，不是返回假
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="strTblName"></param>
        /// <returns></returns>
        public static bool IsTblExist(System.Data.Common.DbConnection conn, string strTblName)
        {
            if (conn == null)
            {
                return false;
            }
            // A closed connection is opened here and is left open when the method returns.
            if (conn.State == System.Data.ConnectionState.Closed)
            {
                conn.Open();
            }
            bool bRst = false;

            // The table name goes into the SQL text as given. If the count query runs without
            // error the table is taken to exist; any exception, whatever its cause, is printed to
            // the console and yields false.
            string strSql = string.Format("select count(*) from {0}", strTblName);
            try
            {
                System.Data.Common.DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = strSql;
                cmd.ExecuteNonQuery();
                bRst = true;
            }
            catch (Exception objEx)
            {
                Console.WriteLine(objEx.Message);
                bRst = false;
            }
            return bRst;
        }



        /// <说明>
        /// 根据点位置及搜索半径，返回找到的第一个要素的OID.
        /// </说明>
        public static long DotAskReg(Dot dot, SFeatureCls sfcls, double dEsp)
        {
            // Returns 0 for null inputs or a null record set.
            if (dot == null || sfcls == null)
            {
                return 0;
            }

            QueryDef query2 = new QueryDef();
            // The search square has half-width dEsp around the dot. Example: dot (100, 200) with
            // dEsp 0.5 gives the rect from (99.5, 199.5) to (100.5, 200.5), and features
            // intersecting it match.
            Rect rect = new Rect(dot.X - dEsp, dot.Y - dEsp, dot.X + dEsp, dot.Y + dEsp);
            query2.SetRect(rect, SpaQueryMode.Intersect);
            RecordSet pRecSet2 = sfcls.Select(query2);

            if (pRecSet2 != null)
            {
                pRecSet2.MoveFirst();
                // Only the first matching record's OID is returned; when there are several hits,
                // the choice follows record-set order.
                return pRecSet2.CurrentID;
            }
            else
            {
                return 0;
            }
        }

        //计算一个点位置附近的弧段号
        public static long[] DotAskRegLst(Dot dot, SFeatureCls sfcls, double dEsp)
        {
            if (dot == null || sfcls == null)
            {
                return null;
            }

            QueryDef query2 = new QueryDef();
            MapGIS.GeoObjects.Geometry.Rect rect = new MapGIS.GeoObjects.Geometry.Rect(dot.X - dEsp, dot.Y - dEsp, dot.X + dEsp, dot.Y + dEsp);
            // Uses the same square as DotAskReg, and in addition keeps only records whose
            // FROM_STATEID is 0.
            query2.Filter = "FROM_STATEID=0";
            query2.SetRect(rect, MapGIS.GeoDataBase.SpaQueryMode.Intersect);
            long[] lstOID = null;
            RecordSet pRecSet2 = sfcls.Select(query2);
            if (pRecSet2 != null)
            {
                // No hits and a null record set both return null, which GetStrLst treats as
                // nothing to add.
                if (pRecSet2.Count <= 0)
                {
                    return null;
                }
                // Result layout: slot 0 holds the number of OIDs and slots 1..n hold the OIDs, so
                // two hits with OIDs 7 and 9 give {2, 7, 9}. KickExistEle and GetStrLst both
                // depend on this layout.
                lstOID = new long[pRecSet2.Count + 1];
                lstOID[0] = 0;
                pRecSet2.MoveFirst();
                // 遍历检查符合条件的对象.
                while (pRecSet2.Att != null)
                {
                    // lstOID[0] serves both as the running count and as the index of the slot
                    // written next.
                    lstOID[++lstOID[0]] = pRecSet2.CurrentID;
                    pRecSet2.MoveNext();
                }
            }

            return lstOID;
        }


        //在矢量cls中搜索所有编码字段strFldName的最大值（后面可以传入前缀和后缀，如A,B）
        public static long GetMaxCodeFromSfcls(SFeatureCls sfcls, string strFldName, string strExp, int startNo, int len)//增加起始长度和末尾截去长度
        {
            // A null class or an empty field name returns 0. The filter strExp decides which
            // records are read.
            if (sfcls == null || string.IsNullOrEmpty(strFldName))
            {
                return 0;
            }

            long lMax = 0;

            //根据filter求几何要素集合
            string strfldval = "";
            string strNumVal = "";
            QueryDef query = new QueryDef();
            query.Filter = strExp;
            RecordSet pRecSet = sfcls.Select(query);

            if (pRecSet != null)
            {
                // 遍历检查符合条件的对象.
                pRecSet.MoveFirst();
                while (pRecSet.Att != null)
                {
                    // Each value is read as text so that a prefix or suffix can be cut off before
                    // the digits are parsed.
                    strfldval = System.Convert.ToString(pRecSet.Att.get_FldVal(strFldName));

                    // Values that are empty or shorter than startNo + len are skipped. Here len is the number of
                    // characters taken, not a length trimmed off the end.
                    if (string.IsNullOrEmpty(strfldval) || strfldval.Length < (startNo + len)) //修改，如果属性值小于起始长度加末尾截去长度，则不计算
                    {
                        pRecSet.MoveNext();
                        continue;
                    }

                    //程序的这里改动：提取strfldval去掉开头startNo的长度，末尾去除长度为len
                    if (startNo >= 0 && len > 0)
                        strNumVal = strfldval.Substring(startNo, len);
                    else if (startNo >= 0 && len <= 0)
                        strNumVal = strfldval.Substring(startNo, (strfldval.Length - startNo));
                    else
                        strNumVal = strfldval;

                    // With startNo ≥ 0 and len > 0 the digits are the len characters starting at
                    // startNo. With len ≤ 0 they run from startNo to the end, and a negative
                    // startNo uses the whole value. Example: "A0123B" with startNo 1 and len 4
                    // gives "0123", which parses as 123. Convert.ToInt64 throws on non-numeric
                    // text, and nothing here catches that exception.
                    long lCode = System.Convert.ToInt64(strNumVal);
                    // lMax starts at 0, so a class with no usable values, or with only negative
                    // codes, returns 0.
                    lMax = Math.Max(lCode, lMax);
                    pRecSet.MoveNext();
                }
            }


            return lMax;
        }


        //对数小数点后n位进行操作
        public static void xcKeepPoint(ref double value, short n)
        {
            // Rounds value in place to n decimal places, with halves going upward. Example:
            // 3.14159 with n = 2 becomes 314.159, then 314.659, is floored to 314, and gives 3.14.
            // A negative n rounds to tens, hundreds and so on: 1234 with n = -1 gives 1230.
            double dblTimes = Math.Pow(10.0, n);
            value = (value) * dblTimes;
            value = value + 0.5;
            value = Math.Floor(value);
            value = value / dblTimes;
        }

        //去掉路线中MultiLines的处理
        public static void ProcessMultiSfcls(SFeatureCls sfcls)
        {
            // Splits multi-part line features into single-line features. A null class or a null
            // record set does nothing.
            if (sfcls == null)
                return;

            RecordSet pRecSet = sfcls.Select(new QueryDef());
            if (pRecSet == null)
                return;

            int multiCount = 0;
            long insertOid = 0;
            GeometryType gtype = GeometryType.Unknown;
            List<long> lstDelOID = new List<long>();

            if (pRecSet != null)
            {
                pRecSet.MoveFirst();
                while (pRecSet.Att != null)
                {
                    switch (pRecSet.Geometry.Type)
                    {
                        case GeometryType.Lines:
                            // The original multi-line record is queued for deletion. Each part
                            // that is a GeoVarLine is then appended as its own feature, carrying
                            // the original attributes and info; parts of other types are not
                            // appended.
                            lstDelOID.Add(pRecSet.CurrentID);//增加要删除的要素
                            GeoLines geolins = pRecSet.Geometry as GeoLines;
                            multiCount = geolins.Count;
                            for (int n = 0; n < multiCount; n++)
                            {
                                GeoVarLine gevarLin = geolins[n] as GeoVarLine;
                                if (gevarLin != null)
                                {
                                    insertOid = sfcls.Append(gevarLin, pRecSet.Att, pRecSet.Info);
                                    gtype = sfcls.GetGeometryType(insertOid);
                                }
                            }//end for

                            break;
                        // Point features and all other geometry types are left as they are.
                        case GeometryType.Points:
                            break;

                        default:
                            break;
                    }

                    pRecSet.MoveNext();

                }
            }

            // Originals are deleted only after the scan, and only if
            // DelBaseOper.CheckDelVecOIDCount accepts the count; otherwise both the originals and
            // the appended parts remain.
            if (DelBaseOper.CheckDelVecOIDCount(lstDelOID.Count))
            {
                for (int i = 0; i < lstDelOID.Count; i++)
                {
                    sfcls.Delete(lstDelOID[i]);
                }
            }

        }

        /// <summary>
        /// 剔除包含的数据，lMoreLst中的ID若在lKickLst中存在，则赋为0
        /// </summary>
        /// <param name="lKickLst"></param>//将两个ID数组的公共ID剔除
        /// <param name="lMoreLst"></param>
        public static void KickExistEle(ref long[] lMoreLst, List<long> lKickLst)
        {
            // A null array or a null list leaves lMoreLst unchanged.
            if (lMoreLst == null || lKickLst == null)
            {
                return;
            }

            int i = 0;
            int j = 0;
            short no = 0;

            if (lMoreLst != null)
            {
                // Slot 0 holds the count from DotAskRegLst and is not compared.
                for (i = 1; i < lMoreLst.Length; i++)
                {
                    // no = 1 marks "not found". A match in lKickLst sets it to 0, and the slot is
                    // zeroed rather than removed, so the count in slot 0 stays the same. Example:
                    // {3, 5, 8, 9} with lKickLst [8] becomes {3, 5, 0, 9}, and GetStrLst then
                    // skips the 0.
                    no = 1;
                    for (j = 0; j < lKickLst.Count; j++)
                    {
                        if (lMoreLst[i] == lKickLst[j])
                        {
                            no = 0;
                            break;
                        }
                    }
                    if (no == 0)
                    {
                        lMoreLst[i] = 0;
                    }
                }
            }
        }
        /// <summary>
        /// 获取要素的属性值，并保存在stringList数组中
        /// </summary>
        /// <param name="sfclsZd"></param>
        /// <param name="strZdQlrFld"></param>
        /// <param name="lZdLst"></param>
        /// <param name="strLstQlr"></param>
        public static void GetStrLst(SFeatureCls sfclsZd, string strZdQlrFld, long[] lZdLst, ref List<string> strLstQlr)
        {
            // Reads lZdLst in the DotAskRegLst layout. Does nothing for a null list, a null class
            // or an empty field name. The caller must pass an allocated list, which keeps
            // accumulating across calls.
            if (strLstQlr == null || sfclsZd == null || string.IsNullOrEmpty(strZdQlrFld))//必须保证传递进来的strLst是初始化的
            {
                return;
            }

            int i = 0;
            Record rc;
            string strtmp = "";
            if (lZdLst != null)
            {
                // Iterates slots 1 through the count held in slot 0. Slots zeroed by KickExistEle,
                // and any other nonpositive OID, are skipped.
                for (i = 1; i <= lZdLst[0]; i++)
                {
                    if (lZdLst[i] <= 0)
                    {
                        continue;
                    }
                    rc = sfclsZd.GetAtt(lZdLst[i]);

                    // Records whose field value is null are skipped. Other values are stored
                    // through ToString, and a value already in the list is not added again, so the
                    // list keeps first-seen order.
                    if (rc.get_FldVal(strZdQlrFld) == null)
                    {
                        continue;
                    }
                    strtmp = rc.get_FldVal(strZdQlrFld).ToString();
                    if (strLstQlr.IndexOf(strtmp) < 0)
                    {
                        strLstQlr.Add(strtmp);
                    }
                }
            }
        }

        public static string GetJzdMsInfoWhenAlter(SFeatureCls sfclsZdCur, SFeatureCls sfclsZdTmp, Dot dot, double dEsp, List<long> idsUnFind, string strZdQlrFld)
        {
            // Returns null for null inputs. Nearby parcels in the current class, minus idsUnFind,
            // and nearby parcels in the temporary class feed one shared list, so a value found in
            // both classes appears once. A null idsUnFind removes nothing.
            if (sfclsZdCur == null || sfclsZdTmp == null || dot == null)
            {
                return null;
            }

            int i = 0;
            string strReturn = "";
            string str = "";
            List<string> strLstQlr = new List<string>();
            long[] lZdLst = DotAskRegLst(dot, sfclsZdCur, dEsp);
            //剔除重复的同时也可能把真正需要的宗地给剔除了
            KickExistEle(ref lZdLst, idsUnFind);
            GetStrLst(sfclsZdCur, strZdQlrFld, lZdLst, ref strLstQlr);
            long[] lZdLstAdd = DotAskRegLst(dot, sfclsZdTmp, dEsp);
            GetStrLst(sfclsZdTmp, strZdQlrFld, lZdLstAdd, ref strLstQlr);
            //获得宗地的权利人，并以字符串的形式返回
            if (strLstQlr.Count <= 1)
            {
                // Fewer than two distinct owner values give an empty string rather than null.
                return "";
            }
            for (i = 0; i < strLstQlr.Count; i++)
            {
                str = str + strLstQlr[i] + "宗地和";
            }
            // Each value is followed by "宗地和", and Substring removes only the final character.
            // Example: values A and B give "A宗地和B宗地和", then "A宗地和B宗地", and the result is
            // "为A宗地和B宗地的交叉点".
            str = str.Substring(0, str.Length - 1);
            strReturn = "为" + str + "的交叉点";
            return strReturn;
        }

        public static string GetJzdZddmInfoWhenAlter(SFeatureCls sfclsZdCur, SFeatureCls sfclsZdTmp, Dot dot, double dEsp, List<long> idsUnFind, string strZddmFld)
        {
            // Gathers values the same way as GetJzdMsInfoWhenAlter, but reads the parcel-code
            // field, and a single value is already enough for a result.
            if (sfclsZdCur == null || sfclsZdTmp == null || dot == null)
            {
                return null;
            }

            int i = 0;
            string strReturn = "";
            string str = "";
            List<string> strLstZddm = new List<string>();
            long[] lZdLst = DotAskRegLst(dot, sfclsZdCur, dEsp);
            //剔除重复的同时也可能把真正需要的宗地给剔除了
            KickExistEle(ref lZdLst, idsUnFind);
            GetStrLst(sfclsZdCur, strZddmFld, lZdLst, ref strLstZddm);
            long[] lZdLstAdd = DotAskRegLst(dot, sfclsZdTmp, dEsp);
            GetStrLst(sfclsZdTmp, strZddmFld, lZdLstAdd, ref strLstZddm);
            if (strLstZddm.Count < 1)
            {
                return "";
            }
            for (i = 0; i < strLstZddm.Count; i++)
            {
                str = str + strLstZddm[i] + "/";
            }
            // Values are joined with "/" and the trailing slash is cut off, so "101" and "102"
            // give "101/102". No values at all give "".
            str = str.Substring(0, str.Length - 1);
            strReturn = str;
            return strReturn;
        }

        public static bool GetPntsFromSfcls(SFeatureCls sfcls, ref Dot[] aryDot)
        {
            // Fails for a null or empty class, or for one whose GeomType is not GeoPoints. aryDot
            // is replaced only after this check passes.
            if (sfcls == null || sfcls.Count <= 0 || sfcls.GeomType != GeomType.GeoPoints)
            {
                return false;
            }

            // The array is sized from sfcls.Count while the loop runs until Geometry is null, so
            // the record set must yield that same number of records. Only the first point of each
            // multi-point record is kept, and only its X and Y are copied.
            aryDot = new Dot[sfcls.Count];
            int nIndex = 0;
            Dot3D pnt = new Dot3D();
            //遍历点文件
            RecordSet pRecSet = sfcls.Select(new QueryDef());
            // 游标下移
            pRecSet.MoveFirst();
            while (pRecSet.Geometry != null)
            {
                GeoPoints pPnt = pRecSet.Geometry as GeoPoints;
                pnt = pPnt.GetItem(0);
                aryDot[nIndex++] = new Dot(pnt.X, pnt.Y);
                pRecSet.MoveNext();
            }

            return true;
        }

        public static Dot3D GetDotFromSfclsByOID(SFeatureCls sfcls, long oid)
        {
            if (sfcls == null)
            {
                return null;
            }

            GeoPoint objPoint = null;
            GeoPoints objPoints = null;

            Dot3D pnt = null;

            // A Point geometry returns its single point and a Points geometry returns item 0. Any
            // other geometry type returns null.
            switch (sfcls.GetGeometryType(oid))
            {
                case GeometryType.Point:
                    objPoint = sfcls.GetGeometry(oid) as GeoPoint;
                    pnt = objPoint.Get();
                    break;
                case GeometryType.Points:
                    //默认取第一个点
                    objPoints = sfcls.GetGeometry(oid) as GeoPoints;
                    pnt = objPoints.GetItem(0);
                    break;
            }

            return pnt;
        }

        public static Dot3D GetFirstDotFromSfcls(SFeatureCls sfcls)
        {
            GeoPoint objPoint = null;
            GeoPoints objPoints = null;

            Dot3D pnt = null;

            // Uses only the first record of an unfiltered select. Returns null for a null class, a
            // null record set, no records, or a first geometry that is not a point type.
            if (sfcls == null)
            {
                return pnt;
            }

            RecordSet recordset = sfcls.Select(new QueryDef());
            if (recordset != null)
            {
                recordset.MoveFirst();
                if (recordset.Att != null)
                {
                    switch (recordset.Geometry.Type)
                    {
                        case GeometryType.Point:
                            //默认取第一条。
                            objPoint = recordset.Geometry as GeoPoint;
                            pnt = objPoint.Get();
                            break;
                        case GeometryType.Points:
                            //默认取第一个点
                            objPoints = recordset.Geometry as GeoPoints;
                            pnt = objPoints.GetItem(0);
                            break;
                    }
                }
            }

            return pnt;
        }

        public static IGeoLine GetLineFromSfclsByOID(SFeatureCls sfcls, long oid)
        {
            // Returns null for a null or empty class, an OID ≤ 0, or a geometry that is neither
            // Line nor Lines. A Lines feature yields only its first part.
            if (sfcls == null || sfcls.Count <= 0 || oid <= 0)
            {
                return null;
            }

            IGeoLine line = null;
            GeoLines lines = null;

            switch (sfcls.GetGeometryType(oid))
            {
                case GeometryType.Lines:
                    lines = sfcls.GetGeometry(oid) as GeoLines;
                    line = lines[0];
                    break;
                case GeometryType.Line:
                    line = sfcls.GetGeometry(oid) as IGeoLine;
                    break;
            }

            return line;
        }

        public static IGeoLine GetFirstLineFromSfcls(SFeatureCls sfcls)
        {
            if (sfcls == null || sfcls.Count <= 0)
            {
                return null;
            }

            QueryDef pQuery = new QueryDef();
            // The record set is opened with the FeatureRelation | Forward cursor flags, and a
            // first CurrentID of 0 or less is treated as no record.
            pQuery.CursorType = SetCursorType.FeatureRelation | SetCursorType.Forward;
            RecordSet recordset = sfcls.Select(pQuery);

            if (recordset == null)
            {
                return null;
            }

            recordset.MoveFirst();
            if (recordset.CurrentID <= 0)
            {
                return null;
            }

            IGeoLine line = null;
            GeoLines lines = null;

            switch (recordset.Geometry.Type)
            {
                case GeometryType.Lines:
                    lines = recordset.Geometry as GeoLines;
                    line = lines[0];
                    break;
                case GeometryType.Line:
                    line = recordset.Geometry as IGeoLine;
                    break;
            }

            return line;
        }

        public static void SetCheckedChildNodes(DevExpress.XtraTreeList.Nodes.TreeListNode node, CheckState check)
        {
            // Sets every descendant, depth-first, to check. The node itself is not changed, and a
            // node without children returns at once.
            int count = node.Nodes.Count;
            if (count <= 0)
            {
                return;
            }

            for (int i = 0; i < count; i++)
            {
                node.Nodes[i].CheckState = check;
                SetCheckedChildNodes(node.Nodes[i], check);
            }//end for
        }


        public static void SetCheckedParentNodes(DevExpress.XtraTreeList.Nodes.TreeListNode node, CheckState check)
        {
            if (node.ParentNode != null)
            {
                // The parent becomes check if all of its children, this node included, already
                // equal check, and Indeterminate if any child differs. b is flipped from false
                // only once before the break. Example: children Checked, Checked and Unchecked
                // with check = Checked make the parent Indeterminate.
                bool b = false;
                CheckState c;
                int count = node.ParentNode.Nodes.Count;
                for (int i = 0; i < count; i++)
                {
                    c = node.ParentNode.Nodes[i].CheckState;
                    if (!check.Equals(c))
                    {
                        b = !b;
                        break;
                    }
                }
                node.ParentNode.CheckState = b ? CheckState.Indeterminate : check;
                // The walk continues upward, comparing against the same check value, so an
                // Indeterminate parent makes every ancestor Indeterminate too.
                SetCheckedParentNodes(node.ParentNode, check);
            }
        }


        /// <summary>
        /// 根据范围线图层所有范围线查找图斑相同的界址线,放入列表 shFindType为0 查找相同图斑的线，为1查找不同图斑的线
        /// </summary>
        /// <param name="sfclsReg"></param>
        /// <param name="sfclsLin"></param>
        public static List<long> FindLRRegSameOrDifLinLst(SFeatureCls sfclsReg, SFeatureCls sfclsLin, short shFindType, double dEsp)
        {
            // Returns null for null classes or a null record set; otherwise it returns a list that
            // may be empty.
            if (sfclsReg == null || sfclsLin == null)
            {
                return null;
            }
            List<long> lResultLst = new List<long>();

            // One two-slot buffer is handed to AlterCPlusOper.BridadorGetLinLRRegExport for every
            // line, together with both class handles, the line OID and dEsp. Its two slots are
            // then compared.
            long[] lineOIDArray = new long[2];
            RecordSet rdset = sfclsLin.Select(new QueryDef());
            if (rdset == null)
            {
                return null;
            }
            rdset.MoveFirst();
            while (rdset.Att != null)
            {
                AlterCPlusOper.BridadorGetLinLRRegExport(sfclsReg.Handle, sfclsLin.Handle, rdset.CurrentID, lineOIDArray, dEsp);
                // shFindType 0 keeps lines whose two slots are equal and 1 keeps lines whose slots
                // differ; any other value keeps no lines.
                if ((shFindType == 0 && lineOIDArray[0] == lineOIDArray[1])
                    || (shFindType == 1 && lineOIDArray[0] != lineOIDArray[1]))
                    lResultLst.Add(rdset.CurrentID);
                rdset.MoveNext();
            }

            return lResultLst;
        }

        public static void DelGeometryLst(SFeatureCls sfcls, List<long> lDelLst)
        {
            // Deletes in list order with no count check, unlike ProcessMultiSfcls. Null inputs do
            // nothing.
            if (sfcls == null || lDelLst == null)
            {
                return;
            }
            for (int i = 0; i < lDelLst.Count; i++)
            {
                sfcls.Delete(lDelLst[i]);
            }
        }


        /// <summary>
        /// 根据sfcls1中的OID列表顺序，查找该元素对应的要素是否位于sfcls2的某个要素之中
        /// </summary>
        public static int FindRegionLocation(SFeatureCls sfcls1, long[] oidList, SFeatureCls sfcls2)
        {
            // Walks oidList in order, skipping features in sfcls1 that are not GeoPolygon.
            for (int i = 0; i < oidList.Length; i++)
            {
                long oid = oidList[i];
                if (!(sfcls1.GetGeometry(oid) is GeoPolygon))
                {
                    continue;
                }

                GeoPolygon poly = sfcls1.GetGeometry(oid) as GeoPolygon;
                // Only the polygon's label point from CaculateLabel is probed, using a square of
                // half-width 0.0001 in the class's coordinate units.
                Dot ldrCenter = poly.CaculateLabel();

                Rect pRect = new Rect(ldrCenter.X - 0.0001, ldrCenter.Y - 0.0001, ldrCenter.X + 0.0001, ldrCenter.Y + 0.0001);

                //根据filter求几何要素集合
                QueryDef pQuery = new QueryDef();
                pQuery.SetRect(pRect, SpaQueryMode.Intersect);
                RecordSet pRecSet = sfcls2.Select(pQuery);//取出集合
                // Returns the index i of the first polygon whose probe hits any sfcls2 feature,
                // and 0 when none of them hit.
                if (pRecSet.Count > 0)
                {
                    return i;
                }
            }
            return 0;
        }


        /// <summary>
        /// 根据输入的xzdw中的几何元素，重新计算面积和周长，并记录中的这两个属性
        /// 若面积知道的情况下，则按照按比例的方式重新计算面积
        /// </summary>
        /// <param name="sfclsXzdw">行政单位图层</param>
        /// <param name="oidOldList">有变化的行政单位旧的OID</param>
        /// <returns>bool</returns>
        public static bool UpDataXzdwAreaAndLen(SFeatureCls sfclsXzdw, List<long> oidOldList)
        {
            // Returns false for a null class or a null or empty OID list. Otherwise it returns
            // true once both passes have run.
            if (sfclsXzdw == null || oidOldList == null || oidOldList.Count < 1)
            {
                return false;
            }

            List<long> oidNewList = new List<long>();

            for (int i = 0; i < oidOldList.Count; i++)
            {
                double areOld = 0;
                long oidNew = 0;
                Record rec = new Record();
                //1、根据输入的行政ID的OID获取新要素的OID

                QueryDef query = new QueryDef();
                // First pass: the features whose FN_COMM_MG.strOldOID field equals the old OID are
                // the ones derived from it.
                query.Filter = string.Format("{0} = {1}", FN_COMM_MG.strOldOID, oidOldList[i]);
                RecordSet recordSet = sfclsXzdw.Select(query);
                if (recordSet == null)
                {
                    continue;
                }
                recordSet.MoveFirst();

                while (recordSet.Att != null)
                {
                    oidNew = recordSet.CurrentID;
                    rec = recordSet.Att;
                    // oidNewList is cleared after each old OID, so each ReCalcuLen call only
                    // receives the features found for that one.
                    if (!oidNewList.Contains(oidNew))
                    {
                        oidNewList.Add(oidNew);
                    }
                    // The old area is taken from the "old" + FN_XZDW_MG.strXcd field of the first
                    // record whose value is non-null, rounded to two decimals. While areOld is
                    // still 0, later records are tried as well. Example: 1234.567 becomes 1234.57.
                    if (areOld == 0)
                    {
                        object objareOld = rec.get_FldVal("old" + FN_XZDW_MG.strXcd);
                        if (objareOld != null)
                        {
                            areOld = System.Convert.ToDouble(objareOld);
                            areOld = Math.Round(areOld, 2);//保留两位小数
                        }
                    }

                    recordSet.MoveNext();
                }

                // ReCalcuLen receives every feature derived from this one old OID, together with
                // the old area, or 0 if no area was found.
                ReCalcuLen(sfclsXzdw, oidNewList, areOld);
                oidNewList.Clear();

            }

            oidNewList.Clear();

            QueryDef qurry = new QueryDef();
            // Second pass: features whose OLDOID is null have no predecessor, and they go to
            // ReCalcuLen together with an old area of 0.
            qurry.Filter = string.Format("OLDOID IS NULL ");
            RecordSet recordNewSet = sfclsXzdw.Select(qurry);
            recordNewSet.MoveFirst();
            while (recordNewSet.Att != null)
            {
                oidNewList.Add(recordNewSet.CurrentID);
                recordNewSet.MoveNext();
            }

            ReCalcuLen(sfclsXzdw, oidNewList, 0);

            return true;
        }

        #endregion

    }
    //end class

}
