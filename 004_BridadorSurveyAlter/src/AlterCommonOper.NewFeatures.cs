/*
 * Maintains attribute values in MapGIS feature classes during survey change editing: new linear
 * features, land-class boundary lines, zones and natural-resource units get identifiers, codes,
 * lengths and areas, and features are copied between classes. Most methods walk a RecordSet from
 * MoveFirst until Att is null (or IsEOF), change the current Record and write it back with
 * UpdateAtt. Identifiers come from BaseDistributeNum.DistributeBSM and are checked with CheckBsm;
 * a failed check aborts the whole method with false, and records already written stay changed. The
 * land-class lookup shares the static dicCode2Type dictionary, which is filled on first use. The
 * copy helpers move geometry, attributes and info together, and some of them stamp state or OLDOID
 * values on the source or the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects;
using MapGIS.GeoObjects.Info;
using Bridador.BaseOper;

namespace Bridador.SurveyAlter
{
    public partial class AlterCommonOper
    {
        /// <summary>
        ///  根据线状地物内外关系，重新计算权属线和外部线的长度
        /// </summary>
        /// <param name="sfclsXzdw">线状地物图层</param>
        /// <param name="oidCurList">线状地物的oid集合,权属线长度>0</param>
        /// <param name="oldEntireXcd">原来的较长线的长度</param>
        private static void ReCalcuLen(SFeatureCls sfclsXzdw, List<long> oidCurList, double oldEntireXcd)
        { 
            //计算好线的长度和图幅长度
            double dHighLineLen = 0;         
            // dMaxLineLen and maxOid track the running longest rounded piece. dInternalLineLen
            // adds up each length that did not exceed the running maximum when it was read.
            double dMaxLineLen = 0;  // 存储较长线的长度
            double dInternalLineLen = 0;     // 存储内部线的长度 
            double dLineLen = 0;
            double dKd = 0;
            long maxOid = 0;
            // One Record variable is reused: each pass overwrites it with the attributes of the
            // current oid.
            Record myatt = new Record();
            foreach (long oid in oidCurList)
            {
                myatt = sfclsXzdw.GetAtt(oid);
                // An oid whose length field is null is skipped entirely: nothing is written for
                // it, and it is not counted in either total.
                object l=myatt.get_FldVal(FN_COMM_MG.strMpLength);
                if (l != null)
                {
                    dLineLen = Convert.ToDouble(l);
                    // Rounding happens before the comparison and the totals, so the stored length,
                    // the comparison and the totals all use the same two-decimal value. For
                    // example, 12.3467 becomes 12.35.
                    dLineLen = Math.Round(dLineLen,2);
                    //长度为修正后的长度
                    if (dMaxLineLen < dLineLen)
                    {
                        // The comparison is strict, so a piece equal to the current maximum goes
                        // to the internal total, and the earlier oid stays maxOid.
                        maxOid = oid;
                        dMaxLineLen = dLineLen;
                    }
                    else
                    {
                        dInternalLineLen += dLineLen;
                    }
                    // Each piece's rounded length is written back as its own line length, whether
                    // or not it is the longest piece.
                    myatt.set_FldVal(FN_XZDW_MG.strXcd, dLineLen);
                    //线长，测量长度为线长
                    l = myatt.get_FldVal(FN_XZDW_MG.strXkd);
                    if (l != null)
                    {
                        dKd = Convert.ToDouble(l);
                        dHighLineLen = dKd * dLineLen;
                        myatt.set_FldVal(FN_XZDW_MG.strXzdwmj, dHighLineLen);
                    }
                    // Length and area reach the feature only through this UpdateAtt call, and only
                    // for oids with a non-null length.
                    sfclsXzdw.UpdateAtt(oid, myatt);
                }
            }
            // When the new pieces add up to within 0.01 of the old total length, the longest piece
            // takes up the rounding gap so that the total matches the old length exactly. For
            // example, with an old length of 100.00 and pieces of 60.004 and 39.999, written as
            // 60.00 and 40.00, the longest piece is reset to 100.00 - 40.00 = 60.00.
            if (oldEntireXcd != 0 && Math.Abs(oldEntireXcd - (dMaxLineLen + dInternalLineLen)) < 0.01)
            {
                // The longest piece takes up the rounding gap, and its area is recomputed from the
                // adjusted length. The area is rewritten only when the width field is non-null,
                // the same rule as in the loop.
                dMaxLineLen = oldEntireXcd - dInternalLineLen;
                myatt = sfclsXzdw.GetAtt(maxOid);
                myatt.set_FldVal(FN_XZDW_MG.strXcd, dMaxLineLen);
                object m = myatt.get_FldVal(FN_XZDW_MG.strXkd);
                if (m != null)
                {
                    dKd = Convert.ToDouble(m);
                    dHighLineLen = dKd * dMaxLineLen;
                    myatt.set_FldVal(FN_XZDW_MG.strXzdwmj, dHighLineLen);
                }
                sfclsXzdw.UpdateAtt(maxOid, myatt);
            }            
        }


        /// <summary>
        /// 根据接口函数返回的数组，计算现状地物左右相交面的个数
        /// </summary>
        /// <param name="lAndROID">lAndROID数组</param>
        /// <returns>0,1,2</returns>
        public static int GetPolygonNumFromArray(long[] lAndROID)
        {
            // Any array that does not have exactly two entries (left and right) counts as 0
            // adjoining polygons.
            if (lAndROID.Length != 2)
            {
                return 0 ;
            }
            int num = 0;
            // Opposite signs mean one side has a real polygon and the other does not, so the count
            // is 1. For example, {5, -1} gives 1.
            if (lAndROID[0] * lAndROID[1] <0)//左右相交为异号
            {
                num = 1;
            }
            else if (lAndROID[0] * lAndROID[1] > 0) //左右相交为同号
            {
                // With the same sign, two different values mean different polygons on each side.
                // For example, {5, 7} gives 2.
                if (lAndROID[0].CompareTo(lAndROID[1]) != 0)
                {
                    num = 2;
                }
                else if (lAndROID[0].CompareTo(lAndROID[1]) == 0 && lAndROID[0] == -1)
                {
                    // Both sides equal to -1 means no polygon on either side, giving 0.
                    num = 0;
                }
                else
                {
                    // Both sides equal and not -1 means the same polygon lies on both sides. For
                    // example, {5, 5} gives 1. When either entry is zero the product is 0, no
                    // branch runs, and the result stays 0.
                    num = 1;     //线完全相邻
                }

            }
            return num;
        }
        /// <summary>
        /// Fills the attributes of each line feature whose oldoid is null. For each line it finds
        /// the adjoining polygons, copies location and ownership codes from them, sets the share
        /// ratio, a new identifier, the feature number, fixed codes and a one-decimal length. It
        /// returns false as soon as a line has no adjoining polygon or an identifier fails
        /// CheckBsm. Lines handled before that point keep their updates.
        /// </summary>
        public static bool SetNewXzdwAtt(SFeatureCls sfcDltb, SFeatureCls sfcXzdw, string strLyrName = "线状地物") 
        {
            string temp;
            string tmpzldwdm;
            string tmpqsdwdm;
            int num = 0;
            double kcbl = 0;
            // This tolerance is handed to the native left/right lookup for every line.
            double dTolerance = 0.001;   //变更类型：不改变图形还用接口函数，图形改变后1米的缓冲区
            //注：图形空间关系的度量标准：根据图层的范围面积来进行判断
            long[] lAndROID = new long[2];
            Record rcdAtt = new Record();
            QueryDef qryDef = new QueryDef();
            // Only rows whose oldoid is null are processed, so features carrying an old oid keep
            // their attributes.
            qryDef.Filter = string.Format("oldoid is null");
            RecordSet rs = sfcXzdw.Select(qryDef);    //获取线状地物的记录集
            rs.MoveFirst();
            while (rs.Att != null)
            {
                Record record = new Record();
                long curOid = rs.CurrentID;
                rcdAtt = rs.Att;

                // The native call fills lAndROID in place with the left and right polygon oids.
                // The same array is reused for every line, so each call must overwrite both
                // entries.
                AlterCPlusOper.BridadorGetLinLRRegExport(sfcDltb.Handle, sfcXzdw.Handle, curOid, lAndROID, dTolerance);
                num = GetPolygonNumFromArray(lAndROID); //根据线与面的位置，判断线相交的图斑数量（0，1，2）
                // With two adjoining polygons each takes half, giving a ratio of 0.5. With one
                // polygon the ratio is 1. With none the method stops and returns false.
                if (num == 2)
                {
                    kcbl = 0.5;
                }
                else if (num == 1)
                {
                    kcbl = 1;
                }
                else if (num == 0)
                {
                    return false;
                }

                //客城比例1
                rcdAtt.set_FldVal(FN_XZDW_MG.strKcbl, kcbl);

                //属性赋值  客城线的基本信息为num之内的
                for (int j = 1; j <= num; j++)
                {
                    // Picks the polygon for slot j. With two polygons, slot 1 reads lAndROID[0]
                    // and slot 2 reads lAndROID[1]. With one polygon, a negative first entry makes
                    // it read the second. For example, {-1, 8} and {8, -1} both use polygon 8.
                    record = sfcDltb.GetAtt(num == 1 && lAndROID[j - 1] < 0 ? lAndROID[j] : lAndROID[j - 1]);
                    object ot = record.get_FldVal(FN_COMM_MG.strZldwdm);
                    if (ot != null)
                    {
                        tmpzldwdm = ot.ToString();
                        //客城图斑坐落单位代码
                        rcdAtt.set_FldVal(FN_XZDW_MG.strKctbzldm + j.ToString() , tmpzldwdm);
                    }
                    ot = record.get_FldVal(FN_COMM_MG.strQsdwdm);
                    if (ot != null)
                    {
                        tmpqsdwdm = ot.ToString();
                        //客城图斑权属单位代码
                        rcdAtt.set_FldVal(FN_XZDW_MG.strKctbqsdm +j.ToString(), tmpqsdwdm);
                        // The ownership code is stored twice: in the polygon-ownership field and
                        // in the general ownership field for the same slot.
                        rcdAtt.set_FldVal(FN_COMM_MG.strQsdwdm + j.ToString(), tmpqsdwdm);
                    }
                    ot = record.get_FldVal(FN_COMM_MG.strQsdwmc);
                    if (ot != null)
                    {
                        tmpqsdwdm = ot.ToString();
                        rcdAtt.set_FldVal(FN_COMM_MG.strQsdwmc + j.ToString(), tmpqsdwdm);
                    }
                    ot = record.get_FldVal(FN_DLTB_MG.strTbbh);
                    if (ot != null)
                    {
                        temp = ot.ToString();
                        rcdAtt.set_FldVal(FN_XZDW_MG.strKctbbh + j.ToString(), temp);
                    }
                }

                //宗地编号
                string bsm = "";
                string ZL = "";
                string ZLCode = "";
                BaseDistributeNum optDistributeNum = new BaseDistributeNum();
                // Each line gets a freshly issued identifier for the layer. If CheckBsm rejects
                // it, the method aborts.
                bsm = optDistributeNum.DistributeBSM(strLyrName);
                if (!CheckBsm(bsm)) { return false; }
                rcdAtt.set_FldVal(FN_COMM_MG.strBsm, bsm);
                //根据客城线的坐落单位代码赋值 线状地物编号
                object obj = rcdAtt.get_FldVal(FN_XZDW_MG.strKctbzldm + "1");
                if (obj != null)
                {
                    ZL = obj.ToString();
                    ZLCode = optDistributeNum.DistributeXzdwbh(ZL);
                    rcdAtt.set_FldVal(FN_XZDW_MG.strXzdwbh, ZLCode);
                }

                //业务代码,用地类型代码为2，权属性质为31
                rcdAtt.set_FldVal(FN_COMM_MG.strYsdm, "2001020100");
                rcdAtt.set_FldVal(FN_COMM_MG.strQsxz, "31");

                //图斑长度
                IGeoLine iGeoLine = rs.Geometry as IGeoLine;
                // The geometry length is rounded to one decimal, for example 123.46 to 123.5. That
                // value is stored both as the measured length and as the line length.
                double dTBLength = iGeoLine.CalLength();
                dTBLength = Math.Round(dTBLength,1);
                rcdAtt.set_FldVal(FN_COMM_MG.strMpLength, dTBLength);
                //权属线长
                rcdAtt.set_FldVal(FN_XZDW_MG.strXcd, dTBLength);
                // All attribute changes for this line are written back in this one update, before
                // the cursor advances.
                sfcXzdw.UpdateAtt(curOid, rcdAtt);

                rs.MoveNext();
            }
            return true;
        }
        /// <summary>
        /// Scans every record, parses the field's text as a long and keeps the largest value.
        /// Empty, null or non-numeric values are skipped. For example, "12", "abc" and "7" give 12.
        /// If nothing parses, or every value is at most 0, the result is 0.
        /// </summary>
        public static long GetCharFldIntValueMaxValueFromSFCls(SFeatureCls sfCls,string strFld = "ID")
        {
            if (sfCls == null||string.IsNullOrEmpty(strFld))
            {
                return 0;
            }

            long lValueResult = 0;
            long lValue = 0;
            object objValue = null;

            QueryDef qryDef = new QueryDef();
            if (qryDef != null)
            {
                RecordSet rcdSet = sfCls.Select(qryDef);
                if (rcdSet == null)
                {
                    return lValueResult;
                }
                rcdSet.MoveFirst();
                // The loop reads until IsEOF, so every record in the unfiltered selection is
                // visited.
                while (!rcdSet.IsEOF)
                {
                    objValue = rcdSet.Att.get_FldVal(strFld);
                    if (objValue != null)
                    {
                        string strValue = objValue.ToString();
                        if(!string.IsNullOrEmpty(strValue))
                        {//不为空的时候转换数据
                            if(long.TryParse(strValue,out lValue))
                            {
                              if(lValueResult<lValue)
                              {//ID往后增长，假定不是倒序
                                  lValueResult = lValue;
                              }
                            }
                        }
                    }
                    rcdSet.MoveNext();
                }
            }

            return lValueResult;
        }

        /// <summary>
        /// Reads the maximum by sorting the field in descending order and parsing only the first
        /// row. The top row's value must parse as a long. An empty class returns 0. For text fields
        /// a descending sort compares characters ("9" before "10");
        /// GetCharFldIntValueMaxValueFromSFCls scans and parses every row instead.
        /// </summary>
        public static  long GetNumberFldMaxValueFromSFCls(SFeatureCls sfCls, string strFld = "ID")
        {
            if (sfCls == null || string.IsNullOrEmpty(strFld))
            {
                return 0;
            }

            long lValueResult = 0;

            QueryDef qryDef = new QueryDef();
            if (qryDef != null)
            {
                //数据库倒序方式获取数据
                qryDef.OrderField = strFld;
                qryDef.IsAsc = false;

                RecordSet rcdSet = sfCls.Select(qryDef);
                if (rcdSet == null)
                {
                    return lValueResult;
                }
                rcdSet.MoveFirst();
                if (!rcdSet.IsEOF)
                {
                    lValueResult =long.Parse(rcdSet.Att.get_FldVal(strFld).ToString());
                }        
            }

            return lValueResult;
        }
        /// <summary>
        /// 根据查询语句删除数据集
        /// </summary>
        /// <param name="sfCls">要素类</param>
        /// <param name="strSelect">查询语句</param>
        /// <returns>true or false</returns>
        public static bool DelGeoByExp(SFeatureCls sfCls, string strSelect)
        {
            if (sfCls == null || string.IsNullOrEmpty(strSelect))
            {
                return false;
            }

            QueryDef qryDef = new QueryDef();
            if (qryDef != null)
            {
                qryDef.Filter = strSelect;
                RecordSet rcdSet = sfCls.Select(qryDef);
                if (rcdSet != null)
                {
                    if(DelBaseOper.CheckDelVecOIDCount(rcdSet.Count))
                    {
                        rcdSet.MoveFirst();
                        // Features are deleted by their oid while the same cursor keeps advancing
                        // over the selection.
                        while (rcdSet.Att != null)
                        {
                            long lid = rcdSet.CurrentID;
                            sfCls.Delete(lid);
                            rcdSet.MoveNext();
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// 用选定区域合并地类图斑后，除了图形赋予第一个的属性，其他属性缺失，现调用此函数赋予各个属性值
        /// </summary>
        /// <param name="sfCls">对象矢量类</param>
        /// <param name="rcdOldAtt">orc属性记录集</param>
        /// <param name="nOid">oid号</param>
        /// <param name="aryUnEvaluedFld">一组属性，这些属性不执行赋值操作</param>
        /// <returns></returns>
        public static bool UnionSeleRegInheritFirstAtt(SFeatureCls sfCls, Record rcdOldAtt, long nOid, List<string> aryUnEvaluedFld)
        {
            string strname = "";
            Record rcdNewAtt = sfCls.GetAtt(nOid);
            Fields flds = rcdOldAtt.Fields;
            for (int i = 0; i < flds.Count; i++)
            {
                strname = flds[i].FieldName.Trim();
                // The field name is trimmed and lower-cased before the lookup, so the exclusion
                // list must hold lower-case names. For example, field "MPAREA" is skipped only if
                // the list contains "mparea".
                if (aryUnEvaluedFld.Contains(strname.ToLower()))
                {
                    continue;
                }
                else
                {
                    object value = rcdOldAtt.get_FldVal(strname);
                    if (value != null)
                    {
                        rcdNewAtt.set_FldVal(strname, value);
                    }
                }
            }
            sfCls.UpdateAtt(nOid, rcdNewAtt);
            return true;
        }
        /// <summary>
        /// 给SFcls添加字段
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="flds"></param>
        /// <returns></returns>
        public static bool AddFieldToSfcls(SFeatureCls sfcls, Fields flds)
        {
            List<System.Reflection.FieldInfo> createdFieldInfos = new List<System.Reflection.FieldInfo>();
            int fieldCount = flds.Count;
            Fields sfFlds = sfcls.Fields;
            for (int i = 0; i < fieldCount; i++)
            {
                Field field = flds.GetItem(i);
                sfFlds.AppendField(field);
            }
            sfcls.Fields = sfFlds;
            return true;
        }
        /// <summary>
        /// 给SFcls添加字段
        /// </summary>
        /// <param name="sfcls">要素类</param>
        /// <param name="aryfldInfo">字段列表</param>
        /// <returns></returns>
        public static bool AddFieldToSfcls(SFeatureCls sfcls, List<fldInfo> aryfldInfo)
        {
            Fields flds = sfcls.Fields;
            foreach (fldInfo fld in aryfldInfo)
            {
                Field myfld = new Field();
                myfld.FieldName = fld.m_fldName;
                // Only "string", "double", "int" and "long" are mapped, after trimming. Any other
                // type string leaves the field type at the Field default.
                switch (fld.m_fldType.Trim())
                {
                    case "string": //字符型
                        myfld.FieldType = FieldType.enumMapGISFieldTypeStr;
                        break;
                    case "double":  //双精度型
                        myfld.FieldType = FieldType.enumMapGISFieldTypeDouble;
                        break;
                    case "int":  //整型
                        myfld.FieldType = FieldType.enumMapGISFieldTypeInt;
                        break;
                    case "long":  //长整型
                        myfld.FieldType = FieldType.enumMapGISFieldTypeLong;
                        break;
                }
                // A length of 0 leaves the default mask length unchanged.
                if (fld.m_fldLen != 0)
                {
                    myfld.MskLength = fld.m_fldLen;
                }
                myfld.Editable = 1;
                // The position is read after each append, so the new fields get consecutive
                // positions. For example, with 10 existing fields the first new one gets 11 and
                // the second gets 12.
                myfld.PtcPosition = flds.Count + 1;
                flds.AppendField(myfld);
            }
            sfcls.Fields = flds;
            return true;
        }

        /// <summary>
        ///  用来判断用地类型代码属于哪种类型
        /// </summary>
        /// <param name="strDlbmCode">需要判断的用地类型代码</param>
        /// <returns>c:\\:1,d:\\:2,z:\\:3</returns>
        public static int JudgeDlbmType(string strDlbmCode)
        {
            int nType = 3;
            // dicCode2Type is a shared static table that is filled only while it is empty, so
            // later calls reuse it.
            if (dicCode2Type.Count <= 0)
            {
                dicCode2Type.Add("011", 1);
                dicCode2Type.Add("012", 1);
                dicCode2Type.Add("013", 1);
                dicCode2Type.Add("201", 2);
                dicCode2Type.Add("202", 2);
                dicCode2Type.Add("203", 2);
                dicCode2Type.Add("204", 2);
                dicCode2Type.Add("205", 2);
                dicCode2Type.Add("101", 2);
                dicCode2Type.Add("102", 2);
                dicCode2Type.Add("105", 2);
                dicCode2Type.Add("106", 2);
                dicCode2Type.Add("107", 2);
                dicCode2Type.Add("113", 2);
                dicCode2Type.Add("118", 2);
            }
            // TryGetValue sets nType to 0 on a miss, so the fallback of 3 has to be restored here.
            if (!dicCode2Type.TryGetValue(strDlbmCode.Trim(), out nType))
            {
                nType = 3;
            }
            return nType;
        }
        /// <summary>
        /// Gives each boundary line whose length changed, or that has no old length, a new
        /// identifier, line type "9" and a fixed feature code. It returns false if the selection
        /// fails or an identifier fails CheckBsm.
        /// </summary>
        public static bool SetNewDljxAtt(SFeatureCls sfclsDljx, string strLyrName,string strLenFld)
        {
            //查询图层中变化的部分进行属性赋值
            long curOid = 0;
            Record Att2 = new Record();
            QueryDef qryDef = new QueryDef();
            BaseDistributeNum optDistributeNum = new BaseDistributeNum();
            // Builds the change filter from the length field name. For example, "LEN" produces
            // "LEN != oldLEN OR OLDLEN IS NULL ".
            qryDef.Filter = strLenFld.Trim() + " != old" + strLenFld.Trim() + " OR OLD" + strLenFld.Trim() + " IS NULL ";
            RecordSet rs = sfclsDljx.Select(qryDef);
            if (rs != null)
            {
                rs.MoveFirst();
                while (rs.Att != null)
                {
                    curOid = rs.CurrentID;
                    Att2 = rs.Att;
                    //业务代码2001040000   地类界线性控制
                    //宗地编号
                    string bsm = "";
                    bsm = optDistributeNum.DistributeBSM(strLyrName);
                    // A null identifier does not abort: the feature keeps its current identifier
                    // but still gets the type and code.
                    if (bsm != null)
                    {
                        if (!CheckBsm(bsm)) {return false;}
                        Att2.set_FldVal(FN_COMM_MG.strBsm, bsm);
                    }
                    Att2.set_FldVal(FN_DLJX_MG.strDljxlx, "9");
                    Att2.set_FldVal(FN_COMM_MG.strYsdm, "2001040000");
                    sfclsDljx.UpdateAtt(curOid, Att2);
                    rs.MoveNext();
                }
                return true;
            }
            return false;

        }

        /// <summary>
        /// 将现状图层中图形复制到变更中
        /// </summary>
        /// <param name="sfcls"></param>
        /// <param name="strLyrName"></param>
        /// <param name="curAryOID"></param>
        /// <param name="nAlterNum"></param>
        /// <returns></returns>
        public static bool CopyAndUpdateSfcls(SFeatureCls sfcls, string strLyrName, long[] curAryOID, long nAlterNum,long[] newAryOID=null)
        {
            //根据需要变化图形的oid集合，复制图形到增量库中
            long lOrigAlterNum = 0;//根据oid查询是否已被修改过
            long sourceOid = 0;
            long oid = 0;
            string bsm = "";
            IGeometry geoAppend;
            Record atrRcd = new Record();
            if (newAryOID != null)
            {
                // The output count is reset, so newAryOID needs room for count + 1 entries.
                newAryOID[0] = 0;
            }
            GeomInfo geomInfo;
            BaseDistributeNum m_OperDistributeNum = new BaseDistributeNum();
            //把所有的oid复制到增量库中
            for (int i = 1; i <= curAryOID[0]; i++)
            {
                sourceOid = curAryOID[i];
                sfcls.Get(sourceOid, out geoAppend, out atrRcd, out geomInfo);
                //如果变化次数不为0，说明该图斑已经被修改过一次，不再对其更改
                if(atrRcd.get_FldVal("FROM_STATEID") != null) 
                {
                    // A non-zero FROM_STATEID means the feature was already changed once, so it is
                    // skipped and not copied again.
                    lOrigAlterNum = Convert.ToInt64(atrRcd.get_FldVal("FROM_STATEID"));
                    if (lOrigAlterNum != 0)
                    {
                        continue;
                    }
                }
                atrRcd.set_FldVal("FROM_STATEID", nAlterNum);      //直接记录属性“FROM-STATEID"的值为变更次数
                // The source is stamped first. The same Record is then rewritten with the copy's
                // state values, so this update must come before those changes.
                sfcls.UpdateAtt(sourceOid, atrRcd);
                //变更属性赋值

                if (geoAppend != null && atrRcd != null && geomInfo != null)
                {
                    atrRcd.set_FldVal("FROM_STATEID", 0);
                    atrRcd.set_FldVal("TO_STATEID", nAlterNum);
                    //宗地编号
                    bsm = m_OperDistributeNum.DistributeBSM(strLyrName);
                    if (!CheckBsm(bsm)) { return false; }
                    atrRcd.set_FldVal(FN_COMM_MG.strBsm, bsm);
                }
                oid = sfcls.Append(geoAppend, atrRcd, geomInfo);
                if (newAryOID != null)
                {
                    // The pre-increment bumps the count in index 0 and stores the new oid at that
                    // position.
                    newAryOID[++newAryOID[0]] = oid;
                }
            }
            return true;
        }
        /// <summary>
        /// Appends the oid of every record in the set to the caller's list, which is not cleared
        /// first. An empty set returns false and adds nothing.
        /// </summary>
        public static bool GetOidsFromRcdSet(RecordSet rcdSet, ref List<long> oids)
        {
            ObjectID myoid = new ObjectID();
            if (rcdSet.Count <= 0)
            {
                return false;
            }
            else
            {
                rcdSet.MoveFirst();
                while (rcdSet.Att != null)
                {
                    oids.Add(rcdSet.CurrentID);
                    rcdSet.MoveNext();
                }
                return true;
            }
        }
        /// <summary>
        /// Deletes every feature of the class except the one with the given oid, walking an
        /// unfiltered selection.
        /// </summary>
        public static bool DelExptOid(SFeatureCls sfcls,long oid)
        {
            RecordSet rcdSet = sfcls.Select(new QueryDef());
            long curoid = 0;
            if (rcdSet.Count < 0)
            {
                return false;
            }
            else
            {
                while (rcdSet.Att != null)
                {
                    curoid = rcdSet.CurrentID;
                    if (oid != curoid)
                    {
                        sfcls.Delete(curoid);
                    }
                    rcdSet.MoveNext();
                }
                return false;
            }
        }
        /// <summary>
        /// Reads geometry, attributes and info for oldOid and appends them to vectTo, returning the
        /// oid the target assigns.
        /// </summary>
        public static long CopyVectClsByOid(IVectorCls vectFrom, long oldOid, ref IVectorCls vectTo)
        {
            long newOid = 0;
            IGeometry geo = null;
            Record atr = new Record();
            GeomInfo geomInfo = null;
            vectFrom.Get(oldOid, out geo, out atr, out geomInfo);  //获取oldOid中图形，属性，info
            newOid =vectTo.Append(geo, atr, geomInfo);
            return newOid;
        }
        /// <summary>
        /// 要素类复制，  而且用原始的OID赋予给OLDOID字段，用于一体化缓冲区查询。
        /// </summary>
        /// <param name="sfclsFrom">实际数据库要素类</param>
        /// <param name="oldOid">实际数据库要素类上的OID</param>
        /// <param name="sfclsTo">增量数据库要素类</param>
        /// <returns>增量数据库上要素类的OID</returns>
        public static long CopySfclsByOid(SFeatureCls sfclsFrom, long oldOid, SFeatureCls sfclsTo)
        {
            if (sfclsFrom == null || sfclsTo == null)
            {
                return 0;
            }
            long newOid = 0;
            IGeometry geo = null;
            Record atr = new Record();
            GeomInfo geomInfo = null;
            sfclsFrom.Get(oldOid, out geo, out atr, out geomInfo);  //获取oldOid中图形，属性，info
            if (geo != null && geomInfo != null)
            {
                newOid = sfclsTo.Append(geo, atr, geomInfo);
                Record atr1 = sfclsTo.GetAtt(newOid);
                atr1.set_FldVal("OLDOID", oldOid);
                sfclsTo.UpdateAtt(newOid, atr1);
                return newOid;
            }
            return 0;
        }
        /// <summary>
        /// Copies every feature matching strExp in one AddSet call on a static cursor. It returns 1
        /// when the copy succeeds and also when nothing matches. It returns 0 when a class is null
        /// or AddSet fails.
        /// </summary>
        public static long CopySfclsByExp(SFeatureCls sfclsFrom, string strExp, SFeatureCls sfclsTo)
        {
            if (sfclsFrom == null || sfclsTo == null)
            {
                return 0;
            }
            bool Boolret = false;
            QueryDef pQueryDef1 = new QueryDef();
            pQueryDef1.CursorType = SetCursorType.enumMapGISDBStatic;
            pQueryDef1.Filter = strExp;
            RecordSet qRecordSet = sfclsFrom.Select(pQueryDef1);
            if (qRecordSet != null && qRecordSet.Count > 0)
            {
                Boolret = sfclsTo.AddSet(qRecordSet);
                // The selection is disposed right after AddSet, before the result is checked.
                qRecordSet.Dispose();
                if (Boolret)
                {
                    return 1;
                }
                return 0;
            }
            return 1;
        }
        /// <summary>
        ///  将otherOid中的图形，属性拷贝到变化的图层中
        /// </summary>
        /// <param name="annclsFrom">标注图层</param>
        /// <param name="oldOid">用户点选oid</param>
        /// <param name="annclsTo">变化的标注图层</param>
        /// <returns>newOid在变化图层中的OID</returns>
        public static long CopyAnnByOid(AnnotationCls annclsFrom, long oldOid, AnnotationCls annclsTo)
        {
            if (annclsFrom == null || annclsTo == null)
            {
                return 0;
            }

            long newOid = 0;

            IGeometry geo = null;
            Record atr = new Record();
            GeomInfo geomInfo = null;
            annclsFrom.Get(oldOid, out geo, out atr, out geomInfo);  //获取oldOid中图形，属性，info
            // The info from Get is replaced with a fresh read through GetInfo before the append.
            geomInfo = annclsFrom.GetInfo(oldOid);
            if (geo != null)
            {
                newOid = annclsTo.Append(geo, atr, geomInfo);
                return newOid;
            }
            return 0;
        }
        /// <summary>
        /// 将sfcls图形转为annCls然后拷贝到变化的图层中
        /// </summary>
        /// <param name="sfClsFrom">地物图层</param>
        /// <param name="oldOid">用户点选oid</param>
        /// <param name="annclsTo">变化图层</param>
        /// <param name="annText">标注文本</param>
        /// <returns></returns>
        public static long CopySfcls2AnnByOid(SFeatureCls sfClsFrom, long oldOid, AnnotationCls annclsTo,string annText)
        {
            if (sfClsFrom == null || annclsTo == null)
            {
                return 0;
            }

            long newOid = 0;
           
            TextAnno annTurn = new TextAnno();
            Dot3D sfDot = GetDotFromSfclsByOID(sfClsFrom, oldOid);
            annTurn.AnchorDot = new Dot(sfDot.X, sfDot.Y);
            if (annTurn != null)
            {
                annTurn.Text = annText;
                annTurn.Height = 30;
                annTurn.Width = 30;
                newOid = annclsTo.Append(annTurn, null, new ArcAnnInfo());
                return newOid;
            }
            return 0;
        }
        /// <summary>
        /// 给退耕还林要素类添加新的属性值，将指定要素类的属性值赋给退耕还林要素的属性值
        /// </summary>
        /// <param name="sfclsFrom">指定标准要素类</param>
        /// <param name="sfclsTo">退耕还林要素类</param>
        /// <param name="fromOid">指定要素类的OID号</param>
        /// <param name="toOid">退耕还林要素类的OID号</param>
        /// <param name="aryCopyFldName">需要拷贝的字段，若aryCopyFldName为None,以退耕还林的字段为标准赋值</param>
        /// <param name="dicFlds">字段对应集合，可以为空</param>
        /// <returns>bool</returns>
        public static bool CopySfclsFldVal(SFeatureCls sfclsFrom, SFeatureCls sfclsTo, long fromOid, long toOid, string[] aryCopyFldName, Dictionary<string, string> dicFlds)
        {
            if (sfclsFrom == null || sfclsTo == null || fromOid <= 0 || toOid <= 0)
            {
                return false;
            }
            string tmpstr = "";
            Fields fldFrom = sfclsFrom.Fields;
            Fields fldTo = sfclsTo.Fields;
            if (fldFrom == null || fldTo == null)
            {
                return false;
            }
            Record atrFrom = new Record();
            Record atrTo = new Record();
            atrFrom = sfclsFrom.GetAtt(fromOid);
            atrTo = sfclsTo.GetAtt(toOid);
            string fldOther = "";
            #region 给要素类中字段赋值
            if (aryCopyFldName != null)//给一部分字段赋值
            {
                foreach (string fldName in aryCopyFldName)
                {
                    fldOther = fldName;
                    if (dicFlds != null)
                    {
                        // dicFlds maps source names to target names. A missing or blank entry
                        // falls back to the same name, because TryGetValue yields null on a miss.
                        // For example, {"DLBM": "XZDLBM"} sends DLBM to XZDLBM, while QSDM still
                        // goes to QSDM.
                        dicFlds.TryGetValue(fldName, out fldOther);
                        if (string.IsNullOrWhiteSpace(fldOther))
                        {
                            fldOther = fldName;
                        }
                    }
                    if (fldFrom[fldName] != null && fldTo[fldOther] != null)
                    {
                        if (atrFrom.get_FldVal(fldName) != null) //属性值不为空
                        {
                            tmpstr = atrFrom.get_FldVal(fldName).ToString();
                            atrTo.set_FldVal(fldOther, tmpstr);
                        }
                    }
                }
                sfclsTo.UpdateAtt(toOid, atrTo);
            }
            else   //给要素类中所有配置的字段赋值
            {
                for (int i = 0; i < sfclsFrom.Fields.Count; i++)
                {
                    string strName = sfclsFrom.Fields.GetItem(i).FieldName;
                    fldOther = strName;
                    if (dicFlds != null)
                    {
                        dicFlds.TryGetValue(strName, out fldOther);
                        if (string.IsNullOrWhiteSpace(fldOther))
                        {
                            fldOther = strName;
                        }
                    }
                    // This branch only checks that the target field exists. The source field
                    // exists because it comes from the source's own field list.
                    if (fldTo[fldOther] != null) //属性值不为空
                    {
                        if (atrFrom.get_FldVal(strName) != null)
                        {
                            tmpstr = atrFrom.get_FldVal(strName).ToString();
                            atrTo.set_FldVal(fldOther, tmpstr);
                        }
                    }
                }
                sfclsTo.UpdateAtt(toOid, atrTo);
            }
            #endregion
            return true;

        }  
        /// <summary>
        /// 获取离当前面较近的面
        /// </summary>
        /// <param name="sfclsFrom">当前要素类</param>
        /// <param name="sfclsTo">搜索距离要素类</param>
        /// <param name="curOid">搜索要素类所选择的要素类</param>
        /// <returns>最近要素类的OID号</returns>
        public static long FindNearestRegByRegOid(SFeatureCls sfclsFrom, SFeatureCls sfclsTo, long curOid)
        {
            if (sfclsFrom == null || sfclsTo == null)
            {
                return 0;
            }
            QueryDef queryDef = new QueryDef();
            GeoPolygon geoPoly = new GeoPolygon();
            IGeometry geo = sfclsFrom.GetGeometry(curOid);
            if (geo is GeoPolygon )
            {
                geoPoly = geo as GeoPolygon;
                return FindNearestRegByPoly(sfclsTo, geoPoly);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 获取离当前面较近的面
        /// </summary>
        /// <param name="sfclsTo">搜索距离要素类</param>
        /// <param name="iGeoPoly">搜索要素类所选择的要素类</param>
        /// <returns>最近要素类的OID号</returns>
        public static long FindNearestRegByPoly(SFeatureCls sfclsTo, GeoPolygon iGeoPoly)
        {
            if (sfclsTo == null || iGeoPoly == null)
            {
                return 0;
            }

            int nSearchRange = 0;       //每次搜索范围向外扩大的距离
            int nTime = 5;      //搜索范围的增长速率，实际搜索范围为(nSearchRange+nTime）的时间关系
            long lRetOid = 0;   
            double dXMin = 0;
            double dYMin = 0;
            double dXMax = 0;
            double dYMax = 0;
            RecordSet recordSet = null;
            QueryDef queryDef = new QueryDef();

            Rect rect = iGeoPoly.CalRect();
            dXMin = rect.XMin;
            dYMin = rect.YMin;
            dXMax = rect.XMax;
            dYMax = rect.YMax;

            for (int i = 1; i < 100; i++)  //先设置变量100，防止逐一循环过长的（例：需要循环一万次）
            {
                nSearchRange = i * nTime;
                // Each pass builds a new rectangle from the original bounds, so the margin is i ×
                // 5 units, not cumulative.
                queryDef.SetRect(new Rect(dXMin - nSearchRange, dYMin - nSearchRange, dXMax + nSearchRange, dYMax + nSearchRange), SpaQueryMode.enumMapGISSpatialContain);
                recordSet = sfclsTo.Select(queryDef);
                if (recordSet.Count > 1)
                {
                    break;
                }
            }
            if (recordSet.Count <= 1)
            {
                return lRetOid;
            }
            recordSet.MoveFirst();
            return recordSet.CurrentID;
        }

        /// <summary>
        /// Sets defaults on every feature in the zone class. It writes a fixed feature code, the
        /// unrounded area, and the area rounded to two decimals in the area fields. The two
        /// optional area fields are filled only if they exist. It also writes the perimeter and the
        /// layer's default values, then sets the fill color. It returns false for an empty layer
        /// name, a null class or an empty class.
        /// </summary>
        public static bool SetNewZDInitVal(SFeatureCls sfclsZD,string strZDName,string strActName = "")
        {
            if (string.IsNullOrEmpty(strZDName))
            {
                return false;
            }
            
            if (sfclsZD != null)
            {
                ColorRecord colorrecord = new ColorRecord();
                colorrecord.strLayerName = strZDName;
                // The color lookup runs once per call, and its result is used for every feature.
                ColorByState.GetColorInfo(colorrecord);
                RecordSet zdRecordSet = sfclsZD.Select(new QueryDef());
                if (zdRecordSet.Count > 0)
                {
                    Bridador.BaseOper.DebugTool.yDebugStrTime(" 变化宗地属性赋值：" +sfclsZD.Count);
                    long lcurOid = 0;
                    zdRecordSet.MoveFirst();
                    while (zdRecordSet.Att != null)
                    {
                        GeoPolygon pGeoPolygon = zdRecordSet.Geometry as GeoPolygon;
                        lcurOid = zdRecordSet.CurrentID;
                        Record zdAtt = zdRecordSet.Att;
                        zdAtt.set_FldVal(FN_COMM_MG.strYsdm,"2006010100");  //宗地赋值变更为2006010100
                        double m =pGeoPolygon.CalArea();
                        zdAtt.set_FldVal(FN_COMM_MG.strMpArea,m);//椭球面积
                        // Only the stored measured area keeps full precision. For example,
                        // 1234.5678 is stored there as is, while the other area fields get
                        // 1234.57.
                        m = Math.Round(m,2);
                        //宗地面积
                        zdAtt.set_FldVal(FN_ZD_MG.strZdmj, m);

                        //宗地面积为图上面积
                        zdAtt.set_FldVal(FN_ZD_MG.strJsmj, m);
                        //批准总面积为图上总面积
                        if (zdAtt.Fields.GetItem(FN_ZD_MG.strScmj) != null)
                        {
                            zdAtt.set_FldVal(FN_ZD_MG.strScmj, m);
                        }
                        if (zdAtt.Fields.GetItem(FN_ZD_MG.strFzmj) != null)
                        {
                            zdAtt.set_FldVal(FN_ZD_MG.strFzmj, m);
                        }

                        double dlength = pGeoPolygon.CalPerimeter();
                        zdAtt.set_FldVal(FN_COMM_MG.strMpPerimeter, dlength);//椭球周长
                        // Defaults are applied after the computed values, on the same record,
                        // before the single UpdateAtt.
                        SetDefaultValue(ref zdAtt, strZDName);//设置其他字段默认值
                        sfclsZD.UpdateAtt(lcurOid, zdAtt);
                        //修改宗地图斑颜色
                        if (!(colorrecord.UnRegisteColorID < 0))
                        {
                            MapGIS.GeoObjects.Info.RegInfo regInfor
                                = zdRecordSet.Info as MapGIS.GeoObjects.Info.RegInfo;
                            regInfor.FillClr = colorrecord.UnRegisteColorID;
                            sfclsZD.UpdateInfo(lcurOid, regInfor);
                        }                        
                        zdRecordSet.MoveNext();
                    }
                    Bridador.BaseOper.DebugTool.yDebugStrTime(" 变化宗地属性赋值完成");
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same procedure as SetNewZDInitVal for natural-resource units, but it sets no feature
        /// code and no optional area fields. The two-decimal area goes into the unit's total-area
        /// field.
        /// </summary>
        public static bool SetNewZrzyInitVal(SFeatureCls sfclsZD, string strZDName, string strActName = "")
        {
            if (string.IsNullOrEmpty(strZDName))
            {
                return false;
            }
            
            if (sfclsZD != null)
            {
                ColorRecord colorrecord = new ColorRecord();
                colorrecord.strLayerName = strZDName;
                ColorByState.GetColorInfo(colorrecord);
                RecordSet zdRecordSet = sfclsZD.Select(new QueryDef());
                if (zdRecordSet.Count > 0)
                {
                    Bridador.BaseOper.DebugTool.yDebugStrTime("变化自然资源单元属性赋值：" + sfclsZD.Count);
                    long lcurOid = 0;
                    zdRecordSet.MoveFirst();
                    while (zdRecordSet.Att != null)
                    {
                        GeoPolygon pGeoPolygon = zdRecordSet.Geometry as GeoPolygon;
                        lcurOid = zdRecordSet.CurrentID;
                        Record zdAtt = zdRecordSet.Att;

                        double m = pGeoPolygon.CalArea();
                        zdAtt.set_FldVal(FN_COMM_MG.strMpArea, m);//椭球面积
                        m = Math.Round(m, 2);
                        zdAtt.set_FldVal(FN_ZRZY_MG.ZRZYFW_FLD_ZMJ, m);
                        double dlength = pGeoPolygon.CalPerimeter();
                        zdAtt.set_FldVal(FN_COMM_MG.strMpPerimeter, dlength);//椭球周长
                        SetDefaultValue(ref zdAtt, strZDName);//设置其他字段默认值

                        sfclsZD.UpdateAtt(lcurOid, zdAtt);
                        //修改自然资源单元图斑颜色
                        if (!(colorrecord.UnRegisteColorID < 0))
                        {
                            MapGIS.GeoObjects.Info.RegInfo regInfor
                                    = zdRecordSet.Info as MapGIS.GeoObjects.Info.RegInfo;
                            regInfor.FillClr = colorrecord.UnRegisteColorID;
                            sfclsZD.UpdateInfo(lcurOid, regInfor);
                        }                        
                        zdRecordSet.MoveNext();
                    }
                    Bridador.BaseOper.DebugTool.yDebugStrTime( "变化自然资源属性赋值完成");
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

    }
}
