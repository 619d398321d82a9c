/*
 * Geometry and attribute edits on feature classes. JoinTwoLine merges two lines that meet at a
 * node. BalanceLayArea computes plot areas and, per group, adjusts them through BalanceArea or
 * BalanceAreaByProportion so that they add up to the group's target, then writes the result back
 * by OID. The two UpDateGxcArea methods sum a field of one class into the features of another,
 * either by spatial containment or by a group field that holds the target OID.
 * UpDataSFclsStuAttByXml renames or adds fields from an XML field table, and the remaining helpers
 * derive boundary lines, split boundary lines into segments and stamp date and code fields.
 */
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using MapGIS.GeoObjects.Info;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using Bridador.BaseGisOper;
using Bridador.BaseOper;


namespace Bridador.SurveyAlter
{
    /// <summary>
    /// 实测库图形编辑类
    /// </summary>
    public partial class AlterCommonOper
    {



        /// <summary>
        /// 用某个节点连接两条线（另一个节点一致）
        /// </summary>
        /// <param name="sfcls">要素类</param>
        /// <param name="oid1">线的oid</param>
        /// <param name="oid2">线的oid</param>
        /// <param name="dot">节点</param>
        /// <param name="dEsp"></param>
        /// <param name="isDelDot">链接失败后，要修改节点属性</param>
        /// <returns>失败返回-1</returns>
        public static long JoinTwoLine(SFeatureCls sfcls, long oid1, long oid2, Dot dot, double dEsp, bool isDelDot)
        {
            // Returns -1 for a null class or a non-positive OID. Further down it also returns -1
            // for a non-line class, a missing line, a line without vertices, or endpoints that do
            // not meet at dot.
            if (sfcls == null || oid1 <= 0 || oid2 <= 0)
            {
                return -1;
            }

            if (sfcls.GeomType != MapGIS.GeoObjects.GeomType.geLine)
            {
                return -1;
            }


           

            Record pAtt = null;
            GeomInfo pGeomInfo = null;

            IGeometry pIGeometryNull = null;


            //判断oid1是否存在
            if (sfcls.Get(oid1,out pIGeometryNull,out pAtt,out pGeomInfo) == false)
            {
                return -1;
            }

            //获取线对象
            GeoVarLine pGV1 = pIGeometryNull as GeoVarLine;
            GeoVarLine pGV2 = sfcls.GetGeometry(oid2) as GeoVarLine;
          
       
            GeoVarLine g3 = null;

            //如果oid1的线或oid2的线为空
            if (pGV1 == null || pGV2 == null)
            {
                return -1;
            }


            Dots dots = null;

           
           

            Dots dots_1 = pGV1.Get2Dots();
            Dots dots_2 = pGV2.Get2Dots();

         

           

            int i = 0;

            if (dots_1 == null || dots_2 == null)
            {
                return -1;
            }

            Dot dot0 = null, dot1 = null, dot2 = null, dot3 = null, dot4 = null;
            dot1 = dots_1.GetItem(0);
            dot3 = dots_2.GetItem(0);

            dot2 = dots_1.GetItem(dots_1.Count-1);
            dot4 = dots_2.GetItem(dots_2.Count-1);

            
         




            if (BaseGeometryOper.IsDotEquel(dot2, dot4, dEsp) && BaseGeometryOper.IsDotEquel(dot2, dot, dEsp))
            {



                dots = dots_1.Clone();



                if (isDelDot)
                {
                    //删除连接点
                    dots.Remove(dots.Count - 1);
                }

                for (i = 1; i < dots_2.Count; i++)
                {

                    dot0 = dots_2.GetItem(dots_2.Count - i - 1);

                    dots.Append(dot0);

                }




            }

            else if (BaseGeometryOper.IsDotEquel(dot1, dot3, dEsp) && BaseGeometryOper.IsDotEquel(dot1, dot, dEsp))
            {




                dots = new Dots();

                int nCount = 0;
                //删除连接点
                if (isDelDot)
                {
                    // With Count - 1 items, the reverse walk stops before index 0 (the shared
                    // start), so the junction is dropped; with Count items, the walk ends on the
                    // junction.
                    nCount = dots_1.Count - 1;
                }
                else
                {
                    nCount = dots_1.Count;
                }
                for (i = 0; i < nCount; i++)
                {

                    dot0 = dots_1.GetItem(dots_1.Count - i - 1);

                    dots.Append(dot0);

                }


                for (i = 1; i < dots_2.Count; i++)
                {

                    dot0 = dots_2.GetItem(i);

                    dots.Append(dot0);

                }

            }

            else if (BaseGeometryOper.IsDotEquel(dot2, dot3, dEsp) && BaseGeometryOper.IsDotEquel(dot2, dot, dEsp))
            {

                dots = dots_1.Clone();



                if (isDelDot)
                {
                    //删除连接点
                    dots.Remove(dots.Count - 1);
                }

                for (i = 1; i < dots_2.Count; i++)
                {

                    dot0 = dots_2.GetItem(i);

                    dots.Append(dot0);

                }


            }

            else if (BaseGeometryOper.IsDotEquel(dot1, dot4, dEsp) && BaseGeometryOper.IsDotEquel(dot1, dot, dEsp))
            {
             
                dots = dots_2.Clone();



                //删除连接点
                if (isDelDot)
                {
                    dots.Remove(dots.Count - 1);
                }

                for (i = 1; i < dots_1.Count; i++)
                {

                    dot0 = dots_1.GetItem(i);

                    dots.Append(dot0);

                }

     
                
            }
            else
            {
               
                // Also reached when the endpoints meet each other but not dot, because the join
                // point must be within dEsp of both lines.
                return -1;
            }

            // Both originals are deleted before the merged line is appended. The return value is
            // the OID that Append gives the new line.
            g3 = new GeoVarLine(dots);

            sfcls.Delete(oid1);
            sfcls.Delete(oid2);

            // mpLength is always set; length is set only when the class has that field.
            pAtt.set_FldVal("mpLength", g3.CalLength());

            if (pAtt.Fields.GetItem("length") != null)
            {
                pAtt.set_FldVal("length", g3.CalLength());
            }

            return sfcls.Append(g3, pAtt, pGeomInfo);







        }

