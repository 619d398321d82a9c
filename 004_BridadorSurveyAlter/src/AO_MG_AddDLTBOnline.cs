/*
 * Adds a newly drawn region into the land-parcel layer's temporary class. The edit region held by
 * the shared tool object is turned into boundary lines, and those lines cut the existing parcels.
 * The resulting pieces are then balanced, flagged, merged by attribute and finally stamped with
 * batch values. Oper drives the whole sequence and needs the tool's region class and current OID
 * to be set first; it stores the region's land-class code in _strDlbm, which GetGrpFld reads to
 * pick merge fields. SetSrcFldValue combines the field list from GetAlterField's XML config with
 * one SQLite row to write attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bridador.BaseSurvey;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Att;
using MapGIS.GeoObjects.Geometry;
using Bridador.BaseGisOper;
using System.Xml;
using System.Data;
using System.Data.SQLite;
namespace Bridador.SurveyAlter
{
    public class AO_MG_AddDLTBOnline : MG_AlterOper
    {
        /// <summary>
        /// Trimmed land-class code of the edit region, set by Oper before GetGrpFld runs; GetGrpFld
        /// tests it to decide which flag fields join the merge key.
        /// </summary>
        protected string _strDlbm = null;
        #region 构造函数

        /// <summary>
        /// 构造
        /// </summary>
        public AO_MG_AddDLTBOnline()
        {
            // This operation runs without a progress display.
            m_bShowProgress = false;
        }

        #endregion

        #region 合并入口

        /// <summary>
        /// 合并入口
        /// </summary>
        /// <param name="iOperCode"> 0-修改图形属性；1-修改图形形状；2-新增图形；3-删除图形 </param>
        /// <returns></returns>
        public override bool Oper(int iOperCode)
        {
            // Stays false unless attribute stamping succeeds and at least one piece was collected
            // for merging, so every early return reports failure.
            bool result = false;
            if (mg_contextObj == null || dicPar == null)
            {
                return false;
            }

            SFeatureCls sfclsReg = GApp.g_iaTool._sfclsReg;
            // An OID of zero or below means the tool has no current region, so there is nothing to
            // add.
            if (sfclsReg == null || GApp.g_iaTool._curOid_6x <= 0)
            {
                return false;
            }
            MapGIS.GeoObjects.Att.Record attrecord = sfclsReg.GetAtt(GApp.g_iaTool._curOid_6x);
            if (attrecord == null)
            {
                return false;
            }
            // A blank land-class code aborts before the temporary line class is opened, so nothing
            // needs freeing on this path.
            _strDlbm = attrecord.GetFldToStr(FN_COMM_MG.strDlbm);
            if (string.IsNullOrWhiteSpace(_strDlbm))
            {
                strErrorContent = string.Format("OID:{0} 新增失败, 地类编码缺失！", 1);
                return false;
            }
            _strDlbm = _strDlbm.Trim();
            string mergeField = "";
            string balanceField = "";
            string espS = "";
            double esp = 0.0001;
            int i = 0;
            GeoPolygon plg = null;
            Dot[] dtArray = null;
            long[] newOids = null;
            long[] arrayMemberOid = null;
            List<long> listMemberOid = new List<long>();
            // 取原始地块对象
            SFeatureCls srcSFCls = GApp.g_iaTool._sfclsReg;

            DataBase refDataBase = null;
            // Temporary line class with no attribute fields; it receives the edit region's
            // boundary and is the cutting and containment reference for all later steps, so each
            // exit path after this point frees it with bridadorFreeTempCls.
            SFeatureCls refSFCls = BaseClsOper.bridadorOpenTempSFCls(MapGIS.GeoObjects.GeomType.Lin, new MapGIS.GeoObjects.Att.Fields(), ref refDataBase);
            if (!BaseClsOper.bridadorGetSFClsLineFromReg(srcSFCls, refSFCls))
            {
                strErrorContent = "解析编辑区转弧段失败!";
                BaseClsOper.bridadorFreeTempCls(refSFCls, refDataBase);
                return result;
            }

            // TryGetValue leaves mergeField null when the key is absent, and the check before
            // merging treats null like an empty string, replacing it with GetGrpFld's default.
            if (dicPar.TryGetValue(OPER_PARNAME.strUniGrpFld, out mergeField))
            {
                // 通过比较合并字段值来判断是否可合并
            }

            // balanceField may likewise end up null; it is passed unchanged to area balancing and
            // to merging.
            if (dicPar.TryGetValue(OPER_PARNAME.strBalFld, out balanceField))
            {
                // 平移字段调整参数设置
            }

            // 容差
            if (dicPar.TryGetValue(OPER_PARNAME.strEsp, out espS))
                esp = Convert.ToDouble(espS);

            // 获取合并图层对象
            MG_LayerInfo lyrinfo = mg_contextObj.GetTmpLayerInfo("地类图斑");
            if (lyrinfo == null)
            {
                strErrorContent = string.Format("获取图层【{0}】失败!", "地类图斑");
                BaseClsOper.bridadorFreeTempCls(refSFCls, refDataBase);
                return result;
            }
            // 取图层lyrinfo的临时图层对象临时空间对象对象
            SFeatureCls destSFCls = lyrinfo.TmpSFCls;
            if (destSFCls == null)
            {
                strErrorContent = string.Format("获取图层【{0}】的临时层失败!", "地类图斑");
                BaseClsOper.bridadorFreeTempCls(refSFCls, refDataBase);
                return result;
            }

            // 取图层lyrinfo的正式图层对象正式空间对象对象
            SFeatureCls destSFCls1 = lyrinfo.CurSFCls;
            // The formal class is only checked for presence; every edit below goes to the
            // temporary class.
            if (destSFCls1 == null)
            {
                strErrorContent = string.Format("获取图层【{0}】的正式层失败!", "地类图斑");
                BaseClsOper.bridadorFreeTempCls(refSFCls, refDataBase);
                return result;
            }

            // Sized Count+2 because the native call stores the number of parcels found at index 0
            // and their OIDs from index 1, the layout the loops below rely on.
            arrayMemberOid = new long[destSFCls.Count + 2];

            // 获取编辑区中原始图层与几何体的相交面的对象编号数组
            AlterCPlusOper.BaseSpaRegContainReg(refSFCls.Handle, null, destSFCls.Handle, arrayMemberOid, 0.001);

            #region 矢量边界处理

            // 计算编辑区中原始图层与几何体的相交面总和
            if (arrayMemberOid[0] > 0)
            {
                // Label points of the parcels inside the boundary are saved before splitting, so
                // that afterwards the piece lying at the same spot can be found by location rather
                // than by its old OID.
                dtArray = new Dot[arrayMemberOid[0] + 2];
                i = 1;
                while (i <= arrayMemberOid[0])
                {
                    plg = destSFCls.GetGeometry(arrayMemberOid[i]) as MapGIS.GeoObjects.Geometry.GeoPolygon;
                    dtArray[i] = plg.CaculateLabel();

                    i++;
                }
            }

            // 图形分割合并处理
            AlterCPlusOper.SplitRegNoArc(refSFCls.Handle, destSFCls.Handle, esp, true);
            // 按平差系数进行全部图斑平差
            AlterCPlusOper.BalanceEllipseArea(destSFCls, balanceField, FN_COMM_MG.strOldOID, "", false);

            i = 1;
            while (i <= arrayMemberOid[0])
            {
                QueryDef xa_queryDef = new QueryDef();
                // A 0.001 box around each saved label point selects the piece now covering it; the
                // first hit replaces the entry, so the array ends up holding the post-split pieces
                // of the parcels that existed before, with 0 when no record set comes back.
                xa_queryDef.SetNear(dtArray[i], 0.001, 0.001);
                RecordSet recordSet = destSFCls.Select(xa_queryDef);
                if (recordSet != null)
                {
                    recordSet.MoveFirst();
                    arrayMemberOid[i] = recordSet.CurrentID;
                }
                else
                {
                    arrayMemberOid[i] = 0;
                }
                i++;
            }

            i = 1;
            while (i <= arrayMemberOid[0])
            {
                // These pieces of pre-existing parcels are excluded from the merge candidates
                // built below.
                listMemberOid.Add(arrayMemberOid[i]);
                i++;
            }
            // 是否按合并字段值进行合并（合并处理顺序要放在前面，因为合并会影响字属性赋值！）
            if (arrayMemberOid[0] > 0 && GApp.g_bUnion)
            {
                int iNumber = listMemberOid.Count;
                int iTemp = 0;
                while (iTemp < iNumber)
                {
                    listMemberOid[iTemp] = 0;
                    iTemp++;
                }
            }
            #endregion

            // 重新获取编辑区中原始图层与几何体的相交面的对象编号数组（此时已经完成按合并条件的拆分）
            arrayMemberOid = new long[destSFCls.Count + 2];
            AlterCPlusOper.BaseSpaRegContainReg(refSFCls.Handle, null, destSFCls.Handle, arrayMemberOid, 0.001);
            DebugTool.yDebugStr("BaseSpaRegContainReg");
            // 获取地类图斑图层中的所有面中没有参加本次处理的面
            QueryDef queryDef = new QueryDef();
            queryDef.Filter = "";
            RecordSet recordSetAll = destSFCls.Select(queryDef);
            if (recordSetAll == null)
            {
                BaseClsOper.bridadorFreeTempCls(refSFCls, refDataBase);
                return result;
            }
            newOids = new long[destSFCls.Count + 2];
            newOids[0] = 0;
            recordSetAll.MoveFirst();
            // A record becomes a merge candidate when it lies inside the boundary and is not in
            // listMemberOid; with inside pieces {12, 15, 20} and list {12, 15}, newOids becomes
            // {1, 20}, while a zeroed list gives {3, 12, 15, 20}.
            while (recordSetAll.Att != null)
            {
                short idxFind = 0;
                short idxFind1 = 0;
                i = 1;
                while (i <= arrayMemberOid[0])
                {
                    if (recordSetAll.CurrentID == arrayMemberOid[i])
                    {
                        idxFind = 1;
                    }
                    i++;
                }
                int iNumber1 = listMemberOid.Count;
                i = 0;
                while (i < iNumber1)
                {
                    if (recordSetAll.CurrentID == listMemberOid[i])
                    {
                        idxFind1 = 1;
                    }
                    i++;
                }
                if (idxFind == 1 && idxFind1 == 0)
                {
                    // The prefix increment bumps the count first, so the first candidate lands at
                    // index 1.
                    newOids[++newOids[0]] = recordSetAll.CurrentID;
                }
                recordSetAll.MoveNext();
            }
            recordSetAll.Dispose();
            queryDef.Dispose();

            // 修改新增对象地类编码
            string sDlbm = "";
            string sDlbzlb = "";
            List<fldInfo> pzdx = new List<fldInfo>(new[] { 
                new fldInfo( FN_DLTB_MG.strDlbzEx, "string", 50 ), 
                new fldInfo( FN_DLTB_MG.strSfgd, "string", 5 ),
                new fldInfo( FN_DLTB_MG.strSfjsyd, "string", 5 )});
            // The label field and the two flag fields must exist before they are written below and
            // before GetGrpFld names them as merge keys.
            AlterCommonOper.AddFieldToSfcls(lyrinfo.TmpSFCls, pzdx);
            int iCount = 1;
            while (iCount <= arrayMemberOid[0])
            {
                long oid = arrayMemberOid[iCount];

                int isgd = 0;
                int issjsyd = 0;

                Record attrecordRec = lyrinfo.TmpSFCls.GetAtt(oid);
                // A piece whose land-class value is null keeps its flags unwritten and is skipped.
                object dlcmvObj = attrecordRec.get_FldVal(FN_COMM_MG.strDlbm);
                if (dlcmvObj == null)
                {
                    iCount++;
                    continue;
                }
                sDlbm = dlcmvObj.ToString().Trim();
                // Flags come from each piece's own code, whereas _strDlbm only chooses which flag
                // fields join the merge key.
                if (BaseDLBMOper.JudgeIsGD(sDlbm))
                {
                    isgd = 1;
                }
                if (BaseDLBMOper.JudgeIsJSYD(sDlbm))
                {
                    issjsyd = 1;
                }
                // 是否耕地
                attrecordRec.set_FldVal(FN_DLTB_MG.strSfgd, isgd.ToString());
                // 是否建设用地
                attrecordRec.set_FldVal(FN_DLTB_MG.strSfjsyd, issjsyd.ToString());
                // 地类标注
                attrecordRec.set_FldVal(FN_DLTB_MG.strDlbzEx, sDlbzlb);
                lyrinfo.TmpSFCls.UpdateAtt(oid,attrecordRec);
                iCount++;
            }

			// 属性赋值
			#region
			if ((mergeField == null) || (mergeField == ""))
            {
                // The shown GetGrpFld always returns a string, so this null branch only matters
                // for an override.
                mergeField = GetGrpFld(lyrinfo.TmpSFCls.Fields);
                if (mergeField == null)
                {
                    BaseClsOper.bridadorFreeTempCls(refSFCls, refDataBase);
                    return result;
                }
            }
            // 同化处理
            // oids[0] = 有效合并对象个数
            long[] arrayOidMerge = new long[newOids.Length];
            // Merging by attribute runs only when there is at least one candidate; otherwise the
            // method later reports an empty result.
            if (newOids[0] > 0)
            {
                AlterCPlusOper.UnionRegAndArcByAtt(lyrinfo.TmpSFCls.Handle, newOids, new IntPtr(), new IntPtr(), esp, mergeField, balanceField, arrayOidMerge);
            }
            #endregion
            //刷新临时层空间对象
            arrayMemberOid = new long[destSFCls.Count + 2];
            // Rescanning after merging matters because merging changes which pieces exist, and
            // this fresh list is what SetSrcFldValue stamps.
            AlterCPlusOper.BaseSpaRegContainReg(refSFCls.Handle, null, destSFCls.Handle, arrayMemberOid, 0.001);

            // 属性赋值总方法
            bool isOk = SetSrcFldValue(lyrinfo.TmpSFCls, arrayMemberOid);

            // A stamping failure is only logged and leaves strErrorContent untouched, while an
            // empty candidate list gets its own message.
            if (!isOk)
            {
                DebugTool.yDebugStr("属性赋值失败！");
            }
            else if (newOids[0] <= 0)
            {
                strErrorContent = "合并结果个数为空!";
            }
            else result = true;

            // 释放内存中图层指针和相应的数据空间!!
            BaseClsOper.bridadorFreeTempCls(refSFCls, refDataBase);
            return result;
        }
        /// <summary>
        /// GetGrpFld
        /// 返回合并字段
        /// </summary>
        /// <returns></returns>
        public virtual string GetGrpFld(MapGIS.GeoObjects.Att.Fields flds)
        {
            // Builds a comma-separated merge key: land-owner and right-holder codes first, then
            // the two optional type fields if the class has them, then flag fields chosen by
            // _strDlbm, and finally 城镇村属性码. For a cultivated-land code with no optional fields the
            // result is strZldwdm,strQsdwdm,strDlbzEx,strSfgd,城镇村属性码 (constant values).
            string sRelts = FN_COMM_MG.strZldwdm + "," + FN_COMM_MG.strQsdwdm;
            if (flds.GetItem("新增建设用地类型") != null)
            {
                sRelts += ",新增建设用地类型";
            }
            if (flds.GetItem("新增耕地类型") != null)
            {
                sRelts += ",新增耕地类型";
            }

            if (BaseDLBMOper.JudgeIsGD(_strDlbm))
            {
                sRelts += "," + FN_DLTB_MG.strDlbzEx + "," + FN_DLTB_MG.strSfgd;
            }
            else if (BaseDLBMOper.JudgeIsJSYD(_strDlbm))
            {
                sRelts += "," + FN_DLTB_MG.strDlbzEx + "," + FN_DLTB_MG.strSfjsyd;
            }
            else
            {
                // A code that is neither cultivated nor construction land keys on both flags.
                sRelts += "," + FN_DLTB_MG.strDlbzEx + "," + FN_DLTB_MG.strSfgd + "," + FN_DLTB_MG.strSfjsyd;
            }
            sRelts += ",城镇村属性码";
            return (sRelts);
        }

        /// <summary>
        /// 获取[批量修改图层属性].xml文件的配置信息，将需要修改的字段封装到字典中返回
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetAlterField()
        {
            Dictionary<string, string> dicFile = new Dictionary<string, string>();
            // A missing config file yields an empty dictionary rather than null; SetSrcFldValue
            // rejects both cases.
            string sFile = string.Format("{0}\\Alter\\IA_MultiplyAlterField.xml", BaseOperate.GetMainConfigPath());
            if (File.Exists(sFile))
            {
                try
                {
                    // 读取配置文件的配置信息
                    XmlDocument doc = new XmlDocument();
                    doc.Load(sFile);
                    XmlNodeList rows = doc.SelectNodes("Fields/Field");
                    if (rows != null)
                    {
                        foreach (XmlNode row1 in rows)
                        {
                            string name = row1.Attributes["Name"].Value;
                            string type = row1.Attributes["Mode"].Value;
                            // Duplicate Name entries keep the first Mode seen.
                            if (!dicFile.ContainsKey(name))
                            {
                                dicFile.Add(name, type);
                            }
                        }
                    }
                }
                catch (Exception e1)
                {
                    DebugTool.yDebugStr(e1.Message);
                    return null;
                }
            }
            return dicFile;
        }

        /// <summary>
        /// 为符合条件的空间图层的属性赋值
        /// </summary>
        /// <param name="sfclsTo"></param>
        /// <param name="oids"></param>
        /// <returns></returns>
        private bool SetSrcFldValue(SFeatureCls sfclsTo, long[] oids)
        {
            if (sfclsTo == null)
            {
                return false;
            }
            if (oids == null || oids.Length == 0)
            {
                return false;
            }
            // The config is read before the SQLite file is checked, and either failure aborts
            // before any write.
            string sPath = GApp.g_helpFullSqlite;
            Dictionary<string, string> dic = this.GetAlterField();
            if (!File.Exists(sPath))
            {
                DebugTool.yDebugStr("属性赋值：Sqlite数据库加载失败！");
                return false;
            }
            if (dic == null || dic.Count == 0)
            {
                DebugTool.yDebugStr("属性赋值：IA_MultiplyAlterField.xml未正确配置！");
                return false;
            }
            // 从Sqlite中读取批量变更图层的属性值
            Dictionary<string, string> alterDic = new Dictionary<string, string>();
            try
            {
                DataTable data = new DataTable();
                using (SQLiteConnection cn = new SQLiteConnection(string.Format("Data Source={0};Version=3;", sPath)))
                {
                    cn.Open();
                    SQLiteCommand cmd = new SQLiteCommand(cn);
                    // Only the row with OID 1 of 批量变更图层 is read, so every target parcel receives
                    // the same values.
                    cmd.CommandText = string.Format("select * from {0} where OID={1}", "批量变更图层", 1);
                    SQLiteDataAdapter adap = new SQLiteDataAdapter(cmd);
                    adap.Fill(data);
                    if (data != null && data.Rows.Count > 0)
                    {
                        int cols = data.Columns.Count;
                        for (int j = 0; j < cols; j++)
                        {
                            string name = data.Columns[j].ColumnName;
                            // Only columns named in the config are copied; string.Format turns a
                            // DBNull cell into empty text.
                            if (dic.ContainsKey(name) && !alterDic.ContainsKey(name))
                            {
                                alterDic.Add(name, string.Format("{0}", data.Rows[0][j]));
                            }
                        }
                    }
                    cn.Close();
                }
            }
            catch (Exception eata)
            {
                DebugTool.yDebugStr(eata.Message);
                return false;
            }

            if (alterDic.Count > 0)
            {
                MapGIS.GeoObjects.Att.Fields flds = sfclsTo.Fields;

                // Writes between BeginBatch and EndBatch are grouped as one batch operation.
                sfclsTo.BeginBatch(BatchType.WriteOpt);

                // Index 0 of oids holds the count, matching the layout BaseSpaRegContainReg
                // produces.
                for (int i = 1; i <= oids[0]; i++)
                {
                    // 属性赋值
                    Record attrecordTo = sfclsTo.GetAtt(oids[i]);
                    if (attrecordTo != null)
                    {
                        foreach (string fldName in alterDic.Keys)
                        {
                            MapGIS.GeoObjects.Att.Field fieldDlbmTo = flds.GetItem(fldName);
                            if (dic.ContainsKey(fldName))
                            {
                                string type = dic[fldName];
                                // Mode "1" writes the value even when it is blank, clearing the
                                // field, whereas any other mode leaves the field unchanged when
                                // the source value is blank.
                                if (type == "1")
                                {
                                    attrecordTo.SetFldFromStr(fldName, alterDic[fldName]);
                                    continue;
                                }

                                if (string.IsNullOrWhiteSpace(alterDic[fldName]))
                                {
                                    // 指定修改模式的字段，为空则跳过
                                    continue;
                                }
                                attrecordTo.SetFldFromStr(fldName, alterDic[fldName]);
                            }
                        }

                        // 同时更新FROM_STATEID和TO_STATEID属性
                        attrecordTo.SetFldFromStr("FROM_STATEID", "0");
                        attrecordTo.SetFldFromStr("TO_STATEID", "100000000");
                        sfclsTo.UpdateAtt(oids[i],attrecordTo);
                    }
                }

                sfclsTo.EndBatch();

                // Returns true whenever any value was read, even if oids[0] is 0 and no record was
                // touched.
                return true;
            }
            else
            {
                // No matching column, or no row with OID 1, counts as failure.
                return false;
            }
        }

        #endregion
    }
}