        #region 面积调平算法

        #region DtoL

        /// <summary>
        /// 按DtoL 5W算法+米，更改面积以凑整
        /// </summary>
        /// <param name="lstdArea">面积列表</param>
        /// <param name="dOldArea">被调平的外业数据面积</param>
        /// <returns>0：失败，1：成功，2：无需调平</returns>
        public static short BalanceArea(ref System.Collections.Generic.List<double> lstdArea,/*返回经过调平的面积*/ double dOldArea, int nDigits=2)
        {

            // Returns 0 for a null or empty list.
            if (lstdArea == null || !(lstdArea.Count > 0))
            {
                return 0;
            }

            // dBal = 10^-(nDigits+1), one tenth of the smallest unit kept. nDigits 2 gives 0.001,
            // so each correction step, dBal*10, is 0.01.
            double dBal = 1;
            for (int i = 0; i <= nDigits; i++)
            {

                dBal /= 10;
            }



            double dSum = 0, dSub = 0, dTempMax = 0;
            int numi = 0, numj = 0, nFlag = 0, numSub = 0;
            short dType = -1;
            int nCount = lstdArea.Count;
            int[] NoMax = new int[nCount + 1];



            for (numi = 0; numi < nCount; numi++)
            {
                dSum += lstdArea[numi];
            }

            // dSub is the target minus the current sum, rounded to nDigits. Its sign goes to
            // nSign, and its magnitude is used from here on.
            dSub = dOldArea - dSum;

            dSub = System.Math.Round(dSub, nDigits);

            short nSign = (short)(dSub < 0 ? -1 : 1);

            dSub = System.Math.Abs(dSub);

            // A difference of 0.00001 or less after rounding needs no change: the method returns 2
            // and leaves the list untouched.
            if (dSub <= 0.00001)
            {
                return 2;
            }

            //获取lineArea中最大的不是cLineMax元素的元素
            for (numi = 0; numi < nCount; numi++)
            {
                dTempMax = 0;
                for (numj = 0; numj < nCount; numj++)
                {
                    nFlag = 0;


                    for (int n = 0; n < numi; n++)
                    {
                        if (NoMax[n] == numj)
                        {
                            nFlag = 1;
                            break;
                        }
                    }


                    if (nFlag == 1)
                    {
                        continue;
                    }

                    if (dTempMax <= 0)
                    {
                        dTempMax = lstdArea[numj];
                        NoMax[numi] = numj;
                    }
                    else if (lstdArea[numj] > dTempMax)
                    {
                        dTempMax = lstdArea[numj];
                        NoMax[numi] = numj;
                    }
                }
            }

            // dType carries the sign of the correction: +1 adds area when the target exceeds the
            // sum, and -1 removes it.
            if (dSub > 0.0001)
            {
                dType = nSign;// 把多的分到前面的几块中
            }


            // A difference over 10000 is only logged; the balance still goes ahead.
            if (dSub > 10000)
            {
                DebugTool.yDebugStr("调平面积差值大于10000，基础数据可能存在错误！");
            }



            //获取需要分配的修正



            numSub = System.Math.Abs(System.Convert.ToInt32((dSub + dBal) / (dBal * 10)));

            // numSub counts the correction in steps of dBal*10, as (dSub + dBal)/(dBal*10)
            // converted to int. When the steps don't divide evenly, each remainder step goes to
            // the largest areas first. Example with nDigits 2, areas [5.00, 3.00, 2.00] and target
            // 10.05: dSub is 0.05, numSub is ToInt32(5.1) = 5, and 5 % 3 = 2, so indexes 0 and 1
            // gain 0.02 and index 2 gains 0.01, giving [5.02, 3.02, 2.01].
            if (System.Math.Abs(numSub % nCount) > 0)
            {
                for (int i = 0; i < System.Math.Abs(numSub % nCount); i++)
                {

                    lstdArea[NoMax[i]] += dType * ((numSub / nCount) + 1) * (dBal * 10);
                }



                for (int i = System.Math.Abs(numSub % nCount); i < nCount; i++)
                {

                    lstdArea[NoMax[i]] += dType * (numSub / nCount) * (dBal * 10);
                }


            }
            else
            {

                // Even split: every entry gets numSub/nCount steps, so the order in NoMax doesn't
                // matter here.
                for (int i = 0; i < nCount; i++)
                {

                    lstdArea[i] += dType * (numSub / nCount) * (dBal * 10);
                }
            }



            return 1;

        }

        /// <summary>
        /// 按地块调平面积算法
        /// </summary>
        /// <returns></returns>
        public static long BalanceLayArea(MapGIS.GeoDataBase.SFeatureCls sfclsGxgc, string strBalFldOld,
            string strBalFldNew, string strBalGrpFld, EnumAreaCalcType eCalcType, EnumBalanceType eBalType,
            string strBalUnit = "平方米", int nDigits = 2)
        {
            // Returns -1 for a null class, or below when the old, new or group field name is
            // blank.
            if (sfclsGxgc == null)
            {
                return -1;
            }

            #region 入口参数检查


            if (!((!string.IsNullOrWhiteSpace(strBalFldOld)) && (!string.IsNullOrWhiteSpace(strBalFldNew)))
 || (string.IsNullOrWhiteSpace(strBalGrpFld)))
            {
                return -1;
            }

            #endregion

            #region 获取基础面积及分组字段数据





            DataTable dtTemp = null;

            string[] strFlds = null;

            // When the old and new fields have the same name, the field is read only once. mpArea
            // is always read, for the mpArea_Type calculation.
            if (string.Compare(strBalFldOld, strBalFldNew, true) == 0)
            {

                strFlds = new string[3] { strBalFldOld, strBalGrpFld, "mpArea" };

            }
            else
            {
                strFlds = new string[4] { strBalFldOld, strBalGrpFld, strBalFldNew, "mpArea" };
            }



            // The loops below read row["OID"], so this table must carry an OID column alongside
            // the listed fields. An empty table returns -1.
            dtTemp = BaseClsOper.bridadorClsToDataTable(sfclsGxgc, strFlds);

            if (dtTemp == null || !(dtTemp.Rows.Count > 0))
            {
                return -1;
            }





            #endregion

            #region 遍历分组字段数据，生成查询条件

            //存储选择出来的对象OID

            ObjectIDs oidssLands = new ObjectIDs();

            Dictionary<string, Double> dicGrpBalVal = new Dictionary<string, Double>();


            //获取不重复的分组字段值
            DataTable dtTempTb = dtTemp.DefaultView.ToTable(true, strBalGrpFld, strBalFldOld);
            int nCount = dtTempTb.Rows.Count;
            DataRow row = null;
            string strTemp = "";
            object obTemp = null;

            double dbTemp = 0.0;

            for (int i = 0; i < nCount; i++)
            {
                row = dtTempTb.Rows[i];


                // Rows with a blank group are skipped here and handled by the ungrouped pass
                // below.
                if (row[strBalGrpFld] == null || string.IsNullOrWhiteSpace(row[strBalGrpFld].ToString()))
                {
                    continue;
                }

                strTemp = row[strBalGrpFld].ToString();

                obTemp = row[strBalFldOld];

                if (obTemp == null)
                {
                    continue;
                }

                // The target is parsed from the cell's text with double.Parse.
                dbTemp = double.Parse(obTemp.ToString());

                if (dbTemp > -1e-7 && dbTemp < 1e-7)
                {
                    //避免在外业调平时已经为零的要素后续仍然做调平处理
                    continue;
                }

                dicGrpBalVal.Add(strTemp, dbTemp);








            }


            //抽出分组为空的所有地类图斑进行计算一次
            nCount = dtTemp.Rows.Count;
            // Rows with a blank group are collected by OID. Their area is only computed,
            // converted, rounded and written to the new field; it is never balanced.
            for (int i = 0; i < nCount; i++)
            {
                row = dtTemp.Rows[i];


                if (row[strBalGrpFld] == null || string.IsNullOrWhiteSpace(row[strBalGrpFld].ToString()))
                {

                    ObjectID pOid = new ObjectID();
                    pOid.Int64Val = long.Parse(row["OID"].ToString());
                    oidssLands.Append(pOid);
                    continue;
                }


            }

            double dCalcArea = 0, dCalcAreaSum = 0, dArea = 0;

            long oidTemp = 0;

            for (int i = 0; i < oidssLands.Count; i++)
            {

                oidTemp = oidssLands.GetItem(i).Int64Val;

                Record att = sfclsGxgc.GetAtt(oidTemp);

                if (att == null)
                {
                    continue;
                }


                dArea = 0;

                // mpArea_Type reads the stored mpArea attribute, and EllipseA_Type asks
                // bridadorAreaCalcEllipseArea for the feature's area. Any other calculation type
                // leaves the area at 0.
                switch (eCalcType)
                {
                    // 如果面积计算类型选择为mpArea则计算面积为mparea
                    case EnumAreaCalcType.mpArea_Type:
                        obTemp = null;

                        obTemp = att.get_FldVal("mpArea");

                        if (obTemp != null)
                        {
                            dArea = double.Parse(obTemp.ToString());
                        }

                        break;
                    case EnumAreaCalcType.EllipseA_Type:

                        // 如果面积计算选择的类型是maEllipse，则计算面积类型为maEllipse
                        
                        dArea = BaseGisFun.bridadorAreaCalcEllipseArea(sfclsGxgc, oidTemp);


                        break;
                }

                //如果最终平差出来的面积为公顷或者亩面积进行相应的计算
                if (strBalUnit.Equals("公顷"))
                {
                    dArea = dArea * 0.0001;
                }

                else if (strBalUnit.Equals("亩"))
                {
                    dArea = dArea * 0.0015;
                }

                // Rounded to nDigits before writing, the same precision the grouped balance below
                // works in.
                dArea = System.Math.Round(dArea, nDigits);

                dCalcAreaSum += dArea;
                //更新新的面积字段计算后的属性值
                att.set_FldVal(strBalFldNew, dArea);


                sfclsGxgc.UpdateAtt(oidTemp, att);
            }


            bool bNeedConFirm = false;

            string strTempVal = "";

            System.Collections.Generic.List<long> lstOid = new System.Collections.Generic.List<long>();
            System.Collections.Generic.List<double> lstArea = new System.Collections.Generic.List<double>();
            // Char and Varchar group fields need quoted literals in the DataTable.Select filter;
            // other field types are written as bare values.
            FieldType fieldType = sfclsGxgc.Fields.GetItem(strBalGrpFld).FieldType;
            if (fieldType == FieldType.Char || fieldType == FieldType.Varchar)
            {
                bNeedConFirm = true;
            }

            string strSelect = "";
            DataRow[] staffInfo = null;



            // 以分组字段为循环，按每个地块分别进行调平
            foreach (KeyValuePair<string, double> g in dicGrpBalVal)
            {
                strTempVal = g.Key;

                dArea = g.Value;

                if (bNeedConFirm)
                {
                    // Single quotes inside the value are doubled so they survive in the Select
                    // expression.
                    strSelect = string.Format("{0}='{1}'", strBalGrpFld, strTempVal.Replace("'", "''"));
                }
                else
                {
                    strSelect = string.Format("{0}={1}", strBalGrpFld, strTempVal);

                }

                staffInfo = dtTemp.Select(strSelect);



                // Groups with fewer than two rows are skipped, so a lone feature's new field is
                // not written here.
                if (staffInfo == null || !(staffInfo.Length > 1))
                {
                    continue;
                }


                lstOid.Clear();
                lstArea.Clear();
                dCalcAreaSum = 0;

                foreach (DataRow staff in staffInfo)
                {

                    oidTemp = long.Parse(staff["OID"].ToString());

                    dCalcArea = 0;

                    switch (eCalcType)
                    {


                        case EnumAreaCalcType.mpArea_Type:
                            obTemp = null;

                            obTemp = staff["mpArea"];

                            if (obTemp != null)
                            {
                                dCalcArea = double.Parse(obTemp.ToString());
                            }

                            break;
                        case EnumAreaCalcType.EllipseA_Type:


                            

                             dCalcArea = BaseGisFun.bridadorAreaCalcEllipseArea(sfclsGxgc, oidTemp);

                        




                            break;
                    }

                    //如果最终平差出来的面积为公顷或者亩面积进行相应的计算
                    if (strBalUnit.Equals("公顷"))
                    {
                        dCalcArea = dCalcArea * 0.0001;
                    }

                    else if (strBalUnit.Equals("亩"))
                    {
                        dCalcArea = dCalcArea * 0.0015;
                    }


                    // Each piece is converted and rounded exactly like the ungrouped rows before
                    // it enters the list. lstOid and lstArea stay index-aligned so the results can
                    // be written back by position.
                    dCalcArea = System.Math.Round(dCalcArea, nDigits);
                    lstOid.Add(oidTemp);
                    lstArea.Add(dCalcArea);
                    dCalcAreaSum += dCalcArea;

                }



                if (!(lstOid.Count > 0))
                {
                    continue;
                }



                // nRes stays -1 for any balance type other than the two handled, and the group is
                // then skipped; a return of 0 from the balancer also skips it. Example under
                // Bal_DtolStep: with target 10.05 and pieces 6.00 and 4.00, numSub is 5 and 5 % 2
                // = 1, so the larger piece gains 0.03 and the other 0.02, giving 6.03 and 4.02.
                short nRes = -1;
                switch (eBalType)
                {
                    case EnumBalanceType.Bal_AreaScale:
                        nRes = BalanceAreaByProportion(ref lstArea, dArea, nDigits);
                        break;

                    case EnumBalanceType.Bal_DtolStep:
                        nRes = BalanceArea(ref lstArea, dArea, nDigits);
                        break;
                }



                if (!(nRes == 1 || nRes == 2))
                {
                    continue;
                }



                // On a result of 1 or 2, every piece's new field is written, including when no
                // change was needed.
                nCount = lstOid.Count;

                for (int i = 0; i < nCount; i++)
                {

                    oidTemp = lstOid[i];
                    MapGIS.GeoObjects.Att.Record att = sfclsGxgc.GetAtt(oidTemp);


                    if (att == null)
                    {
                        continue;
                    }

                    dArea = lstArea[i];

                    //更新新的面积字段计算后的属性值
                    att.set_FldVal(strBalFldNew, dArea);


                    sfclsGxgc.UpdateAtt(oidTemp, att);
                }








            }



            // Returns 1 even when some groups were skipped.
            return 1;
            #endregion
        }



        #endregion


        /// <summary>
        /// 根据画的连载地类图斑调平更新与其连接的村类图斑
        /// </summary>
        /// <param name="sfclsGxgc"></param>
        /// <param name="strBalFldGxgc"></param>
        /// <param name="sfclsGxc"></param>
        /// <param name="strBalFldGxc"></param>
        /// <param name="dEs"></param>
        /// <returns></returns>
        public static long UpDateGxcAreaBySpacePos(MapGIS.GeoDataBase.SFeatureCls sfclsGxgc, string strBalFldGxgc,
            MapGIS.GeoDataBase.SFeatureCls sfclsGxc, string strBalFldGxc, double dEs = 0.0001)
        {
            // Returns -1 for a null class, a blank field name, or a Gxc class with no features.
            if (sfclsGxgc == null || sfclsGxc == null)
            {
                return -1;
            }


            if (string.IsNullOrWhiteSpace(strBalFldGxgc)||string.IsNullOrWhiteSpace(strBalFldGxc))
            {
                return -1;
            }


            int i = 0;

            double dSum = 0.0;

            QueryDef querydef = new QueryDef();

            RecordSet recordSet = null;
            // Every Gxc feature is visited through an unfiltered QueryDef.
            recordSet = sfclsGxc.Select(querydef);

            
            if (recordSet == null||!(recordSet.Count>0))
            {
                return -1;
            }
            // The call below takes OID arrays with the count in element 0. nGxcOid holds a single
            // OID, and nGxgcOid is sized for every Gxgc feature plus the count slot and one spare.
            long[] nGxgcOid = new long[sfclsGxgc.Count + 2];
            long[] nGxcOid = new long[2] { 1, 0 };

            recordSet.MoveFirst();

            while (!recordSet.IsEOF)
            {

                nGxcOid[1] = recordSet.CurrentID;

                // Reset before each call, so a feature that contains nothing reads as count 0 and
                // is skipped without writing.
                nGxgcOid[0] = 0;

                AlterCPlusOper.BaseSpaRegContainReg(sfclsGxc.Handle, nGxcOid, sfclsGxgc.Handle, nGxgcOid, dEs);

                if (!(nGxgcOid[0]>0))
                {
                    recordSet.MoveNext();
                    continue;
                }

                
                dSum = 0;

                // Reads the count from element 0 and the contained OIDs from elements 1 to count.
                // Missing records and missing values are skipped.
                for (i = 1; i <= nGxgcOid[0]; i++)
                {

                    Record recordGxgc = null;

                    object objTemp = null;

                     recordGxgc = sfclsGxgc.GetAtt(nGxgcOid[i]);


                     if (recordGxgc == null)
                     {
                         continue;
                     }


                     objTemp = recordGxgc.get_FldVal(strBalFldGxgc);

                     if (objTemp == null)
                     {
                         continue;
                     }

                     dSum += double.Parse(objTemp.ToString());

                }

                // The sum is rounded to 4 decimals and written to strBalFldGxc of the current Gxc
                // feature.
                dSum = System.Math.Round(dSum, 4);

                Record record = recordSet.Att;

                if (record != null)
                {


                    record.set_FldVal(strBalFldGxc, dSum);

                    sfclsGxc.UpdateAtt(recordSet.CurrentID, record);
                    
                }

                recordSet.MoveNext();
            }



            return 1;






        }


        /// <summary>
        /// 根据画的连载地类图斑调平更新与其同被地类图斑分割的村类图斑
        /// </summary>
        /// <param name="sfclsGxgc"></param>
        /// <param name="strBalFldGxgc"></param>
        /// <param name="sfclsGxc"></param>
        /// <param name="strBalFldGxc"></param>
        /// <param name="strGroupFld"></param>
        /// <returns></returns>
        public static long UpDateGxcAreaByGroupFld(MapGIS.GeoDataBase.SFeatureCls sfclsGxgc, string strBalFldGxgc,
            MapGIS.GeoDataBase.SFeatureCls sfclsGxc, string strBalFldGxc, string strGroupFld)
        {

            #region  入口参数检查


            if (sfclsGxgc == null || sfclsGxc == null)
            {
                return -1;
            }


            if (!(!string.IsNullOrWhiteSpace(strBalFldGxgc) && !string.IsNullOrWhiteSpace(strBalFldGxc))
                || string.IsNullOrWhiteSpace(strGroupFld))
            {
                return -1;
            }

            // All three field numbers must resolve, or the method returns -1. They are only
            // checked here; the reads below go by field name.
            int nTemp = BaseFldOper.bridadorGetFieldNo(sfclsGxgc, strBalFldGxgc);

            if (nTemp < 0)
            {
                return -1;
            }

            //记录结合类型分类的字段序号
            int nTempFCLB = BaseFldOper.bridadorGetFieldNo(sfclsGxgc, strGroupFld);

            if (nTempFCLB < 0)
            {
                return -1;
            }

            int nTempGxc = BaseFldOper.bridadorGetFieldNo(sfclsGxc, strBalFldGxc);

            if (nTempGxc < 0)
            {
                return -1;
            }


            #endregion

            #region  抽取同类图斑并获取数据集

            DataTable dtGxgc = null;

            string[] strFlds = new string[] { strBalFldGxgc, strGroupFld };

            // Only the balanced field and the group field are read. An empty table returns -1.
            dtGxgc = BaseClsOper.bridadorClsToDataTable(sfclsGxgc, strFlds);


            if (dtGxgc == null || !(dtGxgc.Rows.Count > 0))
            {
                return -1;
            }

            #endregion

            #region 遍历村类图斑，根据情况修改其面积



            string strTemp = "";

            double dCalcAreaSum = 0.0;

            QueryDef querydef = new QueryDef();

            RecordSet recordSet = null;
            recordSet = sfclsGxc.Select(querydef);


            if (recordSet == null || !(recordSet.Count > 0))
            {
                return -1;
            }
            recordSet.MoveFirst();
            GeoPolygon geomtemp = null;

            while (!recordSet.IsEOF)
            {
                geomtemp = recordSet.Geometry as GeoPolygon;
                if (geomtemp == null)
                {
                    recordSet.MoveNext();
                    continue;
                }
                // The group field of each Gxgc row holds the OID of the Gxc feature it belongs to,
                // so rows whose group value equals CurrentID are summed. Features whose geometry
                // is not a GeoPolygon are skipped.
                strTemp = string.Format("{0}={1}", strGroupFld, recordSet.CurrentID);

                DataRow[] staffInfo = dtGxgc.Select(strTemp);


                // A Gxc feature with no matching rows gets 0 written.
                dCalcAreaSum = 0;

                foreach (DataRow staff in staffInfo)
                {
                    object temp = staff[strBalFldGxgc];
                    // Blank values are skipped; the others are parsed from their text.
                    if (temp != null && !string.IsNullOrWhiteSpace(temp.ToString()))
                    {
                        dCalcAreaSum += double.Parse(temp.ToString());
                    }

                }


                // The sum is rounded to 4 decimals before being written to the Gxc feature.
                dCalcAreaSum = System.Math.Round(dCalcAreaSum, 4);

                Record record = recordSet.Att;

                if (record != null)
                {
                    record.set_FldVal(strBalFldGxc, dCalcAreaSum);

                    sfclsGxc.UpdateAtt(recordSet.CurrentID, record);
                }


                recordSet.MoveNext();
            }



            #endregion




            return 1;
        }



        /// <summary>
        /// 以srcfield，stdfield进行字段更名或增加
        /// </summary>
        /// <param name="sfcls">要修改的要素类</param>
        /// <param name="xmlFldsParentNod">数据库设计文件节点，XMK格式文件，字段名称字段信息如下
        ///   <Field srcfield="公式Id" stdfield="formid" stdalias="公式Id" stdunit="" stdclass="" type="Char" length="16" precision="0" scale="0" width="0" not_null="True" comment="卡片公式标识" />
        /// </param>
        /// <param name="eType">转换类型，中-》英还是英-》中</param>
        /// <returns>0：失败；1：成功</returns>
        public static long UpDataSFclsStuAttByXml(MapGIS.GeoDataBase.SFeatureCls sfcls, XmlNode xmlFldsParentNod,
            EnumFldCovertType eType = EnumFldCovertType.ChToEn)
        {

            // Returns 0 for a null class or node, or below when the node has no Field children.
            if (sfcls == null || xmlFldsParentNod == null)
            {
                return 0;
            }


            long nCount = 0;

            // Only direct child Field elements of the given node are read.
            XmlNodeList xmlNodeList = xmlFldsParentNod.SelectNodes("Field");

            if (xmlNodeList == null || !(xmlNodeList.Count > 0))
            {
                return 0;
            }

            XmlAttribute attStdField = null;

            string strStdField = "";

            string strSrcField = "";

            string strSrcFieldTemp = "";

            string strStdFieldTemp = "";
            string strStdAlais ="";


            nCount = xmlNodeList.Count;

            for (int i = 0; i < nCount; i++)
            {

                strSrcFieldTemp = "";
                strStdFieldTemp = "";

                attStdField = xmlNodeList[i].Attributes["srcfield"];

                if (attStdField != null)
                {
                    strSrcField = attStdField.Value;
                }




                attStdField = xmlNodeList[i].Attributes["stdfield"];

                if (attStdField != null)
                {
                    strStdField = attStdField.Value;
                }

                attStdField = xmlNodeList[i].Attributes["stdalias"];

                if (attStdField != null)
                {
                    strStdAlais = attStdField.Value;
                }


                // A node without both a source and a standard name is skipped.
                if (!(!string.IsNullOrWhiteSpace(strSrcField) && !string.IsNullOrWhiteSpace(strStdField)))
                {
                    continue;
                }


                // ChToEn renames srcfield to stdfield, and EnToCh goes the other way. Any other
                // eType returns 0 at once, leaving the changes from earlier nodes in place.
                switch (eType)
                {
                    case EnumFldCovertType.ChToEn:
                        strSrcFieldTemp = strSrcField;
                        strStdFieldTemp = strStdField;
                        break;
                    case EnumFldCovertType.EnToCh:
                        strSrcFieldTemp = strStdField;
                        strStdFieldTemp = strSrcField;
                        break;
                    default:
                        return 0;
                }


                //如果外业库中没有更名字段则修改字段名称，否则创建字段
                if (sfcls.Fields.GetItem(strSrcFieldTemp) == null)
                {

                    // The from-name is absent, so a field named after the target is added instead,
                    // typed from the node. The defaults are Char, length 10 and precision 2; a
                    // length or precision that fails to convert keeps its default.
                    string strType = null;
                    int nLen = 10;
                    int nPrec = 2;

                    attStdField = xmlNodeList[i].Attributes["type"];

                    if (attStdField != null)
                    {
                        strType = attStdField.Value;
                    }

                    
                    attStdField = xmlNodeList[i].Attributes["length"];

                    if (attStdField != null)
                    {
                        try
                        {
                            nLen = System.Convert.ToInt32(attStdField.Value);
                        }
                        catch
                        {

                        }
                    }
                    attStdField = xmlNodeList[i].Attributes["precision"];

                    if (attStdField != null)
                    {
                        try
                        {
                            nPrec = System.Convert.ToInt32(attStdField.Value);
                        }
                        catch
                        {

                        }
                    }
                    
                    
                    FieldType fldType = FieldType.Char;

                    // A type name other than Char, Int, Float, Date or Varbin, or a missing type,
                    // gives Char.
                    switch (strType)
                    {
                        case "Char":
                            fldType = FieldType.Char;
                            break;
                        case "Int":
                            fldType = FieldType.Int;
                            break;

                        case "Float":
                            fldType = FieldType.Float;
                            break;
                        case "Date":
                            fldType = FieldType.Date;
                            break;

                        case "Varbin":
                            fldType = FieldType.Varbin;
                            break;
                    }


                    // 增加新字段
                    
                    Fields pFlds = sfcls.Fields;

                    Field pFld = new Field();

                    pFld.FieldName = strStdFieldTemp;

                    pFld.FieldType = fldType;

                    pFld.MskLength = nLen;

                    pFld.PointLength = nPrec;


                    pFlds.AppendField(pFld);

                    sfcls.Fields = pFlds;
                }

                else
                {

                    // The from-name exists, so the field is renamed in place.
                    BaseFldOper.bridadorReNameFld(sfcls, strSrcFieldTemp, strStdFieldTemp);
                }

                

                // The alias from stdalias is set on the target name in both branches.
                BaseFldOper.bridadorSetAlais(sfcls, strStdFieldTemp, strStdAlais);




            }




            return 1;
        }



        #endregion

        #region 拟态工具类


        ///获取面的边界线
        public static bool GetLineByReg(SFeatureCls sfclsReg, SFeatureCls sfclsLine)
        {
            // Returns false when either class is null.
            if ((null == sfclsReg) || (null == sfclsLine))
                return false;
            IGeometry g = null;
            GeoPolygon pGP = null;
            GeoPolygons pGPs = null;
            GeoLines pGLs = null;
            IGeoLine pGL = null;
            // Each region feature contributes one line per ring. A polygon is used directly, a
            // multi-polygon only through its first polygon, and each ring's first line is appended
            // without attributes or graphic info.
            RecordSet pRst = sfclsReg.Select(new QueryDef());
            pRst.MoveFirst();
            while (null != pRst.Att)
            {
                g = pRst.Geometry;
                if (g is GeoPolygon)
                {
                    pGP = g as GeoPolygon;
                }
                else if (g is GeoPolygons)
                {
                    pGPs = g as GeoPolygons;
                    pGP = pGPs[0];
                }
                for (int i = 0; i < pGP.CircleNum; i++)
                {
                    pGLs = pGP.Get(i);
                    pGL = pGLs[0];
                    sfclsLine.Append(pGL as IGeometry, null, null);
                }
                pRst.MoveNext();
            }
            return true;
        }

        /// <summary>
        /// 把附着线要素转换到界址点要求格式，附着点与界址线相交处切割
        /// </summary>
        /// <param name="sfclsJzx">原界址线</param>
        /// <param name="sfclsJzd">新界址点</param>
        /// <param name="nJzxOid">线oid</param>
        /// <param name="dEsp">判断的距离值</param>
        /// <returns></returns>
        public static bool SplitJzx2Segment(SFeatureCls sfclsJzx, SFeatureCls sfclsJzd, long[] nJzxOid, double dEsp)
        {
            // pGPs and pVarLine are reused buffers, emptied before each append.
            GeoPoints pGPs = new GeoPoints();

            GeoVarLine pVarLine = new GeoVarLine();
            // nJzxOid[0] is the count, and the OIDs follow from element 1.
            for (int i = 1; i <= nJzxOid[0]; i++)
            {
                long oid = nJzxOid[i];
                GeoVarLine line = GetLineFromSfclsByOID(sfclsJzx, oid) as GeoVarLine;
                if (null == line)
                    continue;
                Dots3D vex = line.Get3Dots();
                if (null == vex)
                    continue;
                int num = vex.Count;
                // The last vertex is never visited, because each step handles vertex j and the
                // segment from j to j+1.
                for (int j = 0; j < num - 1; j++)
                {
                    Dot3D pt = vex.GetItem(j);
                    Rect rect = new Rect(pt.X - dEsp, pt.Y - dEsp, pt.X + dEsp, pt.Y + dEsp);
                    QueryDef qd = new QueryDef();
                    qd.SetRect(rect, SpaQueryMode.maIntersects);
                    RecordSet rs = sfclsJzd.Select(qd);
                    // A point is added at the vertex when no Jzd feature meets the dEsp box around
                    // it.
                    if ((null == rs) || (0 == rs.Count))
                    {
                        pGPs.Empty();
                        pGPs.Append(pt);
                        sfclsJzd.Append(pGPs, null, null);
                    }
#region 打断拟合
                    // listJzd collects the lines found near the segment start and listJzx those
                    // found near its end.
                    List<long> listJzd = new List<long>();
                    List<long> listJzx = new List<long>();
                    Dot3D pt1 = vex.GetItem(j + 1);
                    Rect rect1 = new Rect(pt1.X - dEsp, pt1.Y - dEsp, pt1.X + dEsp, pt1.Y + dEsp);
                    QueryDef qd1 = new QueryDef();
                    qd1.SetRect(rect1, SpaQueryMode.maIntersects);
                    rs = sfclsJzx.Select(qd);
                    if ((null != rs) && (rs.Count > 0))
                    {
                        rs.MoveFirst();
                        while (!rs.IsEOF)
                        {
                            listJzd.Add(rs.CurrentID);
                            rs.MoveNext();
                        }
                    }
                    RecordSet rs1 = sfclsJzx.Select(qd1);
                    if ((null != rs1) && (rs1.Count > 0))
                    {
                        rs1.MoveFirst();
                        while (!rs1.IsEOF)
                        {
                            listJzx.Add(rs1.CurrentID);
                            rs1.MoveNext();
                        }
                    }
                    // These are the OIDs found near both ends, minus the line being split. When
                    // none remain, the segment from j to j+1 is appended as its own two-point line
                    // using X and Y only.
                    List<long> lJzds = listJzd.Intersect(listJzx).ToList();
                    lJzds.Remove(oid);
                    if ((null == lJzds) || (0 == lJzds.Count))
                    {
                        pVarLine.Empty();
                        pVarLine.Append(new Dot(pt.X, pt.Y));
                        pVarLine.Append(new Dot(pt1.X, pt1.Y));
                        sfclsJzx.Append(pVarLine, null, null);
                    }
#endregion
                }
                // The source line is deleted once all its segments have been handled.
                sfclsJzx.Delete(oid);
            }
            return true;
        }
        /// <summary>
        /// 修改制图日期和要素代码
        /// </summary>
        /// <param name="sfclsGx"></param>
        /// <param name="strYsdm"></param>
        /// <param name="strBgrq"></param>
        /// <returns></returns>
        private static short ModifyBgrqAndYsdm(SFeatureCls sfclsGx, string strYsdm, string strBgrq)
        {
            // Returns 0 for a null class and 1 after the pass over all features.
            if (null == sfclsGx)
                return 0;

            RecordSet pRs = null;
            // Field numbers are looked up once by name. Every feature then gets strBgrq in 更新时间
            // and strYsdm in 要素代码.
            int nFldNo = BaseFldOper.bridadorGetFieldNo(sfclsGx, "更新时间");
            int nFidNoYsdm = BaseFldOper.bridadorGetFieldNo(sfclsGx, "要素代码");

            pRs = sfclsGx.Select(new QueryDef());
            pRs.MoveFirst();
            Record pAtt = null;
            while (!pRs.IsEOF)
            {
                pAtt = pRs.Att;
                if (null != pAtt)
                {
                    pAtt.set_FldVal(nFldNo, strBgrq);
                    pAtt.set_FldVal(nFidNoYsdm, strYsdm);
                    sfclsGx.UpdateAtt(pRs.CurrentID, pAtt);
                }
                pRs.MoveNext();
            }
            return 1;
        }

        #endregion
    }











}
